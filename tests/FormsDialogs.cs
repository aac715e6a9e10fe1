using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using _4LSOpalKellyAPI.Camera;
using _4lsopalkellyviewer.GUI;

namespace Program.Tests
{
    /// <summary>
    /// Helpers for driving the viewer's forms as a user would: their private handlers, and the modal
    /// dialogs those handlers open, answered from a timer while the dialog's own loop runs.
    /// </summary>
    internal static class FormsDialogs
    {
        /// <summary>
        /// Runs the call, answering each modal dialog it opens, in order: a file dialog gets the reply as
        /// its file name and is accepted, a message box gets the button with the reply's text pressed.
        /// Returns the dialogs' captions.
        /// </summary>
        public static List<string> Answer(Action call, params string[] replies)
        {
            var captions = new List<string>();
            var answered = new HashSet<Form>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !f.InvokeRequired && !answered.Contains(f));
                    if (dialog == null)
                    {
                        return;
                    }
                    answered.Add(dialog);
                    string reply = captions.Count < replies.Length ? replies[captions.Count] : "OK";
                    captions.Add(dialog.Text);
                    ComboBox fileName = dialog.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    if (fileName != null)
                    {
                        fileName.Text = reply;
                    }
                    Button button = dialog.Controls.OfType<Button>().FirstOrDefault(b => fileName != null ? b.Text == "Open" || b.Text == "Save" : b.Text == reply);
                    if (button != null)
                    {
                        button.PerformClick();
                    }
                    else
                    {
                        dialog.Close();
                    }
                };
                timer.Start();
                call();
            }
            return captions;
        }

        /// <summary>The viewer's own (internal) settings.</summary>
        public static readonly ApplicationSettingsBase ViewerSettings = (ApplicationSettingsBase)typeof(MainForm).Assembly
            .GetType("_4lsopalkellyviewer.Properties.Settings").GetProperty("Default").GetValue(null);

        /// <summary>
        /// Runs the test with its awaits posted to a control of this thread, and puts back the thread's
        /// synchronization context. Mono's own context, which a new control installs, posts to the thread
        /// that first made one: another test's.
        /// </summary>
        public static void KeepingContext(Action test)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            WindowsFormsSynchronizationContext.AutoInstall = false;
            try
            {
                SynchronizationContext.SetSynchronizationContext(new ControlContext());
                test();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        /// <summary>Posts to a control made on this thread, so the thread's message loop runs the callbacks.</summary>
        internal sealed class ControlContext : SynchronizationContext
        {
            private readonly Control control = new Control();

            public ControlContext() => control.CreateControl();

            public override void Post(SendOrPostCallback d, object state) => control.BeginInvoke(d, state);

            public override void Send(SendOrPostCallback d, object state) => control.Invoke(d, state);
        }

        /// <summary>Calls a private instance method, e.g. an event handler.</summary>
        public static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

        /// <summary>Reads a private field, e.g. a designer control.</summary>
        public static T Field<T>(object target, string field) =>
            (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        /// <summary>Pumps the UI thread until the condition holds or ten seconds pass.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>A main window joined to a sensor initialized on the simulated board, as after Power on.</summary>
        public static MainForm MainWindowWithBoard(SensorFamily sensor)
        {
            SensorFamily.CurrentSensor = sensor;
            var wrapper = new DriverStackWrapper();
            Task.Run(() => wrapper.InitializeFullSystem(sensor, BoardType.V1_X)).GetAwaiter().GetResult();
            var main = new MainForm();
            typeof(MainForm).GetField("dsWrapper", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, wrapper);
            return main;
        }
    }
}
