using _4LSOpalKellyAPI.Model;
using System;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI
{
  /// <summary>
  /// Picks which registers the registers list shows: OK makes the checked registers visible and
  /// hides the others.
  /// </summary>
  public class FilterRegistersForm : Form
  {
    private CheckedListBox clbRegisters;
    private Button btnOK;
    private Button btnCancel;

    public FilterRegistersForm(Registers registers)
    {
      InitializeComponent();
      foreach (Register reg in registers)
        clbRegisters.Items.Add(reg, reg.IsVisible);
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      for (int i = 0; i < clbRegisters.Items.Count; i++)
        ((Register)clbRegisters.Items[i]).IsVisible = clbRegisters.GetItemChecked(i);
    }

    private void InitializeComponent()
    {
      this.clbRegisters = new CheckedListBox();
      this.btnOK = new Button();
      this.btnCancel = new Button();
      this.SuspendLayout();
      // 
      // clbRegisters
      // 
      this.clbRegisters.Name = "clbRegisters";
      this.clbRegisters.CheckOnClick = true;
      this.clbRegisters.Location = new System.Drawing.Point(12, 12);
      this.clbRegisters.Size = new System.Drawing.Size(300, 400);
      this.clbRegisters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      // 
      // btnOK
      // 
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.DialogResult = DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(156, 420);
      this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnOK.Click += new EventHandler(this.btnOK_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Text = "Cancel";
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(237, 420);
      this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      // 
      // FilterRegistersForm
      // 
      this.AcceptButton = this.btnOK;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(324, 455);
      this.Controls.AddRange(new Control[] { this.clbRegisters, this.btnOK, this.btnCancel });
      this.Name = "FilterRegistersForm";
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Filter registers";
      this.ResumeLayout(false);
    }
  }
}
