/*
 * Shows a small topmost toast window in the bottom-right corner of the primary screen, with a
 * title, text and, for error and success toasts, an icon. The static methods share one form.
 * InitializeInstance keeps that form while it is open and of the requested type; otherwise it
 * disposes it and builds a new one. Each call then sets title, content and duration and shows it.
 * Once shown, a one-second timer counts up, and when the count reaches a multiple of the duration
 * while the pointer is not over the toast, the form fades out and is closed and disposed.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Ralveto.Properties;

namespace Ralveto.Components
{
    public static class ToastNotification
    {
        /// <summary>
        /// The one toast shared by all Show calls; it may already be disposed, which
        /// InitializeInstance checks.
        /// </summary>
        static ToastNotificationForm toastNotificationForm;

        public static void Show(string title, string content)
        {
            // Overloads without a duration use 4 seconds.
            Show(title, content, 4);
        }

        public static void Show(string title, string content, int seconds)
        {
            InitializeInstance(ToastNotificationForm.NotificationType.None);

            toastNotificationForm.Title = title;
            toastNotificationForm.Content = content;
            toastNotificationForm.ShowSeconds = seconds;
            toastNotificationForm.Show();
        }

        public static void ShowError(string title, string content, int seconds)
        {
            InitializeInstance(ToastNotificationForm.NotificationType.Error);
            toastNotificationForm.Title = title;
            toastNotificationForm.Content = content;
            toastNotificationForm.ShowSeconds = seconds;
            toastNotificationForm.Show();
        }

        public static void ShowError(string title, string content)
        {
            ShowError(title, content, 4);
        }

        public static void ShowSuccess(string title, string content, int seconds)
        {
            InitializeInstance(ToastNotificationForm.NotificationType.Success);

            toastNotificationForm.Title = title;
            toastNotificationForm.Content = content;
            toastNotificationForm.ShowSeconds = seconds;
            toastNotificationForm.Show();
        }

        public static void ShowSuccess(string title, string content)
        {
            ShowSuccess(title, content, 4);
        }

        /// <summary>
        /// While a toast of the same type is still open it is reused, and only the title, text
        /// and duration are replaced; an open toast of another type is disposed and replaced.
        /// </summary>
        static void InitializeInstance(ToastNotificationForm.NotificationType type)
        {
            if (toastNotificationForm == null || toastNotificationForm.IsDisposed || toastNotificationForm.Notification != type)
            {
                toastNotificationForm?.Dispose();
                toastNotificationForm = new ToastNotificationForm(type);
            }
        }

        class ToastNotificationForm : Form
        {
            System.Windows.Forms.TextBox tbContent;
            PictureBox pbLogo;

            PictureBox pbSign;
            Label lblTitle;
            CloseButton btnClose;
            Panel pnlHeader;
            /// <summary>
            /// Set by MouseMove on the form or any child control and cleared by MouseLeave; while
            /// true it holds off the fade.
            /// </summary>
            bool isMouseHover;
            System.Windows.Forms.Timer timer;
            int secondsPassed;
            /// <summary>
            /// Defaults to 4 and is used as the divisor in Timer_Tick.
            /// </summary>
            int showSeconds = 4;

            public enum NotificationType
            {
                Error,
                Success,
                None
            }

            /// <summary>
            /// Notification must be set before this runs, because it picks the content box's
            /// position and height and whether the sign icon shows. A toast of type None has no
            /// icon, so its text starts at y 72 and is 91 high; the others leave room for the
            /// 32-pixel icon at y 60 and start at 95.
            /// </summary>
            private void InitializeComponent()
            {
                this.tbContent = new System.Windows.Forms.TextBox();
                this.lblTitle = new System.Windows.Forms.Label();
                this.pbLogo = new System.Windows.Forms.PictureBox();
                this.pbSign = new System.Windows.Forms.PictureBox();
                this.btnClose = new ToastNotification.CloseButton();
                this.pnlHeader = new System.Windows.Forms.Panel();
                ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.pbSign)).BeginInit();
                this.SuspendLayout();
                this.tbContent.BackColor = System.Drawing.Color.White;
                this.tbContent.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this.tbContent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
                this.tbContent.Location = (Notification == NotificationType.None ? new System.Drawing.Point(4, 72): new Point(4, 95));
                this.tbContent.Multiline = true;
                this.tbContent.ReadOnly = true;
                this.tbContent.Size = (Notification == NotificationType.None ? new System.Drawing.Size(260, 91): new Size(260, 60));
                this.tbContent.WordWrap = true;
                this.pnlHeader.Anchor = AnchorStyles.Top;
                this.pnlHeader.BackColor = System.Drawing.Color.MidnightBlue;
                this.pnlHeader.Size = new System.Drawing.Size(272, 53);

                this.pnlHeader.Controls.Add(this.pbLogo);
                this.pnlHeader.Controls.Add(this.lblTitle);
                this.pnlHeader.Controls.Add(this.btnClose);


                this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.lblTitle.Location = new System.Drawing.Point(61, 4);
                this.lblTitle.Size = new System.Drawing.Size(190, 47);  
                this.lblTitle.ForeColor = System.Drawing.Color.White;
                this.lblTitle.TabIndex = 2;
                this.lblTitle.Text = "       ";
                this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                this.pbLogo.Image = global::Ralveto.Properties.Resources.logo40;
                this.pbLogo.Location = new System.Drawing.Point(7, 7);
                this.pbLogo.Size = new System.Drawing.Size(40, 40);
                this.pbLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
                this.pbLogo.TabIndex = 1;
                this.pbLogo.TabStop = false;
                this.pbSign.Image = global::Ralveto.Properties.Resources.checked_green;
                this.pbSign.Size = new System.Drawing.Size(32, 32);
                this.pbSign.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
                this.pbSign.Location = new System.Drawing.Point((this.Width / 2) - this.pbSign.Width, 60);
                this.pbSign.TabIndex = 1;
                this.pbSign.TabStop = false;
                this.pbSign.Visible = Notification != NotificationType.None;
                this.pbSign.Image = (Notification == NotificationType.Success) ? global::Ralveto.Properties.Resources.checked_green : global::Ralveto.Properties.Resources.error;
                this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.btnClose.FlatAppearance.BorderSize = 0;
                this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.btnClose.ForeColor = System.Drawing.Color.LightGray;
                this.btnClose.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
                this.btnClose.Location = new System.Drawing.Point(251, 3);
                this.btnClose.Size = new System.Drawing.Size(16, 16);
                this.btnClose.TabIndex = 3;
                this.btnClose.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                this.btnClose.UseVisualStyleBackColor = true;
                this.btnClose.Click += new System.EventHandler(this.btnClose_Click);

                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                this.BackColor = System.Drawing.Color.White;
                this.ClientSize = new System.Drawing.Size(272, 163);
                this.ControlBox = false;
                this.Controls.Add(this.pnlHeader);
                this.Controls.Add(this.pbSign);
                this.Controls.Add(this.tbContent);
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
                this.ShowIcon = false;
                this.ShowInTaskbar = false;
                this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                this.TopMost = true;
                ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
                this.ResumeLayout(false);
                this.PerformLayout();

            }
            public string Content
            {
                get { return tbContent.Text; }
                set { tbContent.Text = value; }
            }

            public string Title
            {
                get { return lblTitle.Text; }
                set { lblTitle.Text = value; }
            }

            /// <summary>
            /// Setting it restarts the count, so a toast reused for a new message stays the full
            /// time.
            /// </summary>
            public int ShowSeconds
            {
                get { return showSeconds; }
                set { showSeconds = value; secondsPassed = 0; }
            }

            public NotificationType Notification { get; set; }


            /// <summary>
            /// Leaves Notification at its default value, Error, so this form shows the error icon.
            /// </summary>
            public ToastNotificationForm()
            {
                //This call is required by the designer.
                InitializeComponent();

                this.Location = new Point(Screen.PrimaryScreen.WorkingArea.Width - this.Width, Screen.PrimaryScreen.WorkingArea.Height - this.Height);
                this.MouseMove += new MouseEventHandler(ToastNotification_MouseMove);
                this.MouseLeave += new EventHandler(ToastNotification_MouseLeave);

                PutComponentsListeningMouse(this);
            }

            public ToastNotificationForm(NotificationType type)
            {
                // Assigned before InitializeComponent because the layout reads it.
                this.Notification = type;
                //This call is required by the designer.
                InitializeComponent();

                // Places the form flush with the bottom-right corner of the primary screen's
                // working area.
                this.Location = new Point(Screen.PrimaryScreen.WorkingArea.Width - this.Width, Screen.PrimaryScreen.WorkingArea.Height - this.Height);
                this.MouseMove += new MouseEventHandler(ToastNotification_MouseMove);
                this.MouseLeave += new EventHandler(ToastNotification_MouseLeave);

                // Children are hooked too, because moving the pointer over a child control raises
                // MouseMove on the child, not on the form.
                PutComponentsListeningMouse(this);
            }

            protected override void OnShown(EventArgs e)
            {                
                // Counting starts only once the form is first shown, not when it is built.
                StartTimerCount();                
                base.OnShown(e);
            }

            private void ToastNotification_MouseLeave(object sender, EventArgs e)
            {
                isMouseHover = false;
            }

            void ToastNotification_MouseMove(object sender, MouseEventArgs e)
            {
                isMouseHover = true;
            }

            void Timer_Tick(object sender, EventArgs e)
            {
                secondsPassed++;
                // Example: with 4 seconds the check fires at ticks 4, 8, 12 and so on; if the
                // pointer is over the toast at tick 4, the toast stays until the next multiple at
                // which the pointer is away.
                if (secondsPassed % showSeconds == 0 && isMouseHover == false)
                {
                    timer.Stop();
                    FadeAway();
                }
            }

            void btnClose_Click(object sender, EventArgs e)
            {
                // After disposal, InitializeInstance sees IsDisposed and builds a new form for the
                // next toast; the Dispose override below also releases the timer.
                Close();
                Dispose();
            }

            /// <summary>
            /// The timer is released with the form, so it stops counting once the toast is closed
            /// or replaced.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    timer?.Dispose();
                base.Dispose(disposing);
            }

            void StopFading()
            {
                this.Opacity = 1;
                StartTimerCount();
            }

            void StartTimerCount()
            {
                secondsPassed = 0;
                // Ticks arrive every 1000 ms on the UI thread, so secondsPassed counts whole
                // seconds.
                timer = new System.Windows.Forms.Timer();
                timer.Tick += new EventHandler(Timer_Tick);
                timer.Interval = 1000;
                timer.Enabled = true;
                timer.Start();
            }

            void PutComponentsListeningMouse(Control ctrl)
            {
                foreach (Control c in ctrl.Controls)
                {
                    c.MouseMove += new MouseEventHandler(ToastNotification_MouseMove);
                    c.MouseLeave += new EventHandler(ToastNotification_MouseLeave);
                    PutComponentsListeningMouse(c);
                }
            }

            void FadeAway()
            {
                // Opacity drops in steps of 0.1 with a 100 ms sleep each, on the UI thread, so the
                // fade takes about a second before the toast is closed and disposed.
                for (float i = 1; i >= 0; i -= (float)0.1)
                {
                    this.Opacity = i;
                    Thread.Sleep(100);
                }
                btnClose_Click(this, EventArgs.Empty);
            }

        }

        class CloseButton : Button
        {
            protected override void OnPaint(PaintEventArgs pevent)
            {
                base.OnPaint(pevent);

                using (var brush = new SolidBrush(ForeColor))
                using (var pen = new Pen(brush))
                {
                    // Paints an X and a frame in ForeColor over the normal button; the frame is
                    // one pixel smaller than the client size so its right and bottom edges stay
                    // visible.
                    pevent.Graphics.DrawString("X", Font, brush, new Point(2, 0));
                    pevent.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
                }
            }
        }
    }
}
