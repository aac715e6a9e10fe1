using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using _4LSOpalKellyAPI.Camera;
using _4lsopalkellyviewer.GUI;

namespace Program.Tests
{
    /// <summary>
    /// The main window run as Program runs it, on a UI thread of its own, with the 5K RGB sensor
    /// chosen in the start-up dialog and powered up. Dialogs it opens are answered: a file dialog
    /// gets <see cref="NextFile"/> and is saved, any other form (and a file dialog while NextFile is
    /// null: Cancel) is closed and its caption kept.
    /// </summary>
    public sealed class MainWindowHarness : IDisposable
    {
        private readonly Thread ui;

        public MainWindowHarness()
        {
            SensorFamily.CurrentSensor = SensorFamily._4LS_5K_RGB;
            FormsDialogs.Pump = false;
            ui = new Thread(() =>
            {
                // Mono posts every WindowsFormsSynchronizationContext to the one thread that first
                // made it, so this thread gets a context of its own for the window's awaits.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                Form = new MainForm();
                SynchronizationContext.SetSynchronizationContext(new FormsDialogs.ControlContext());
                FormsDialogs.SetMainForm(Form);
                using (var answer = new System.Windows.Forms.Timer { Interval = 50 })
                {
                    answer.Tick += (s, e) => Answer();
                    answer.Start();
                    Application.Run(Form);
                }
            });
            ui.Start();
            FormsDialogs.WaitFor(() => Form != null && Form.IsHandleCreated && Wrapper.Driver?.IsConfigured == true && !Field<bool>("initiating") && !FormsDialogs.LockedUI);
            Ui(() => Form.ImageHeight = 4);
        }

        public MainForm Form { get; private set; }

        /// <summary>Captions of the forms the window opened, in order.</summary>
        public ConcurrentQueue<string> Captions { get; } = new ConcurrentQueue<string>();

        /// <summary>The name given to the next file dialog.</summary>
        public string NextFile { get; set; }

        public DriverStackWrapper Wrapper => Field<DriverStackWrapper>("dsWrapper");

        public bool Closed => !ui.IsAlive;

        public T Field<T>(string name) => FormsDialogs.Field<T>(Form, name);

        public T Get<T>(string control) => Ui(() => Field<T>(control));

        public T Ui<T>(Func<T> f) => (T)Form.Invoke(f);

        public void Ui(Action a) => Form.Invoke(a);

        /// <summary>Runs a private handler of the window on its UI thread.</summary>
        public void Call(string handler, object sender = null, EventArgs e = null) =>
            Ui(() => typeof(MainForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, new[] { sender ?? Form, e ?? EventArgs.Empty }));

        /// <summary>Sends a key the way the window's ProcessCmdKey receives it.</summary>
        public void Key(Keys keys) =>
            Ui(() => typeof(MainForm).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, new object[] { new Message(), keys }));

        /// <summary>Waits for n more frames and for the window to have handled them.</summary>
        public void Frames(int n = 2)
        {
            var count = Wrapper.CameraController.FrameCount;
            FormsDialogs.WaitFor(() => Wrapper.CameraController.FrameCount >= count + n);
            Ui(() => { });
        }

        private void Answer()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != Form && !(f is LoadingScreen) && !f.InvokeRequired).ToList())
            {
                var caption = form.Text;
                if (!FormsDialogs.Reply(form, NextFile))
                    Captions.Enqueue(caption);
            }
        }

        public void Dispose()
        {
            if (!Closed)
                Ui(() => Form.Close());
            ui.Join(30000);
            FormsDialogs.Pump = true;
            // Each frame made the statistics window (hidden) on this window's thread; the next window makes its own.
            typeof(StatsForm).GetField("openForm", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }
}
