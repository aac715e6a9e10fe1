namespace Ralveto.Drivers.Grabbers
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// An exception in the register connection.
    /// </summary>
    [Serializable]
    public class RegisterOperationException : System.Exception
    {
        /// <summary>
        /// Summary of issues that may cause an exception during the read/write register
        /// operations.
        /// </summary>
        public enum IssueReport
        {
            NoLink,
            Timeout,
            SystemError
        };

        /// <summary>
        /// A variable that informs the issue behind the exception
        /// </summary>
        private IssueReport _issue;

        /// <summary>
        /// A basic constructor for a RegisterOperationException instance
        /// </summary>
        public RegisterOperationException()
        {
            // Only the parameterless constructor sets SystemError; the message constructor leaves
            // the default, NoLink.
            _issue = IssueReport.SystemError;
        }

        /// <summary>
        /// The exception constructor
        /// </summary>
        /// <param name="msg">The message to be shown at the application stack trace</param>
        public RegisterOperationException(System.String msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Used by .NET remoting to serialize the exception.
        /// </summary>
        /// <param name="info">The serialization information</param>
        /// <param name="context">The streaming context</param>
        public RegisterOperationException(SerializationInfo info,
                                          StreamingContext context)
            : base(info, context)
        {
            // Restores the Issue written by GetObjectData so it survives serialization across
            // boundaries.
            Issue = (IssueReport)info.GetValue("Issue", typeof(IssueReport));
        }

        /// <summary>
        /// The issue that caused this exception to be thrown.
        /// </summary>
        public IssueReport Issue
        {
            get { return _issue; }
            set { _issue = value; }
        }

        /// <summary>
        /// Used for serialization support. This method is overriden to serialize the Issue
        /// attribute.
        /// </summary>
        /// <param name="info">The serialization information</param>
        /// <param name="context">The streaming context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Issue must be added before calling the base so the deserializing constructor can
            // read it by the same name.
            info.AddValue("Issue", Issue, typeof(IssueReport));

            // Pass the serializer up the hierarchy
            base.GetObjectData(info, context);
        }
    }
}
