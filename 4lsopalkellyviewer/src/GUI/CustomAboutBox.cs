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
      this.pbLogo = new PictureBox();
      this.lblProduct = new Label();
      this.lblVersion = new Label();
      this.tbLicense = new TextBox();
      this.btnOK = new Button();
      this.SuspendLayout();
      // 
      // pbLogo
      // 
      this.pbLogo.Name = "pbLogo";
      this.pbLogo.Image = Resources._4LS;
      this.pbLogo.SizeMode = PictureBoxSizeMode.Zoom;
      this.pbLogo.Location = new System.Drawing.Point(12, 12);
      this.pbLogo.Size = new System.Drawing.Size(64, 64);
      // 
      // lblProduct
      // 
      this.lblProduct.Name = "lblProduct";
      this.lblProduct.Location = new System.Drawing.Point(90, 15);
      this.lblProduct.AutoSize = true;
      this.lblProduct.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
      // 
      // lblVersion
      // 
      this.lblVersion.Name = "lblVersion";
      this.lblVersion.Location = new System.Drawing.Point(90, 45);
      this.lblVersion.AutoSize = true;
      // 
      // tbLicense
      // 
      this.tbLicense.Name = "tbLicense";
      this.tbLicense.Multiline = true;
      this.tbLicense.ReadOnly = true;
      this.tbLicense.ScrollBars = ScrollBars.Vertical;
      this.tbLicense.Location = new System.Drawing.Point(12, 90);
      this.tbLicense.Size = new System.Drawing.Size(440, 220);
      this.tbLicense.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      // 
      // btnOK
      // 
      this.btnOK.Name = "btnOK";
      this.btnOK.Text = "OK";
      this.btnOK.DialogResult = DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(377, 320);
      this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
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
