using _4lsopalkellyviewer.Properties;
using System.Reflection;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI
{
  /// <summary>
  /// Program name, version and licence agreement.
  /// </summary>
  public class CustomAboutBox : Form
  {
    private PictureBox pbLogo;
    private Label lblProduct;
    private Label lblVersion;
    private TextBox tbLicense;
    private Button btnOK;

    public CustomAboutBox()
    {
      InitializeComponent();

      Assembly assembly = Assembly.GetExecutingAssembly();
      string title = assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title;
      this.Text = "About " + title;
      lblProduct.Text = title;
      lblVersion.Text = "Version " + assembly.GetName().Version;
      tbLicense.Text = Resources._20220516_sla_4LS_Viewer;
    }

    private void InitializeComponent()
    {
      this.pbLogo = new PictureBox { Name = "pbLogo", Image = Resources._4LS, SizeMode = PictureBoxSizeMode.Zoom, Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(64, 64) };
      this.lblProduct = new Label { Name = "lblProduct", Location = new System.Drawing.Point(90, 15), AutoSize = true, Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold) };
      this.lblVersion = new Label { Name = "lblVersion", Location = new System.Drawing.Point(90, 45), AutoSize = true };
      this.tbLicense = new TextBox { Name = "tbLicense", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Location = new System.Drawing.Point(12, 90), Size = new System.Drawing.Size(440, 220), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
      this.btnOK = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(377, 320), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
      this.SuspendLayout();
      // 
      // CustomAboutBox
      // 
      this.AcceptButton = this.btnOK;
      this.CancelButton = this.btnOK;
      this.ClientSize = new System.Drawing.Size(464, 355);
      this.Controls.AddRange(new Control[] { this.pbLogo, this.lblProduct, this.lblVersion, this.tbLicense, this.btnOK });
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CustomAboutBox";
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
