/*
 * Borderless splash form with a loading animation; the write-only Message property replaces its
 * text.
 */
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI
{
  public partial class LoadingScreen : Form
  {
    public LoadingScreen()
    {
      InitializeComponent();
    }

    public string Message
    {
      set
      {
        lblMessage.Text = value;
      }
    }
  }
}
