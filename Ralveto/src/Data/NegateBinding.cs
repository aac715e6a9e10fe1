/*
 * Makes a Windows Forms Binding that shows and stores the logical inverse of a bool property. The
 * constructor only stores the five Binding arguments. The implicit conversion to Binding is the
 * step that creates the real Binding, and it attaches Negate to both directions.
 */
using System;
using System.Windows.Forms;

namespace Ralveto.Data
{  
  /// <summary>
  /// http://msdn.microsoft.com/query/dev12.query?appId=Dev12IDEF1&l=EN-US&k=k(System.Windows.Forms.Binding.Parse);k(TargetFrameworkMoniker-.NETFramework,Version%3Dv4.5)&rd=true
  /// </summary>
  public class NegateBinding
  {
    public NegateBinding(string propertyName, object dataSource, string dataMember, bool formattingEnabled, DataSourceUpdateMode dataSourceUpdateMode)
    {
      this.propertyName = propertyName;
      this.dataSource = dataSource;
      this.dataMember = dataMember;
      this.formattingEnabled = formattingEnabled;
      this.dataSourceUpdateMode = dataSourceUpdateMode;
    }

    String propertyName;
    Object dataSource;
    String dataMember;
    bool formattingEnabled;
    DataSourceUpdateMode dataSourceUpdateMode;

    /// <summary>
    /// Each conversion builds a new Binding. Negate runs on Format (source to control) and on Parse
    /// (control to source), so a stored true is shown as false and an unchecked control writes true
    /// back.
    /// </summary>
    public static implicit operator Binding(NegateBinding eb)
    {
      Binding ret = new Binding(eb.propertyName, eb.dataSource, eb.dataMember, eb.formattingEnabled, eb.dataSourceUpdateMode);
      ret.Parse += Negate;
      ret.Format += Negate;
      return ret;
    }

    static void Negate(object sender, ConvertEventArgs e)
    {
      // The unboxing cast requires a boxed bool. Any other value type throws InvalidCastException,
      // and null throws NullReferenceException.
      e.Value = !(bool)e.Value;
    }
  }
}
