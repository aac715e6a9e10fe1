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
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Helpers for driving the viewer's forms as a user would: their private handlers, and the modal
    /// dialogs those handlers open, answered from a timer while the dialog's own loop runs.
    /// </summary>
    internal static class FormsDialogs
    {
        /// <summary>
        /// Runs the call, answering each modal dialog it opens, in order, with <see cref="Reply"/>.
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
                    captions.Add(dialog.Text);
                    Reply(dialog, captions.Count <= replies.Length ? replies[captions.Count - 1] : "OK");
                };
                timer.Start();
                call();
            }
            return captions;
        }

        /// <summary>
        /// Answers a dialog: a file dialog gets the reply as its file name and is accepted, a message box gets
        /// the button with the reply's text pressed; any other form, or a file dialog without a reply, is closed.
        /// Returns whether a file was accepted.
        /// </summary>
        public static bool Reply(Form dialog, string reply)
        {
            List<Control> controls = All(dialog).ToList();
            ComboBox fileName = controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            if (fileName != null && reply != null)
            {
                fileName.Text = reply;
            }
            Button button = controls.OfType<Button>().FirstOrDefault(b => fileName == null ? b.Text == reply
                : reply != null && (b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save"));
            if (button != null)
            {
                button.PerformClick();
            }
            else
            {
                dialog.Close();
            }
            return fileName != null && button != null;
        }

        private static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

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

        /// <summary>Runs the test on the window that a handler of the main window opens, then closes both.</summary>
        public static void WithWindow<T>(Func<MainForm> main, string handler, Func<T> window, Action<T> test, Action<T> close)
        {
            KeepingContext(() =>
            {
                MainForm form = main();
                Call(form, handler, form, EventArgs.Empty);
                T opened = window();
                try
                {
                    test(opened);
                }
                finally
                {
                    close(opened);
                    form.Dispose();
                }
            });
        }

        /// <summary>Posts to a control made on this thread, so the thread's message loop runs the callbacks.</summary>
        internal sealed class ControlContext : SynchronizationContext
        {
            private readonly Control control = new Control();

            public ControlContext() => control.CreateControl();

            public override void Post(SendOrPostCallback d, object state) => control.BeginInvoke(d, state);

            public override void Send(SendOrPostCallback d, object state) => control.Invoke(d, state);
        }

        private static readonly Type ViewerProgram = typeof(MainForm).Assembly.GetType("_4lsopalkellyviewer.Program");

        /// <summary>Program's flag that the window is locked while a job runs.</summary>
        public static bool LockedUI => (bool)ViewerProgram.GetProperty("LockedUI", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        /// <summary>Makes the window Program's main form, which the jobs call back on.</summary>
        public static void SetMainForm(MainForm form) => ViewerProgram.GetProperty("mainForm", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, form);

        /// <summary>Calls a private instance method, e.g. an event handler.</summary>
        public static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

        /// <summary>Reads a private field, e.g. a designer control.</summary>
        public static T Field<T>(object target, string field) =>
            (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        /// <summary>
        /// Whether WaitFor runs this thread's messages. Off while a window runs on a UI thread of its
        /// own: Mono's DoEvents reads the one X11 queue of all threads, and would race that thread.
        /// </summary>
        public static bool Pump { get; set; } = true;

        /// <summary>Runs this thread's messages until the condition holds; a minute later it throws.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException();
                }
                if (Pump)
                    Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static void WaitFor(Task task) => WaitFor(() => task.IsCompleted);

        /// <summary>
        /// A main window joined to a sensor initialized on the simulated board, as after Power on: a handle for
        /// its Invoke calls (showing it would open the device selection) and Program's main form.
        /// </summary>
        public static MainForm MainWindowWithBoard(SensorFamily sensor)
        {
            SensorFamily.CurrentSensor = sensor;
            var main = new MainForm();
            SetMainForm(main);
            Assert.NotEqual(IntPtr.Zero, main.Handle);
            WaitFor(Field<DriverStackWrapper>(main, "dsWrapper").InitializeFullSystem(sensor, BoardType.V1_X));
            return main;
        }
    }
}
