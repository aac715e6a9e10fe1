using _4lsopalkellyviewer.GUI.Controls;
using _4lsopalkellyviewer.Utilities;
using Ralveto.Components;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI
{
  /// <summary>
  /// Shows this run's log file so far and then every trace line as it is written.
  /// </summary>
  public class LogForm : Form
  {
    private IContainer components = new Container();
    private TextBox tbLog;
    private TextBoxTraceListener traceListener;

    public LogForm()
    {
      InitializeComponent();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // The log file stays open for writing, so it is read with write sharing.
      FileInfo logFile = ExecutionLogFileUtilities.GetCurrentLogFile();
      if (logFile != null && logFile.Exists)
      {
        using (var reader = new StreamReader(new FileStream(logFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
          tbLog.AppendText(reader.ReadToEnd());
        }
      }

      traceListener = new TextBoxTraceListener(components) { TextBox = tbLog, Filter = new TraceMessageFilter() };
      Trace.Listeners.Add(traceListener);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      Trace.Listeners.Remove(traceListener);
      base.OnFormClosed(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.tbLog = new TextBox();
      this.SuspendLayout();
      // 
      // tbLog
      // 
      this.tbLog.Name = "tbLog";
      this.tbLog.Dock = DockStyle.Fill;
      this.tbLog.Multiline = true;
      this.tbLog.ReadOnly = true;
      this.tbLog.ScrollBars = ScrollBars.Both;
      this.tbLog.BackColor = System.Drawing.SystemColors.Window;
      this.tbLog.WordWrap = false;
      // 
      // LogForm
      // 
      this.ClientSize = new System.Drawing.Size(800, 450);
      this.Controls.Add(this.tbLog);
      this.Icon = global::_4lsopalkellyviewer.Properties.Resources.log;
      this.Name = "LogForm";
      this.Text = "Log";
      this.ResumeLayout(false);
    }
  }
}
