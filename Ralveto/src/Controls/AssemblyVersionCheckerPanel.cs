using System.Reflection;
using System.Windows.Forms;

namespace Ralveto.Controls
{
    /// <summary>
    /// Shows the name and version of the running program.
    /// </summary>
    public class AssemblyVersionCheckerPanel : Panel
    {
        private readonly Label lblVersion = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleRight };

        public AssemblyVersionCheckerPanel()
        {
            // The designer has no entry assembly, so the label then stays empty.
            AssemblyName entry = Assembly.GetEntryAssembly()?.GetName();
            if (entry != null)
                lblVersion.Text = $"{entry.Name} v{entry.Version}";
            this.Controls.Add(lblVersion);
        }
    }
}
