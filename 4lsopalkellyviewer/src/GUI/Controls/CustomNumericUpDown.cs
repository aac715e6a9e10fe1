/*
 * Validates the parent form after each wheel or arrow step. When the form has no accept button,
 * Enter moves focus to the next control.
 */
namespace _4lsopalkellyviewer.GUI.Controls
{
	public class CustomNumericUpDown : System.Windows.Forms.NumericUpDown
	{
        protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // ParentForm must not be null here, so the control has to sit on a form.
            this.ParentForm.Validate();
        }
        public override void UpButton()
        {
            base.UpButton();
            this.ParentForm.Validate();
        }
        public override void DownButton()
        {
            base.DownButton();
            this.ParentForm.Validate();
        }
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            if (keyData == System.Windows.Forms.Keys.Return && this.ParentForm.AcceptButton == null)
            {
                var tb = this.ParentForm.ActiveControl as System.Windows.Forms.TextBoxBase;
                // A multiline text box keeps Enter for a new line. Otherwise focus moves on, and
                // returning true marks the key as handled.
                if (tb == null || !tb.Multiline)
                {
                    this.ParentForm.SelectNextControl(this.ActiveControl, true, true, true, true);
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
	}
}
