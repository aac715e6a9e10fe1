using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _4lsopalkellyviewer.GUI;
using Xunit;
using static Program.Tests.FormsDialogs;

namespace Program.Tests
{
    /// <summary>
    /// The Admin window, opened from the main window's Admin item. Its password hashes are placeholders,
    /// so no password opens it: the areas behind the gate are reached by calling what a right password
    /// would have called.
    /// </summary>
    [Collection("DriverStack")]
    public class FormsAdminTests
    {
        private AdminForm admin;

        private void WithAdmin(Action test) => WithWindow(() => new MainForm(), "btnAdmin_Click", () => Application.OpenForms.OfType<AdminForm>().Single(), opened =>
        {
            admin = opened;
            test();
        }, opened => Answer(() => opened.Close(), "Yes"));

        private bool Shown(string box) => Field<GroupBox>(admin, box).Visible;

        [Fact]
        public void EmptyAndWrongPasswordsAreRefusedAndTheAreasStayHidden()
        {
            WithAdmin(() =>
            {
                var password = Field<TextBox>(admin, "tbPassword");

                var captions = Answer(() =>
                {
                    Call(admin, "btnEnter_Click", null, EventArgs.Empty);
                    password.Text = "admin";
                    Call(admin, "tbPassword_KeyPress", password, new KeyPressEventArgs('\r'));
                }, "OK", "OK");

                Assert.Equal(new[] { "Error", "Error" }, captions);
                Assert.Equal("Administration Area", admin.Text);
                Assert.True(Shown("gbCredentials"));
                Assert.False(Shown("gbUploadFile") || Shown("gbEnableOptions") || Shown("gbClearSettings") || Shown("gbCustomerSettings"));
            });
        }

        [Fact]
        public void VendorAreaSavesAdvancedFunctionalityAnd12K5OnClose()
        {
            WithAdmin(() =>
            {
                try
                {
                    Call(admin, "PrepareFormForVendorAdminInput");
                    Field<CheckBox>(admin, "cbAdvancedFunctionality").Checked = true;
                    Field<CheckBox>(admin, "cb12K5").Checked = true;
                    Call(admin, "btnClose_Click", null, EventArgs.Empty);

                    Assert.Equal("Contoso Admin Area", admin.Text);
                    Assert.True(Shown("gbUploadFile") && Shown("gbEnableOptions") && Shown("gbClearSettings") && Shown("gbCustomerSettings"));
                    Assert.True((bool)ViewerSettings["IsActiveAdvancedFunctionality"]);
                    Assert.True((bool)ViewerSettings["Is12K5Enabled"]);
                }
                finally
                {
                    ViewerSettings["IsActiveAdvancedFunctionality"] = false;
                    ViewerSettings["Is12K5Enabled"] = false;
                    ViewerSettings.Save();
                }
            });
        }

        [Fact]
        public void OperatorClearsTheSettingsAfterConfirming()
        {
            WithAdmin(() =>
            {
                Call(admin, "PrepareFormForCustomerAdminInput");
                ViewerSettings["Is12K5Enabled"] = true;

                var captions = Answer(() => Call(admin, "btnClearSettings_Click", null, EventArgs.Empty), "Yes", "OK");

                Assert.Equal(new[] { "Reset?", "Restart" }, captions);
                Assert.False(Shown("gbUploadFile") || Shown("gbEnableOptions"));
                Assert.False((bool)ViewerSettings["Is12K5Enabled"]);
                Assert.False(admin.TempIs12K5Enabled);
            });
        }

        [Theory]
        [InlineData(true, false, "Success")]
        [InlineData(false, false, "Error")]
        [InlineData(true, true, "Success")]
        public void UploadReplacesOnlyAScriptOfTheSameName(bool scriptExists, bool scriptItself, string outcome)
        {
            WithAdmin(() =>
            {
                string scripts = AppDomain.CurrentDomain.BaseDirectory + "scripts";
                string name = $"FormsUpload_{Guid.NewGuid():N}.xml";
                string source = Path.Combine(scriptItself ? scripts : Path.GetTempPath(), name);
                Directory.CreateDirectory(scripts);
                File.WriteAllText(source, "<new/>");
                if (scriptExists && !scriptItself)
                {
                    File.WriteAllText(Path.Combine(scripts, name), "<old/>");
                }
                try
                {
                    Call(admin, "PrepareFormForVendorAdminInput");

                    var captions = Answer(() => Call(admin, "btBrowseUploadFile_Click", null, EventArgs.Empty), source, "OK");

                    Assert.Equal(new[] { "Loading test script file", outcome }, captions);
                    Assert.Equal(scriptExists, File.Exists(Path.Combine(scripts, name)) && File.ReadAllText(Path.Combine(scripts, name)) == "<new/>");
                }
                finally
                {
                    File.Delete(source);
                    File.Delete(Path.Combine(scripts, name));
                }
            });
        }
    }
}
