using System;
using System.Linq;
using System.Diagnostics;

namespace _4lsopalkellyviewer.GUI.Controls
{
    public class TraceMessageFilter : TraceFilter
    {
        public override bool ShouldTrace(TraceEventCache cache, string source, TraceEventType eventType, int id, string formatOrMessage, object[] args, object data1, object[] data)
        {
            // This check is case sensitive. A data trace passes no message and a format argument
            // may be null; neither is filtered on its text.
            if (formatOrMessage?.Contains("Camera Transaction") == true)
                return false;

            // Messages with any argument containing "extended" or "debug" in any case are dropped.
            if (args != null && args.Any(x => x?.ToString().ToLower().Contains("extended") == true))
                return false;
            
            if (formatOrMessage?.ToLower().Contains("debug") == true)
                return false;

            if (args != null && args.Any(x => x?.ToString().ToLower().Contains("debug") == true))
                return false;

            // Of messages surviving the text filters, only Error and Information pass; warnings
            // and all other types are dropped.
            if (eventType == TraceEventType.Error || eventType == TraceEventType.Information)
                return true;

            return false;
        }
    }
}
