/*
 * A password-gated settings dialog. At construction every control except the credentials box is
 * hidden and the form is shrunk to fit. A password whose hash from MD5Utilities matches one of two
 * stored settings then reveals the vendor set or the customer set of group boxes, stacked where
 * the credentials box was. The two checkboxes are data-bound to the Temp properties, which raise
 * PropertyChanged so the boxes follow changes made in code. Settings are copied into those
 * properties on load and after a reset, and are written back only by the Close button. FormClosing
 * compares them with Settings to warn about unsaved changes.
 */
using _4lsopalkellyviewer.Properties;
using _4lsopalkellyviewer.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI
{
  public class AdminForm : Form, INotifyPropertyChanged
  {
    private enum UserType
    {
      vendorAdmin,
      customerAdmin
    };

    /// <summary>
    /// Set only by PrepareFormForVendorAdminInput; btnClose_Click reads it to choose which settings
    /// are saved.
    /// </summary>
    UserType mode;
    /// <summary>
    /// The Prepare methods use these lists only for membership; the stacking order comes from the
    /// order of this.Controls.
    /// </summary>
    private List<Control> adminControls;
    private List<Control> customerControls;
    /// <summary>
    /// Backing fields for the bound checkboxes; they can differ from Settings until btnClose_Click
    /// saves them.
    /// </summary>
    private bool tempIsActiveAdvancedFunctionality;
    private bool tempIs12K5Enabled;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name, so setters call Notify() with no
    /// argument and the binding refreshes that property.
    /// </summary>
    protected void Notify([CallerMemberName] string propertyname = null)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
      }
    }

    public AdminForm()
    {
      this.InitializeComponent();
      // This needs the controls created by InitializeComponent, so it must run after it.
      PrepareFormForLogin();

      adminControls = new List<Control>()
      {
        gbClearSettings,
        gbUploadFile,
        gbEnableOptions,
        gbCustomerSettings
      };

      customerControls = new List<Control>()
      {
        gbClearSettings,
        gbCustomerSettings
      };
    }

    private void AdminForm_Load(object sender, EventArgs e)
    {
      LoadDataToControls();
      // Values are loaded before binding so each checkbox starts with the stored value;
      // OnPropertyChanged pushes each click straight into the Temp property.
      cbAdvancedFunctionality.DataBindings.Add("Checked", this, "TempIsActiveAdvancedFunctionality", true, DataSourceUpdateMode.OnPropertyChanged);

      cb12K5.DataBindings.Add("Checked", this, "TempIs12K5Enabled", true, DataSourceUpdateMode.OnPropertyChanged);
    }

    private void btnEnter_Click(object sender, EventArgs e)
    {
      // Empty input is rejected before any hashing.
      if (string.IsNullOrEmpty(tbPassword.Text))
      {
        ShowInvalidPassword();
        return;
      }

      // The vendor hash is checked first, so if both stored hashes were equal the vendor view
      // would win.
      if (Settings.Default.AdminPassword.Equals(MD5Utilities.GetMD5ForString(tbPassword.Text)))
      {
        PrepareFormForVendorAdminInput();
      }
      else if (Settings.Default.CustomerAdminPassword.Equals(MD5Utilities.GetMD5ForString(tbPassword.Text)))
      {
        PrepareFormForCustomerAdminInput();
      }
      else
      {
        ShowInvalidPassword();
      }
      // The Prepare methods change Height, so the form is re-centred afterwards.
      this.CenterToScreen();
    }

    private void tbPassword_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Pressing Enter in the box submits just like the Enter button.
      if (e.KeyChar.Equals('\r'))
      {
        this.btnEnter_Click(this, EventArgs.Empty);
      }
    }

    private void btBrowseUploadFile_Click(object sender, EventArgs e)
    {
      // Only a file whose name, without its path, already exists in this folder can be replaced.
      string targetDirectory = AppDomain.CurrentDomain.BaseDirectory + "scripts";

      using (OpenFileDialog choofdlog = new OpenFileDialog())
      {
        choofdlog.Title = "Loading test script file";
        choofdlog.Filter = "XML File (*.xml)|*.xml|All Files (*.*)|*.*";
        choofdlog.RestoreDirectory = true;
        choofdlog.FilterIndex = 0;
        choofdlog.InitialDirectory = @"C:\";

        if (choofdlog.ShowDialog(this) == DialogResult.OK)
        {
          try
          {
            if (!File.Exists(Path.Combine(targetDirectory, choofdlog.SafeFileName)))
            {
              MessageBox.Show("There is no config file named " + choofdlog.SafeFileName + " to replace!" + "\nPlease select a different file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
              return;
            }
            // The new file is copied beside the old one first and then takes its place, so a failed
            // copy, or the config file itself chosen, leaves the config file in place.
            File.Copy(choofdlog.FileName, Path.Combine(targetDirectory, choofdlog.SafeFileName) + ".new", true);
            // With a null backup name, the .new file takes the target's place and no copy of the
            // old file is kept.
            File.Replace(Path.Combine(targetDirectory, choofdlog.SafeFileName) + ".new", Path.Combine(targetDirectory, choofdlog.SafeFileName), null);
            MessageBox.Show("File replaced successfully!" + "\nPlease restart the app for the changes to take effect.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
          }
          catch (Exception exception)
          {
            // Any failure from the copy or the replace is shown to the user rather than thrown.
            MessageBox.Show(this, exception.Message, "Error replacing file", MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }
    }

    private void btnClearSettings_Click(object sender, EventArgs e)
    {
      if (MessageBox.Show(this, "Are you sure you want to reset all settings?", "Reset?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
      {
        // Reset returns every setting to its default, UpgradeRequired is then set to false, and
        // Save persists the result.
        Settings.Default.Reset();
        Settings.Default.UpgradeRequired = false;
        Settings.Default.Save();
        // Reloading the Temp values makes the checkboxes show the defaults, and keeps FormClosing
        // from treating them as unsaved.
        LoadDataToControls();
        MessageBox.Show(this, "Please restart for changes to take effect.", "Restart", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }

    private void AdminForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // When closing through btnClose_Click, Settings has already been updated, so the values
      // match and no prompt appears.
      if (TempIsActiveAdvancedFunctionality != Settings.Default.IsActiveAdvancedFunctionality ||
          TempIs12K5Enabled != Settings.Default.Is12K5Enabled)
      {
        if (MessageBox.Show(this, "There are unsaved settings." + Environment.NewLine + Environment.NewLine + "Are you sure you want to leave without saving?", "Save settings?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
        {
          // Cancelling the close keeps the form open for the user to save.
          e.Cancel = true;
        }
      }
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
      // The vendor view saves both flags; otherwise only the 12K5 flag is saved, matching the
      // customer view, which lacks gbEnableOptions.
      if (mode == UserType.vendorAdmin)
      {
        Settings.Default.IsActiveAdvancedFunctionality = TempIsActiveAdvancedFunctionality;
        Settings.Default.Is12K5Enabled = TempIs12K5Enabled;
      }
      else
      {
        Settings.Default.Is12K5Enabled = TempIs12K5Enabled;
      }

      Settings.Default.Save();
      this.Close();
    }

    private void PrepareFormForLogin()
    {
      // This includes btnClose, so after login only the credentials box shows, and the form's
      // height drops by each hidden control's height.
      foreach (Control c in this.Controls)
      {
        if (!c.Name.Equals(gbCredentials.Name))
        {
          c.Hide();
          this.Height -= c.Height;
        }
      }
    }

    private void PrepareFormForVendorAdminInput()
    {
      mode = UserType.vendorAdmin;
      this.Text = "Contoso Admin Area";

      tbPassword.Enabled = false;
      gbCredentials.Hide();
      // Boxes are stacked from the credentials box's Y with 10 px gaps. In the vendor view,
      // Controls order gives Y 12, 88, 164, 239 for the customer, clear, upload and options boxes,
      // ending at 325.
      int locationY = gbCredentials.Location.Y;

      foreach (Control c in this.Controls)
      {
        if (adminControls.Contains(c))
        {
          c.Show();
          c.Location = new Point(gbCredentials.Location.X, locationY);
          locationY += (c.Height + 10);
        }
      }

      btnClose.Show();
      // The vendor example continues: 325 + 23 + 55 = 403 becomes Height. btnClose is anchored to
      // the bottom, so it follows the new height.
      locationY += btnClose.Height + 55;
      this.Height = locationY;
    }

    private void PrepareFormForCustomerAdminInput()
    {
      this.Text = "Operator Admin Area";

      tbPassword.Enabled = false;
      gbCredentials.Hide();
      // The customer view stacks two boxes at 12 and 88, ending at 164; 164 + 23 + 55 gives a
      // Height of 242.
      int locationY = gbCredentials.Location.Y;

      foreach (Control c in this.Controls)
      {
        if (customerControls.Contains(c))
        {
          c.Show();
          c.Location = new Point(gbCredentials.Location.X, locationY);
          locationY += (c.Height + 10);
        }
      }

      btnClose.Show();
      locationY += btnClose.Height + 55;
      this.Height = locationY;
    }

    private void ShowInvalidPassword()
    {
      MessageBox.Show("Please insert a valid password", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    private void LoadDataToControls()
    {
      TempIsActiveAdvancedFunctionality = Settings.Default.IsActiveAdvancedFunctionality;
      TempIs12K5Enabled = Settings.Default.Is12K5Enabled;
    }

    public bool TempIsActiveAdvancedFunctionality
    {
      get { return tempIsActiveAdvancedFunctionality; }
      set
      {
        // Setting an equal value raises no notification, so a binding write-back does not echo.
        if (tempIsActiveAdvancedFunctionality != value)
        {
          tempIsActiveAdvancedFunctionality = value;
          Notify();
        }
      }
    }

    public bool TempIs12K5Enabled
    {
      get
      {
        return tempIs12K5Enabled;
      }
      set
      {
        if (tempIs12K5Enabled != value)
        {
          tempIs12K5Enabled = value;
          Notify();
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The order of Controls.Add here sets the order of this.Controls, which the Prepare methods
    /// follow when stacking boxes.
    /// </summary>
    private void InitializeComponent()
    {
      gbCredentials = new GroupBox();
      btnEnter = new Button();
      tbPassword = new TextBox();
      lblPassword = new Label();
      btnClose = new Button();
      gbUploadFile = new GroupBox();
      btBrowseUploadFile = new Button();
      gbEnableOptions = new GroupBox();
      label1 = new Label();
      cbAdvancedFunctionality = new CheckBox();
      gbClearSettings = new GroupBox();
      btnClearSettings = new Button();
      gbCustomerSettings = new GroupBox();
      cb12K5 = new CheckBox();
      gbCredentials.SuspendLayout();
      gbUploadFile.SuspendLayout();
      gbEnableOptions.SuspendLayout();
      gbClearSettings.SuspendLayout();
      gbCustomerSettings.SuspendLayout();
      SuspendLayout();
      // 
      // gbCredentials
      // 
      gbCredentials.Controls.Add(btnEnter);
      gbCredentials.Controls.Add(tbPassword);
      gbCredentials.Controls.Add(lblPassword);
      gbCredentials.Font = new Font("Calibri", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      gbCredentials.ForeColor = Color.White;
      gbCredentials.Location = new Point(12, 12);
      gbCredentials.Name = "gbCredentials";
      gbCredentials.Size = new Size(363, 68);
      gbCredentials.TabIndex = 1;
      gbCredentials.TabStop = false;
      gbCredentials.Text = "Credentials";
      // 
      // btnEnter
      // 
      btnEnter.FlatStyle = FlatStyle.Flat;
      btnEnter.Location = new Point(229, 28);
      btnEnter.Name = "btnEnter";
      btnEnter.Size = new Size(75, 23);
      btnEnter.TabIndex = 3;
      btnEnter.Text = "Enter";
      btnEnter.UseVisualStyleBackColor = true;
      btnEnter.Click += btnEnter_Click;
      // 
      // tbPassword
      // 
      tbPassword.Location = new Point(111, 28);
      tbPassword.Name = "tbPassword";
      tbPassword.Size = new Size(112, 22);
      tbPassword.TabIndex = 2;
      tbPassword.UseSystemPasswordChar = true;
      tbPassword.KeyPress += tbPassword_KeyPress;
      // 
      // lblPassword
      // 
      lblPassword.AutoSize = true;
      lblPassword.Location = new Point(49, 32);
      lblPassword.Name = "lblPassword";
      lblPassword.Size = new Size(59, 14);
      lblPassword.TabIndex = 0;
      lblPassword.Text = "Password";
      // 
      // btnClose
      // 
      btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      btnClose.FlatStyle = FlatStyle.Flat;
      btnClose.ForeColor = Color.White;
      btnClose.Location = new Point(300, 386);
      btnClose.Name = "btnClose";
      btnClose.Size = new Size(75, 23);
      btnClose.TabIndex = 2;
      btnClose.Text = "Close";
      btnClose.UseVisualStyleBackColor = true;
      btnClose.Click += btnClose_Click;
      // 
      // gbUploadFile
      // 
      gbUploadFile.Controls.Add(btBrowseUploadFile);
      gbUploadFile.Font = new Font("Calibri", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      gbUploadFile.ForeColor = Color.White;
      gbUploadFile.Location = new Point(12, 86);
      gbUploadFile.Name = "gbUploadFile";
      gbUploadFile.Size = new Size(363, 65);
      gbUploadFile.TabIndex = 1;
      gbUploadFile.TabStop = false;
      gbUploadFile.Text = "Upload Config File";
      // 
      // btBrowseUploadFile
      // 
      btBrowseUploadFile.FlatStyle = FlatStyle.Flat;
      btBrowseUploadFile.Location = new Point(33, 24);
      btBrowseUploadFile.Name = "btBrowseUploadFile";
      btBrowseUploadFile.Size = new Size(75, 23);
      btBrowseUploadFile.TabIndex = 4;
      btBrowseUploadFile.Text = "Browse...";
      btBrowseUploadFile.UseVisualStyleBackColor = true;
      btBrowseUploadFile.Click += btBrowseUploadFile_Click;
      // 
      // gbEnableOptions
      // 
      gbEnableOptions.Controls.Add(label1);
      gbEnableOptions.Controls.Add(cbAdvancedFunctionality);
      gbEnableOptions.Font = new Font("Calibri", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      gbEnableOptions.ForeColor = Color.White;
      gbEnableOptions.Location = new Point(12, 157);
      gbEnableOptions.Name = "gbEnableOptions";
      gbEnableOptions.Size = new Size(363, 76);
      gbEnableOptions.TabIndex = 3;
      gbEnableOptions.TabStop = false;
      gbEnableOptions.Text = "Advanced functionality";
      // 
      // label1
      // 
      label1.AutoSize = true;
      label1.Font = new Font("Calibri", 9.75F, FontStyle.Italic, GraphicsUnit.Point, 0);
      label1.ForeColor = Color.OrangeRed;
      label1.Location = new Point(30, 50);
      label1.Name = "label1";
      label1.Size = new Size(300, 15);
      label1.TabIndex = 2;
      label1.Text = "Some functionality might require the device tester setup";
      // 
      // cbAdvancedFunctionality
      // 
      cbAdvancedFunctionality.AutoSize = true;
      cbAdvancedFunctionality.Location = new Point(33, 29);
      cbAdvancedFunctionality.Name = "cbAdvancedFunctionality";
      cbAdvancedFunctionality.Size = new Size(190, 18);
      cbAdvancedFunctionality.TabIndex = 1;
      cbAdvancedFunctionality.Text = "Enable advanced functionality";
      cbAdvancedFunctionality.UseVisualStyleBackColor = true;
      // 
      // gbClearSettings
      // 
      gbClearSettings.Controls.Add(btnClearSettings);
      gbClearSettings.Font = new Font("Calibri", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      gbClearSettings.ForeColor = Color.White;
      gbClearSettings.Location = new Point(12, 239);
      gbClearSettings.Name = "gbClearSettings";
      gbClearSettings.Size = new Size(363, 66);
      gbClearSettings.TabIndex = 6;
      gbClearSettings.TabStop = false;
      gbClearSettings.Text = "Clear settings";
      // 
      // btnClearSettings
      // 
      btnClearSettings.BackColor = Color.Brown;
      btnClearSettings.FlatStyle = FlatStyle.Flat;
      btnClearSettings.Location = new Point(33, 24);
      btnClearSettings.Name = "btnClearSettings";
      btnClearSettings.Size = new Size(113, 25);
      btnClearSettings.TabIndex = 4;
      btnClearSettings.Text = "Clear all settings";
      btnClearSettings.UseVisualStyleBackColor = false;
      btnClearSettings.Click += btnClearSettings_Click;
      // 
      // gbCustomerSettings
      // 
      gbCustomerSettings.Controls.Add(cb12K5);
      gbCustomerSettings.Font = new Font("Calibri", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      gbCustomerSettings.ForeColor = Color.White;
      gbCustomerSettings.Location = new Point(12, 311);
      gbCustomerSettings.Name = "gbCustomerSettings";
      gbCustomerSettings.Size = new Size(363, 66);
      gbCustomerSettings.TabIndex = 6;
      gbCustomerSettings.TabStop = false;
      gbCustomerSettings.Text = "Settings";
      // 
      // cb12K5
      // 
      cb12K5.AutoSize = true;
      cb12K5.Location = new Point(33, 30);
      cb12K5.Name = "cb12K5";
      cb12K5.Size = new Size(94, 18);
      cb12K5.TabIndex = 1;
      cb12K5.Text = "Enable 12K5 ";
      cb12K5.UseVisualStyleBackColor = true;
      // 
      // AdminForm
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = Color.FromArgb(70, 85, 95);
      ClientSize = new Size(387, 421);
      Controls.Add(gbCustomerSettings);
      Controls.Add(gbClearSettings);
      Controls.Add(gbUploadFile);
      Controls.Add(gbEnableOptions);
      Controls.Add(btnClose);
      Controls.Add(gbCredentials);
      Font = new Font("Calibri", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      Name = "AdminForm";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterScreen;
      Text = "Administration Area";
      FormClosing += AdminForm_FormClosing;
      Load += AdminForm_Load;
      gbCredentials.ResumeLayout(false);
      gbCredentials.PerformLayout();
      gbUploadFile.ResumeLayout(false);
      gbEnableOptions.ResumeLayout(false);
      gbEnableOptions.PerformLayout();
      gbClearSettings.ResumeLayout(false);
      gbCustomerSettings.ResumeLayout(false);
      gbCustomerSettings.PerformLayout();
      ResumeLayout(false);
    }

    private IContainer components;
    private GroupBox gbCredentials;
    private TextBox tbPassword;
    private Label lblPassword;
    private Button btnEnter;
    private Button btnClose;
    private GroupBox gbUploadFile;
    private Button btBrowseUploadFile;
    private GroupBox gbEnableOptions;
    private CheckBox cbAdvancedFunctionality;
    private Label label1;
    private GroupBox gbClearSettings;
    private Button btnClearSettings;
    private GroupBox gbCustomerSettings;
    private CheckBox cb12K5;
  }
}
