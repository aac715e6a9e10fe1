using _4LSOpalKellyAPI.Camera;
using _4lsopalkellyviewer.Properties;
using System;
using System.Linq;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI
{
  /// <summary>
  /// Start-up choice of the sensor family and of the board it sits on. However the form is
  /// closed, SensorFamily.CurrentSensor is then the chosen family and the owning MainForm's
  /// SelectedBoard the chosen board.
  /// </summary>
  public class SelectionForm : Form
  {
    private Label lblSensor;
    private ComboBox cbSensor;
    private Label lblBoard;
    private ComboBox cbBoard;
    private Button btnOK;

    public SelectionForm()
    {
      InitializeComponent();

      // As in the Device menu, the 12K5 sensor is offered only when it is enabled.
      cbSensor.DisplayMember = nameof(SensorFamily.Name);
      cbSensor.Items.AddRange(SensorFamily.SensorList.Where(s => s != SensorFamily._4LS_12K5_RGB || Settings.Default.Is12K5Enabled).ToArray());
      cbSensor.SelectedItem = SensorFamily.CurrentSensor;
      if (cbSensor.SelectedIndex < 0)
        cbSensor.SelectedIndex = 0;

      cbBoard.Items.AddRange(Enum.GetValues(typeof(BoardType)).Cast<object>().ToArray());
      cbBoard.SelectedIndex = 0;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (Owner is MainForm mainForm)
        cbBoard.SelectedItem = mainForm.SelectedBoard;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      SensorFamily.CurrentSensor = (SensorFamily)cbSensor.SelectedItem;
      if (Owner is MainForm mainForm)
        mainForm.SelectedBoard = (BoardType)cbBoard.SelectedItem;
      base.OnFormClosing(e);
    }

    private void InitializeComponent()
    {
      this.lblSensor = new Label();
      this.cbSensor = new ComboBox();
      this.lblBoard = new Label();
      this.cbBoard = new ComboBox();
      this.btnOK = new Button();
      this.SuspendLayout();
      // 
      // lblSensor
      // 
      this.lblSensor.Text = "Sensor:";
      this.lblSensor.Location = new System.Drawing.Point(12, 15);
      this.lblSensor.AutoSize = true;
      // 
      // cbSensor
      // 
      this.cbSensor.Name = "cbSensor";
      this.cbSensor.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbSensor.Location = new System.Drawing.Point(70, 12);
      this.cbSensor.Width = 180;
      // 
      // lblBoard
      // 
      this.lblBoard.Text = "Board:";
      this.lblBoard.Location = new System.Drawing.Point(12, 45);
      this.lblBoard.AutoSize = true;
      // 
      // cbBoard
      // 
      this.cbBoard.Name = "cbBoard";
      this.cbBoard.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbBoard.Location = new System.Drawing.Point(70, 42);
      this.cbBoard.Width = 180;
      // 
      // btnOK
      // 
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.DialogResult = DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(175, 75);
      // 
      // SelectionForm
      // 
      this.AcceptButton = this.btnOK;
      this.ClientSize = new System.Drawing.Size(264, 110);
      this.Controls.AddRange(new Control[] { this.lblSensor, this.cbSensor, this.lblBoard, this.cbBoard, this.btnOK });
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SelectionForm";
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Select the device";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
