using _4LSOpalKellyAPI.Camera;
using Ralveto.Controls;
using Ralveto.Drivers.Grabbers.Events;
using System;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI
{
  /// <summary>
  /// The live image over the whole screen. Escape (or Ctrl+F again) closes it; without a camera
  /// controller the screen stays empty.
  /// </summary>
  public class FullScreenForm : Form
  {
    private readonly CameraController4LS cameraController;
    private DisplayAdapter display;

    public FullScreenForm(CameraController4LS cameraController)
    {
      this.cameraController = cameraController;
      InitializeComponent();
      // Covers the screen under the mouse, also where no window manager maximizes windows.
      this.Bounds = Screen.FromPoint(Cursor.Position).Bounds;
      display.FitToCanvas();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (cameraController != null)
        cameraController.ImageProcessed += cameraController_ImageProcessed;
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      if (cameraController != null)
        cameraController.ImageProcessed -= cameraController_ImageProcessed;
      base.OnFormClosed(e);
    }

    private void cameraController_ImageProcessed(object sender, ImageProcessedEventArgs e)
    {
      // DrawImage passes the frame on to the UI thread itself. A frame raised as the form closed
      // finds the display's window gone and is dropped.
      if (display.IsHandleCreated)
        display.DrawImage(e.Image);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      if (keyData == Keys.Escape || keyData == (Keys.Control | Keys.F))
      {
        Close();
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitializeComponent()
    {
      this.display = new DisplayAdapter();
      this.SuspendLayout();
      // 
      // display
      // 
      this.display.Name = "display";
      this.display.Dock = DockStyle.Fill;
      // 
      // FullScreenForm
      // 
      this.BackColor = System.Drawing.Color.Black;
      this.Controls.Add(this.display);
      this.FormBorderStyle = FormBorderStyle.None;
      this.Name = "FullScreenForm";
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.Manual;
      this.Text = "Full screen";
      this.ResumeLayout(false);
    }
  }
}
