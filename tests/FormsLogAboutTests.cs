using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _4lsopalkellyviewer.GUI;
using _4lsopalkellyviewer.Utilities;
using Xunit;
using static Program.Tests.FormsDialogs;

namespace Program.Tests
{
    /// <summary>
    /// The Log window and the About box, opened from the main window's Help menu.
    /// </summary>
    [Collection("DriverStack")]
    public class FormsLogAboutTests
    {
        [Fact]
        public void LogWindowShowsTheLogFileAndThenEachTraceLineAsItIsWritten()
        {
            FileInfo logFile = ExecutionLogFileUtilities.GetLogFile();
            File.AppendAllText(logFile.FullName, "Application Start" + Environment.NewLine);
            WithWindow(() => new MainForm(), "logToolStripMenuItem_Click", () => Application.OpenForms.OfType<LogForm>().Single(), log =>
            {
                Trace.WriteLine("Read register: regbus_fpga roi_enable <- 0x00");
                // A format argument may be null.
                Trace.TraceInformation("Light source: {0}", (object)null);
                string text = Field<TextBox>(log, "tbLog").Text;

                Assert.StartsWith("Application Start", text);
                Assert.Contains("Read register: regbus_fpga roi_enable <- 0x00", text);
                Assert.Contains("Light source: " + Environment.NewLine, text);
            }, log => log.Close());
        }

        [Fact]
        public void AboutBoxOpensWithTheProgramsTitle()
        {
            KeepingContext(() =>
            {
                using (var main = new MainForm())
                {
                    var captions = Answer(() => Call(main, "btnAbout_Click", main, EventArgs.Empty), "OK");

                    Assert.Equal(new[] { "About 4LS Viewer" }, captions);
                }
            });
        }
    }
}
