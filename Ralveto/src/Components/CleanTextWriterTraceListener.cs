using System.Diagnostics;

namespace Ralveto.Components
{
    /// <summary>
    /// Writes traced events to a text file as their bare message, one per line, without the
    /// "source type: id :" header TextWriterTraceListener puts before each event.
    /// </summary>
    public class CleanTextWriterTraceListener : TextWriterTraceListener
    {
        public CleanTextWriterTraceListener(string fileName)
            : base(fileName)
        {
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (Filter == null || Filter.ShouldTrace(eventCache, source, eventType, id, message, null, null, null))
                WriteLine(message);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            if (Filter == null || Filter.ShouldTrace(eventCache, source, eventType, id, format, args, null, null))
                WriteLine(args == null ? format : string.Format(format, args));
        }
    }
}
