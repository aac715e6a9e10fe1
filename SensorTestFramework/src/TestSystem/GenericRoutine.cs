/*
 * Common base for preparers and testers. Each instance gets a fixed Guid and holds hardware
 * handles and an output directory for subclasses. It raises ReportProgess through the
 * OnReportProgress helpers, tagging each message with that Guid and the runtime type.
 */
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.LightController;
using Ralveto.Drivers.PowerMeter;
using SensorTestFramework.Events;
using System;
using System.IO;

namespace SensorTestFramework.TestSystem
{
    public abstract class GenericRoutine
    {
        #region Properties
        public Guid Id => this.id;
        protected ILightController LightController { get; set; }
        protected IPowerMeter PowerMeter { get; set; }
        protected ICameraDataProvider Camera { get; set; }
        protected DirectoryInfo OutDirectoryInfo { get; set; }
        public Score Score
        {
            get => this.score;
            protected set => this.score = value;
        }

        #endregion

        #region Events
        public event EventHandler<ProgressMessageEventArgs> ReportProgess;
        #endregion

        #region EventInvokers
        protected virtual void OnReportProgress(ProgressMessageEventArgs e)
        {
            ReportProgess?.Invoke(this, e);
        }

        protected virtual void OnReportProgress(string message)
        {
            // Wraps a plain text message with this routine's Guid and runtime type, so listeners
            // can tell which routine sent it.
            ReportProgess?.Invoke(this, new ProgressMessageEventArgs(message, id, GetType()));
        }
        #endregion

        private Guid id = Guid.NewGuid();
        private Score score;

        public override string ToString()
        {
            string genericName = GetType().Name;
            // Generic type names carry a backtick arity suffix, so "Tester`1" becomes "Tester";
            // names without one come back unchanged.
            var value = genericName.IndexOf('`');
            return (value == -1 ? genericName : genericName.Substring(0, value));
        }
    }
}
