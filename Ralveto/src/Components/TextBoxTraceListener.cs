/*
 * Shows trace output in a WinForms text box, and can sit on a designer surface as a component. The
 * trace overrides apply Filter and format a message. Like the Write overrides, they then push the
 * current indent width (IndentLevel times IndentSize) onto a shared queue and hand the text to
 * WriteToTextbox. That method moves itself to the UI thread when needed. It then either appends
 * colored text to a RichTextBox and lets WriteIndent pop the queued width and turn it into a pixel
 * indent, or appends plain text with spaces after each line break. Close clears TextBox, after
 * which writes produce no output.
 */
using System;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Concurrent;

namespace Ralveto.Components
{
    public partial class TextBoxTraceListener : TraceListener, IComponent
    {
        SynchronizationContext syncContext;
        /// <summary>
        /// Indent widths in characters, enqueued one per message by the calling thread and dequeued
        /// in the same order by WriteIndent when a RichTextBox message is indented.
        /// </summary>
        ConcurrentQueue<int> indentSzQueue;

        /// <summary>
        /// Part of IComponent; raised from Dispose so a container or designer can learn the
        /// listener is gone.
        /// </summary>
        public event EventHandler Disposed;

        #region Constructors and Initialization

        public TextBoxTraceListener()
            : base()
        {
            indentSzQueue = new ConcurrentQueue<int>();
            syncContext = SynchronizationContext.Current;

            // NeedIndent is the base class flag; WriteToTextbox checks it to decide whether a
            // RichTextBox message gets a pixel indent.
            NeedIndent = true;
            ErrorColor = Color.Red;
            WarningColor = Color.DarkOrange;
            VerboseColor = Color.Blue;
            DebugColor = Color.DarkCyan;
        }

        public TextBoxTraceListener(IContainer container)
            : this()
        {
            // Registering with the container lets it dispose this listener together with its
            // owner, as with designer-generated components.
            container.Add(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Stores the site required by IComponent and is hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public new ISite Site { get; set; }

        #region TraceListener Inherited Properties

        /// <summary>
        /// The inherited properties are declared again with new only to set designer attributes;
        /// each one forwards to the base member.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new TraceFilter Filter { get { return base.Filter; } set { base.Filter = value; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new System.Collections.Specialized.StringDictionary Attributes { get { return base.Attributes; } }

        /// <summary>
        /// Returning false makes the Trace classes take a lock around calls to this listener
        /// instead of calling it from several threads at once.
        /// </summary>
        [Browsable(false)]
        public override bool IsThreadSafe { get { return false; } }

        [Browsable(false)]
        [DefaultValue(typeof(TraceOptions), "None")]
        public new TraceOptions TraceOutputOptions { get { return base.TraceOutputOptions; } set { base.TraceOutputOptions = value; } }

        #endregion TraceListener Inherited Properties

        /// <summary>
        /// May be a plain TextBox or a RichTextBox; only a RichTextBox gets colors and pixel
        /// indents. A null value makes the trace and write calls return without output.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(null)]
        public System.Windows.Forms.TextBoxBase TextBox { get; set; }

        [Browsable(true)]
        [DefaultValue("")]
        public override string Name { get { return base.Name; } set { base.Name = value; } }

        [Browsable(true)]
        [DefaultValue(4)]
        public new int IndentSize { get { return base.IndentSize; } set { base.IndentSize = value; } }

        [Browsable(true)]
        [DefaultValue(0)]
        public new int IndentLevel { get { return base.IndentLevel; } set { base.IndentLevel = value; } }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "Red")]
        public Color ErrorColor { get; set; }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "DarkOrange")]
        public Color WarningColor { get; set; }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "Blue")]
        public Color VerboseColor { get; set; }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "Cyan")]
        public Color DebugColor { get; set; }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// The base is disposed first, and Disposed is raised only when disposing is true.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);

            if (disposing && null != Disposed)
                Disposed(this, EventArgs.Empty);
        }
        protected override void WriteIndent()
        {
            // An empty queue leaves indentSz at 0, so the indent string is empty and the selection
            // indent becomes 0.
            int indentSz;
            indentSzQueue.TryDequeue(out indentSz);
            string indentStr = new string(' ', indentSz);

            // Spaces have no fixed pixel width, so the indent is measured with the text box's own
            // font; MeasureTrailingSpaces is needed because a string made only of spaces would
            // otherwise measure close to zero.
            using (Graphics g = TextBox.CreateGraphics())
            using (StringFormat sf = new StringFormat(StringFormatFlags.MeasureTrailingSpaces))
            {
                // Saving and restoring the state keeps the PageUnit change scoped to this
                // measurement.
                System.Drawing.Drawing2D.GraphicsState prevGraphicsState = g.Save();

                g.PageUnit = GraphicsUnit.Pixel;
                // Example: level 2 and size 4 give 8 spaces, whose measured width in pixels
                // becomes the SelectionIndent of the text that WriteToTextbox has just selected.
                // The layout width keeps 10 pixels off the client width.
                Single indentSz_px = g.MeasureString(indentStr, TextBox.Font, TextBox.ClientRectangle.Width - 10, sf).Width;
                ((RichTextBox)TextBox).SelectionIndent = (int)indentSz_px;

                g.Restore(prevGraphicsState);
            }
        }

        //Writes all message to the Output/TextBox with the selected color(but -not transfer to the next line)
        void WriteToTextbox(TraceEventType eventType, string msg)
        {
            //if message void, or the listener was closed after the write was queued, just returns
            if (String.IsNullOrEmpty(msg) || TextBox == null) return;

            //needed for multiThreads
            if (TextBox.InvokeRequired)
            {
                // This is a worker thread so delegate the task.
                TextBox.BeginInvoke(new Action(() => { WriteToTextbox(eventType, msg); }));
            }

            else try
                {
                    // This branch runs only on the UI thread: a worker-thread call was posted
                    // again through BeginInvoke above and goes no further, and the posted call
                    // arrives here.
                    if (TextBox is RichTextBox)
                    {
                        //link textBox to the richTextBox
                        bool isDebugEvent = false;
                        // Error, Warning and Verbose events get their own colors; every other
                        // type, such as Information from Write or Critical, uses the box's
                        // ForeColor. With NeedIndent set, the new text is selected and WriteIndent
                        // indents only that range.
                        RichTextBox richTextBox = TextBox as RichTextBox;

                        //length of the old text
                        int prevText_length = richTextBox.Text.Length;
                        // The caret is put at the end, so the message is appended there and not
                        // written over the user's selection or the previous message.
                        richTextBox.Select(prevText_length, 0);

                        //define colures
                        if (isDebugEvent)
                            richTextBox.SelectionColor = DebugColor;
                        else
                            richTextBox.SelectionColor = eventType == TraceEventType.Error ? ErrorColor :
                                            eventType == TraceEventType.Warning ? WarningColor :
                                            eventType == TraceEventType.Verbose ? VerboseColor :
                                            TextBox.ForeColor;

                        //appended the text
                        richTextBox.SelectedText = msg;
                        //Indent-ing text if needed
                        if (NeedIndent == true)
                        {
                            //Set the Selection start&length on the beginning of the new richText
                            richTextBox.Select(prevText_length, richTextBox.Text.Length - prevText_length);

                            //executed Indent
                            WriteIndent();
                        }

                    }

                    else //if text is not init as richText
                    {
                        // Twice the message length is only a starting capacity; the builder grows
                        // if the indents add more.
                        StringBuilder strBuilder = new StringBuilder(2 * msg.Length);
                        // Each line break is followed by IndentLevel*IndentSize spaces. Example:
                        // level 1, size 4, "a\r\nb\r\n" becomes "a\r\n    b\r\n    ", so the
                        // trailing spaces indent the first line of the next message.
                        strBuilder.Append(msg)
                                  .Replace(Environment.NewLine, Environment.NewLine + new string(' ', IndentLevel * IndentSize));

                        TextBox.AppendText(strBuilder.ToString());
                    }
                }
                catch (ObjectDisposedException)
                {
                    return; // Ignore the problem that textBox does not exist anymore - almost no harmful
                }
        }

        /// <summary>
        /// Adds one indented Name=value line for each TraceOptions flag set in TraceOutputOptions,
        /// always in the order ProcessId, LogicalOperationStack, ThreadId, DateTime, Timestamp,
        /// Callstack. Example: ThreadId|DateTime yields the ThreadId line, then the DateTime line.
        /// </summary>
        private void AppendEventCache(StringBuilder strBuilder, TraceEventCache eventCache)
        {
            // The mask test is true whenever this flag bit is set, whatever other flags are
            // combined with it.
            if ((TraceOutputOptions & TraceOptions.ProcessId) == TraceOptions.ProcessId)
                strBuilder.AppendFormat("    ProcessId={0}\r\n", eventCache.ProcessId);
            if ((TraceOutputOptions & TraceOptions.LogicalOperationStack) == TraceOptions.LogicalOperationStack)
                strBuilder.AppendFormat("    LogicalOperationStack={0}\r\n", eventCache.LogicalOperationStack);
            if ((TraceOutputOptions & TraceOptions.ThreadId) == TraceOptions.ThreadId)
                strBuilder.AppendFormat("    ThreadId={0}\r\n", eventCache.ThreadId);
            if ((TraceOutputOptions & TraceOptions.DateTime) == TraceOptions.DateTime)
                strBuilder.AppendFormat("    DateTime={0}\r\n", eventCache.DateTime);
            if ((TraceOutputOptions & TraceOptions.Timestamp) == TraceOptions.Timestamp)
                strBuilder.AppendFormat("    Timestamp={0}\r\n", eventCache.Timestamp);
            if ((TraceOutputOptions & TraceOptions.Callstack) == TraceOptions.Callstack)
                strBuilder.AppendFormat("    Callstack={0}\r\n", eventCache.Callstack);
        }

        //Writes the source,TraceEventType,id and data
        public override void TraceData(TraceEventCache eventCache, String source, TraceEventType eventType, Int32 id, Object data)
        {
            // A null Filter lets every event through; otherwise the filter gets the single data
            // object and nulls for the message, args and data array.
            Boolean shouldTrace = null == Filter ||
                                    Filter.ShouldTrace(eventCache, source, eventType, id, null, null, data, null);

            if (TextBox == null || !shouldTrace) return;

            //Builder of String with inital size 5000 Chars
            StringBuilder strBuilder = new StringBuilder(5000);
            //appned the content of the Message with corresponding comments
            strBuilder.AppendFormat("{0} ({1}) - {2}: {3}\r\n", source, eventType, id, data);
            //Append each available cache/information
            AppendEventCache(strBuilder, eventCache);

            // The indent width is captured now on the calling thread, so a write posted to the UI
            // thread still uses the level that was current at the call.
            indentSzQueue.Enqueue(IndentLevel * IndentSize);
            // Example: source "App", Error, id 5 and data 42 give the header "App (Error) - 5:
            // 42", and the whole text is written in ErrorColor.
            WriteToTextbox(eventType, strBuilder.ToString());
        }

        public override void TraceData(TraceEventCache eventCache, String source, TraceEventType eventType, Int32 id, params Object[] data)
        {
            Boolean shouldTrace = null == Filter ||
                                    Filter.ShouldTrace(eventCache, source, eventType, id, null, null, null, data);

            if (TextBox == null || !shouldTrace) return;

            StringBuilder strBuilder = new StringBuilder(5000);
            // Items after the first are joined with ", ". Example: source "App", Warning, id 3 and
            // data {1, 2} give "App (Warning) - 3: 1, 2", followed by a line break and any event
            // cache lines.
            strBuilder.AppendFormat("{0} ({1}) - {2}: {3}", source, eventType, id, data[0]);
            for (Int32 i = 1; i < data.Length; i++)
                strBuilder.Append(", ").Append(data[i]);
            strBuilder.AppendLine();
            AppendEventCache(strBuilder, eventCache);

            indentSzQueue.Enqueue(IndentLevel * IndentSize);
            WriteToTextbox(eventType, strBuilder.ToString());
        }

        public override void TraceEvent(TraceEventCache eventCache,String source,TraceEventType eventType, Int32 id)
        {
            Boolean shouldTrace = null == Filter ||
                                    Filter.ShouldTrace(eventCache, source, eventType, id, null, null, null, null);

            if (TextBox == null || !shouldTrace) return;

            StringBuilder strBuilder = new StringBuilder(1000);
            // Header only, with nothing after the colon, followed by the event cache lines.
            strBuilder.AppendFormat("{0} ({1}) - {2}:\r\n", source, eventType, id);
            AppendEventCache(strBuilder, eventCache);

            indentSzQueue.Enqueue(IndentLevel * IndentSize);
            WriteToTextbox(eventType, strBuilder.ToString());
        }

        public override void TraceEvent(TraceEventCache eventCache, String source, TraceEventType eventType, Int32 id, String message)
        {
            Boolean shouldTrace = null == Filter ||
                                    Filter.ShouldTrace(eventCache, source, eventType, id, message, null, null, null);

            if (TextBox == null || !shouldTrace) return;

            indentSzQueue.Enqueue(IndentLevel * IndentSize);
            // The text written is the message alone, without source, type or id, plus a line
            // break.
            WriteToTextbox(eventType, message + Environment.NewLine);
        }

        public override void TraceEvent(TraceEventCache eventCache, String source, TraceEventType eventType, Int32 id, String format, params Object[] args)
        {
            Boolean shouldTrace = null == Filter ||
                                    Filter.ShouldTrace(eventCache, source, eventType, id, format, args, null, null);

            if (TextBox == null || !shouldTrace) return;

            indentSzQueue.Enqueue(IndentLevel * IndentSize);
            // Formatting happens after the filter check, so events that are filtered out never
            // reach String.Format.
            String msg = String.Format(format, args);
            WriteToTextbox(eventType, msg + Environment.NewLine);
        }

        public override void Write(String message)
        {
            if (TextBox != null)
            {
                // Write carries no event type, so it is shown as Information, which uses the box's
                // ForeColor.
                indentSzQueue.Enqueue(IndentLevel * IndentSize);
                WriteToTextbox(TraceEventType.Information, message);
            }
        }

        public override void Write(Object o)
        {
            Write(o.ToString());
        }

        public override void Write(String message, String category)
        {
            const String separator = ": ";
            // Example: category "Net" and message "up" become "Net: up"; the capacity is the exact
            // final length.
            StringBuilder tmpStr = new StringBuilder(category.Length + separator.Length + message.Length)
                                        .Append(category).Append(separator).Append(message);
            Write(tmpStr.ToString());
        }

        public override void Write(Object o, String category)
        {
            Write(o.ToString(), category);
        }

        public override void WriteLine(String message)
        {
            // The line break is part of the single message, so the whole line goes through one
            // Write and one queued indent.
            Write(message + Environment.NewLine);
        }

        public override void WriteLine(Object o)
        {
            WriteLine(o.ToString());
        }

        public override void WriteLine(String message, String category)
        {
            const String separator = ": ";
            StringBuilder tmpStr = new StringBuilder(category.Length + separator.Length + message.Length + Environment.NewLine.Length)
                                        .AppendLine(category).Append(separator).AppendLine(message);
            Write(tmpStr);
        }

        public override void WriteLine(Object o, String category)
        {
            // The base implementation combines category and message and ends in the
            // WriteLine(String) override above.
            base.WriteLine(o.ToString(), category);
        }

        public override void Close()
        {
            // Clearing TextBox first makes queued UI-thread writes and later trace calls return
            // without output once the listener is closed.
            TextBox = null;
            base.Close();
        }
        #endregion Overriden Methods
    }
}
