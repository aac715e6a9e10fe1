using SensorTestFramework.TestSystem;
using System;

namespace SensorTestFramework.Events
{
    /// <summary>
    /// Progress of a coordinator or routine: who raised it (Id, Type), what step (Category) and,
    /// at the end of a routine or test, its Score.
    /// </summary>
    public class ProgressMessageEventArgs : EventArgs
    {
        public Guid Id { get; private set; }
        public Type Type { get; private set; }
        public ProgressType Category { get; private set; }
        public Score Score { get; private set; }
        public string Message { get; private set; }

        public ProgressMessageEventArgs(Guid id, Type type, ProgressType category)
        {
            this.Id = id;
            this.Type = type;
            this.Category = category;
        }

        public ProgressMessageEventArgs(Score score, Guid id, Type type, ProgressType category)
            : this(id, type, category)
        {
            this.Score = score;
        }

        /// <summary>
        /// A free text message of a routine; Category keeps its default, BeginTask.
        /// </summary>
        public ProgressMessageEventArgs(string message, Guid id, Type type)
        {
            this.Message = message;
            this.Id = id;
            this.Type = type;
        }
    }
}
