using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Ralveto.Data
{
  /// <summary>
  /// Pushes the INotifyPropertyChanged changes of a binding's data source into its component.
  /// Mono's Binding only listens to a source's XxxChanged events, so without this a control bound
  /// to a plain object keeps the first value it read.
  /// </summary>
  public static class BindingNotification
  {
    private static readonly ConditionalWeakTable<Binding, object> followed = new ConditionalWeakTable<Binding, object>();

    /// <summary>
    /// Follows every binding of the root, its child controls and their tool strip items; a binding
    /// already followed is skipped, so calling again after adding bindings is safe.
    /// </summary>
    public static void FollowPropertyChanged(this Control root)
    {
      foreach (IBindableComponent component in BindableComponents(root))
        foreach (Binding binding in component.DataBindings)
        {
          if (!(binding.DataSource is INotifyPropertyChanged source) || followed.TryGetValue(binding, out _))
            continue;
          followed.Add(binding, null);
          source.PropertyChanged += (s, e) =>
          {
            if (e.PropertyName != binding.BindingMemberInfo.BindingField || binding.BindableComponent == null || !binding.IsBinding)
              return;
            if (!root.InvokeRequired)
              binding.ReadValue();
            else if (root.IsHandleCreated)
              root.BeginInvoke((Action)binding.ReadValue);
          };
        }
    }

    private static IEnumerable<IBindableComponent> BindableComponents(Control control)
    {
      yield return control;
      if (control is ToolStrip strip)
        foreach (IBindableComponent item in BindableItems(strip.Items))
          yield return item;
      foreach (Control child in control.Controls)
        foreach (IBindableComponent component in BindableComponents(child))
          yield return component;
    }

    private static IEnumerable<IBindableComponent> BindableItems(ToolStripItemCollection items)
    {
      foreach (ToolStripItem item in items)
      {
        if (item is IBindableComponent bindable)
          yield return bindable;
        if (item is ToolStripDropDownItem dropDown)
          foreach (IBindableComponent child in BindableItems(dropDown.DropDownItems))
            yield return child;
      }
    }
  }
}
