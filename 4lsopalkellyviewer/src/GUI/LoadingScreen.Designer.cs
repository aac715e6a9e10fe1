namespace _4lsopalkellyviewer.GUI
{
  partial class LoadingScreen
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
      this.lblMessage = new System.Windows.Forms.Label();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      ( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).BeginInit();
      this.SuspendLayout();
      // 
      // lblMessage
      // 
      this.lblMessage.Font = new System.Drawing.Font( "Calibri", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.lblMessage.ForeColor = System.Drawing.SystemColors.ControlLightLight;
      this.lblMessage.Location = new System.Drawing.Point( 12, 93 );
      this.lblMessage.Name = "lblMessage";
      this.lblMessage.Size = new System.Drawing.Size( 260, 39 );
      this.lblMessage.TabIndex = 0;
      this.lblMessage.Text = "Inititalizing device...";
      this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // pictureBox1
      // 
      this.pictureBox1.Image = global::_4lsopalkellyviewer.Properties.Resources.ajax_loader4;
      this.pictureBox1.Location = new System.Drawing.Point( 92, 135 );
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size( 100, 50 );
      this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pictureBox1.TabIndex = 1;
      this.pictureBox1.TabStop = false;
      // 
      // LoadingScreen
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 64 ) ) ) ), ( (int)( ( (byte)( 64 ) ) ) ), ( (int)( ( (byte)( 64 ) ) ) ) );
      this.ClientSize = new System.Drawing.Size( 284, 262 );
      this.Controls.Add( this.lblMessage );
      this.Controls.Add( this.pictureBox1 );
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "LoadingScreen";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "SplashScreen";
      ( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).EndInit();
      this.ResumeLayout( false );
    }

    #endregion

    private System.Windows.Forms.Label lblMessage;
    private System.Windows.Forms.PictureBox pictureBox1;
  }
}
