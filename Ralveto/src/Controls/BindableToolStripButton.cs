using System.ComponentModel;
using System.Windows.Forms;

namespace Ralveto.Controls
{
    /// <summary>
    /// Tool strip button that takes data bindings (Checked, Enabled, Visible...) like a control.
    /// </summary>
    public class BindableToolStripButton : ToolStripButton, IBindableComponent
    {
        private BindingContext bindingContext;
        private ControlBindingsCollection dataBindings;

        [Browsable(false)]
        public BindingContext BindingContext { get => bindingContext ?? (bindingContext = new BindingContext()); set => bindingContext = value; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ControlBindingsCollection DataBindings => dataBindings ?? (dataBindings = new ControlBindingsCollection(this));
    }
}
