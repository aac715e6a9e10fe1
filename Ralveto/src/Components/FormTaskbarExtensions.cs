using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Ralveto.Components
{
    /// <summary>
    /// Taskbar progress, status and flashing for a form. Mono has no taskbar API, so the progress
    /// is shown as a " [n%]" suffix of the form's title, the status has nothing to show on and
    /// flashing brings the form to the front.
    /// </summary>
    public static class FormTaskbarExtensions
    {
        private static readonly Regex progressSuffix = new Regex(@" \[\d+%\]$");

        public static void SetTaskbarIconProgressValue(this Form form, int value, int max)
        {
            form.Text = progressSuffix.Replace(form.Text, string.Empty) + $" [{(max > 0 ? 100 * value / max : 0)}%]";
        }

        /// <summary>
        /// Ends the progress display.
        /// </summary>
        public static void SetTaskbarIconStatusClear(this Form form)
        {
            form.Text = progressSuffix.Replace(form.Text, string.Empty);
        }

        public static void SetTaskbarIconStatusSuccess(this Form form)
        {
        }

        public static void SetTaskbarIconStatusWarning(this Form form)
        {
        }

        public static void SetTaskbarIconStatusError(this Form form)
        {
        }

        public static void FlashNotification(this Form form)
        {
            form.Activate();
        }
    }
}
