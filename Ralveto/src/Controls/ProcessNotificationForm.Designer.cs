using System.Windows.Forms;

namespace Ralveto.Controls
{
    partial class ProcessNotificationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private BusyNotificationControl animationCtrl;
        private Button btnCancel;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.animationCtrl = new Controls.BusyNotificationControl();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Consolas", 9.75F);
            this.btnCancel.Location = new System.Drawing.Point(202, 166);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(78, 25);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Visible = false;
            // 
            // animationCtrl
            // 
            this.animationCtrl.Location = new System.Drawing.Point(196, 29);
            this.animationCtrl.Margin = new Padding(4);
            this.animationCtrl.Name = "animationCtrl";
            this.animationCtrl.Size = new System.Drawing.Size(90, 90);
            this.animationCtrl.TabIndex = 0;
            this.animationCtrl.Text = "busyNotificationControl1";
            // 
            // ProcessNotificationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ClientSize = new System.Drawing.Size(482, 212);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.animationCtrl);
            this.Font = new System.Drawing.Font("Consolas", 12F);
            this.ForeColor = System.Drawing.Color.DarkOrange;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(4);
            this.Name = "ProcessNotificationForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Notification";
            this.Activated += new System.EventHandler(this.ProcessNotificationForm_Activated);
            this.FormClosing += new FormClosingEventHandler(this.ProcessNotification_FormClosing);
            this.Load += new System.EventHandler(this.ProcessNotification_Load);
            this.Paint += new PaintEventHandler(this.ProcessNotification_Paint);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
