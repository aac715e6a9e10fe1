namespace _4lsopalkellyviewer.GUI
{
  partial class LightCalibratorForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose( bool disposing )
    {
      if( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.btnCalibrate = new System.Windows.Forms.Button();
      this.pbLoading = new System.Windows.Forms.PictureBox();
      this.rtbLog = new System.Windows.Forms.RichTextBox();
      this.lblLastCalibration = new System.Windows.Forms.Label();
      this.lblLastCalibrationValue = new System.Windows.Forms.Label();
      this.btnStop = new System.Windows.Forms.Button();
      this.pbPass = new System.Windows.Forms.PictureBox();
      this.lblCalibrationDone = new System.Windows.Forms.Label();
      this.pbFail = new System.Windows.Forms.PictureBox();
      this.lblAdminWarning = new System.Windows.Forms.Label();
      ( (System.ComponentModel.ISupportInitialize)( this.pbLoading ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this.pbPass ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this.pbFail ) ).BeginInit();
      this.SuspendLayout();
      // 
      // btnCalibrate
      // 
      this.btnCalibrate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnCalibrate.ForeColor = System.Drawing.SystemColors.ButtonFace;
      this.btnCalibrate.Location = new System.Drawing.Point( 11, 21 );
      this.btnCalibrate.Margin = new System.Windows.Forms.Padding( 2 );
      this.btnCalibrate.Name = "btnCalibrate";
      this.btnCalibrate.Size = new System.Drawing.Size( 60, 27 );
      this.btnCalibrate.TabIndex = 0;
      this.btnCalibrate.Text = "Calibrate";
      this.btnCalibrate.UseVisualStyleBackColor = true;
      this.btnCalibrate.Click += new System.EventHandler( this.btnCalibrate_Click );
      // 
      // pbLoading
      // 
      this.pbLoading.Image = global::_4lsopalkellyviewer.Properties.Resources.ajax_loader4;
      this.pbLoading.Location = new System.Drawing.Point( 87, 16 );
      this.pbLoading.Name = "pbLoading";
      this.pbLoading.Size = new System.Drawing.Size( 59, 36 );
      this.pbLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pbLoading.TabIndex = 27;
      this.pbLoading.TabStop = false;
      this.pbLoading.Visible = false;
      // 
      // rtbLog
      // 
      this.rtbLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.rtbLog.Location = new System.Drawing.Point( 11, 68 );
      this.rtbLog.Name = "rtbLog";
      this.rtbLog.Size = new System.Drawing.Size( 529, 252 );
      this.rtbLog.TabIndex = 28;
      this.rtbLog.Text = "";
      this.rtbLog.TextChanged += new System.EventHandler( this.rtbLog_TextChanged );
      // 
      // lblLastCalibration
      // 
      this.lblLastCalibration.AutoSize = true;
      this.lblLastCalibration.ForeColor = System.Drawing.SystemColors.Control;
      this.lblLastCalibration.Location = new System.Drawing.Point( 448, 16 );
      this.lblLastCalibration.Name = "lblLastCalibration";
      this.lblLastCalibration.Size = new System.Drawing.Size( 82, 13 );
      this.lblLastCalibration.TabIndex = 29;
      this.lblLastCalibration.Text = "Last Calibration:";
      // 
      // lblLastCalibrationValue
      // 
      this.lblLastCalibrationValue.AutoSize = true;
      this.lblLastCalibrationValue.ForeColor = System.Drawing.SystemColors.Control;
      this.lblLastCalibrationValue.Location = new System.Drawing.Point( 448, 35 );
      this.lblLastCalibrationValue.Name = "lblLastCalibrationValue";
      this.lblLastCalibrationValue.Size = new System.Drawing.Size( 55, 13 );
      this.lblLastCalibrationValue.TabIndex = 30;
      this.lblLastCalibrationValue.Text = "                ";
      // 
      // btnStop
      // 
      this.btnStop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnStop.ForeColor = System.Drawing.Color.Red;
      this.btnStop.Location = new System.Drawing.Point( 161, 21 );
      this.btnStop.Margin = new System.Windows.Forms.Padding( 2 );
      this.btnStop.Name = "btnStop";
      this.btnStop.Size = new System.Drawing.Size( 60, 27 );
      this.btnStop.TabIndex = 31;
      this.btnStop.Text = "Stop";
      this.btnStop.UseVisualStyleBackColor = true;
      this.btnStop.Visible = false;
      this.btnStop.Click += new System.EventHandler( this.btnStop_Click );
      // 
      // pbPass
      // 
      this.pbPass.Image = global::_4lsopalkellyviewer.Properties.Resources.pass;
      this.pbPass.Location = new System.Drawing.Point( 376, 326 );
      this.pbPass.Name = "pbPass";
      this.pbPass.Size = new System.Drawing.Size( 32, 32 );
      this.pbPass.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pbPass.TabIndex = 32;
      this.pbPass.TabStop = false;
      this.pbPass.Visible = false;
      // 
      // lblCalibrationDone
      // 
      this.lblCalibrationDone.AutoSize = true;
      this.lblCalibrationDone.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.lblCalibrationDone.ForeColor = System.Drawing.Color.White;
      this.lblCalibrationDone.Location = new System.Drawing.Point( 414, 334 );
      this.lblCalibrationDone.Name = "lblCalibrationDone";
      this.lblCalibrationDone.Size = new System.Drawing.Size( 124, 16 );
      this.lblCalibrationDone.TabIndex = 33;
      this.lblCalibrationDone.Text = "Calibration finished!";
      this.lblCalibrationDone.Visible = false;
      // 
      // pbFail
      // 
      this.pbFail.Image = global::_4lsopalkellyviewer.Properties.Resources.fail;
      this.pbFail.Location = new System.Drawing.Point( 376, 326 );
      this.pbFail.Name = "pbFail";
      this.pbFail.Size = new System.Drawing.Size( 32, 32 );
      this.pbFail.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pbFail.TabIndex = 34;
      this.pbFail.TabStop = false;
      this.pbFail.Visible = false;
      // 
      // lblAdminWarning
      // 
      this.lblAdminWarning.AutoSize = true;
      this.lblAdminWarning.ForeColor = System.Drawing.Color.Red;
      this.lblAdminWarning.Location = new System.Drawing.Point( 12, 330 );
      this.lblAdminWarning.Name = "lblAdminWarning";
      this.lblAdminWarning.Size = new System.Drawing.Size( 257, 26 );
      this.lblAdminWarning.TabIndex = 35;
      this.lblAdminWarning.Text = "In order for this functionality to work properlly\r\nPlease execute the application in administrator mode.";
      // 
      // LightCalibratorForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 64 ) ) ) ), ( (int)( ( (byte)( 64 ) ) ) ), ( (int)( ( (byte)( 64 ) ) ) ) );
      this.ClientSize = new System.Drawing.Size( 552, 368 );
      this.Controls.Add( this.lblAdminWarning );
      this.Controls.Add( this.lblCalibrationDone );
      this.Controls.Add( this.pbPass );
      this.Controls.Add( this.btnStop );
      this.Controls.Add( this.lblLastCalibrationValue );
      this.Controls.Add( this.lblLastCalibration );
      this.Controls.Add( this.rtbLog );
      this.Controls.Add( this.pbLoading );
      this.Controls.Add( this.btnCalibrate );
      this.Controls.Add( this.pbFail );
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.Margin = new System.Windows.Forms.Padding( 2 );
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "LightCalibratorForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Light Calibrator";
      this.Load += new System.EventHandler( this.LightCalibratorForm_Load );
      ( (System.ComponentModel.ISupportInitialize)( this.pbLoading ) ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)( this.pbPass ) ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)( this.pbFail ) ).EndInit();
      this.ResumeLayout( false );
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Button btnCalibrate;
    private System.Windows.Forms.PictureBox pbLoading;
    private System.Windows.Forms.RichTextBox rtbLog;
    private System.Windows.Forms.Label lblLastCalibration;
    private System.Windows.Forms.Label lblLastCalibrationValue;
    private System.Windows.Forms.Button btnStop;
    private System.Windows.Forms.PictureBox pbPass;
    private System.Windows.Forms.Label lblCalibrationDone;
    private System.Windows.Forms.PictureBox pbFail;
    private System.Windows.Forms.Label lblAdminWarning;
  }
}
