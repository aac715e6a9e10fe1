using System;
using System.Windows.Forms;

namespace SensorTestFramework.Events
{
    /// <summary>
    /// A message for the operator; the client shows it and may store the answer in Result.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        public string Message { get; private set; }
        public string Title { get; set; }
        public MessageBoxButtons Buttons { get; set; }
        public MessageBoxIcon Icon { get; set; }
        public DialogResult Result { get; set; }

        public MessageEventArgs(string message)
        {
            this.Message = message;
        }
    }
}
