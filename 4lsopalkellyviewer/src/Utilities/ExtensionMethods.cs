using Ralveto.Imaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.Utilities
{
    static class ExtensionMethods
    {
        /// <summary>
        /// The Description of an Enum
        /// 
        /// http://stackoverflow.com/questions/17430174/get-attributes-on-enum-values
        /// </summary>
        /// <param name="enumValue">The enumeration.</param>
        /// <returns></returns>
        public static string GetDescription(this Enum enumValue)
        {
            // GetField uses the enum name, so a combined flags value or an undefined number has no
            // matching field and field is null here.
            var field = enumValue.GetType().GetField(enumValue.ToString());
            var att = field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            // Falls back to the enum name when the member carries no Description attribute.
            return att.Length > 0 ? ((System.ComponentModel.DescriptionAttribute)att[0]).Description : enumValue.ToString();
        }

        /// <summary>
        /// Toggles the visibility for X seconds.
        /// Really nice for logs, e.g. an error.
        /// </summary>
        /// <param name="control">Control to show temporarily.</param>
        /// <param name="time">Show for time seconds.</param>
        public async static void ToggleVisibilityForXSeconds(this ToolStripItem control, float time)
        {
            // Flips the current state rather than forcing it visible, so a control that is already
            // visible is hidden for the period and then shown again.
            control.Visible = !control.Visible;
            // The time is in seconds; for example 2.5 becomes a 2500 ms delay. The method is async
            // void, so callers cannot await it and exceptions are not returned to them.
            await Task.Delay((int)(time * 1000));
            control.Visible = !control.Visible;
        }

        /// <summary>
        /// Adds a range of 'T' to a BindingList.
        /// It can be use like a bindinglist.addrange(icollection)
        /// </summary>
        /// <typeparam name="T">class</typeparam>
        /// <param name="list">The list.</param>
        /// <param name="data">The data.</param>
        public static void AddRange<T>(this BindingList<T> list, IEnumerable<T> data)
        {
            // A null list or null data is ignored without adding anything.
            if (list == null || data == null)
                return;

            // Each Add raises its own ListChanged event, so a large range fires one event per
            // item.
            foreach (var item in data)
                list.Add(item);
        }

        /// <summary>
        /// Determines whether the specified string is a number in the given style and culture.
        /// </summary>
        /// <param name="str">The String.</param>
        /// <param name="style">The style.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public static bool IsNumeric(this string str, NumberStyles style = NumberStyles.Number, CultureInfo culture = null)
        {
            // Without a culture, parsing uses the invariant culture, so "1.5" is numeric and "1,5"
            // is read with the comma as a group separator.
            if (culture is null)
                culture = CultureInfo.InvariantCulture;

            // Null, empty or whitespace-only input always returns false.
            return double.TryParse(str, style, culture, out _) && !string.IsNullOrWhiteSpace(str);
        }

        /// <summary>
        /// Upper-cases the first character and lower-cases the rest of the string.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns></returns>
        public static string ToCamelCase(this string str)
        {
            // Null, empty and one-character strings come back unchanged, so a single lower-case
            // letter is not upper-cased.
            if (string.IsNullOrEmpty(str) || str.Length <= 1)
                return str;

            // The first character is upper-cased invariantly but the rest uses the current
            // culture's lower-casing.
            return Char.ToUpperInvariant(str[0]) + str.Substring(1).ToLower();
        }

        /// <summary>
        /// Makes sure the source string doesn't start with the specified trimString
        /// </summary>
        /// <param name="target">Source string</param>
        /// <param name="trimString">String to be trimmed from the beginning of the source string.</param>
        /// <returns></returns>
        public static string TrimStart(this string target, string trimString)
        {
            // An empty trimString would never shrink the string and the loop would not end, so it
            // returns early.
            if (string.IsNullOrEmpty(trimString)) return target;

            string result = target;
            // Removes every repeated leading copy; for example "ababx" with "ab" gives "x".
            // StartsWith here is culture-sensitive.
            while (result.StartsWith(trimString))
            {
                result = result.Substring(trimString.Length);
            }

            return result;
        }

        /// <summary>
        /// Radios the checked binding.
        /// http://stackoverflow.com/questions/449818/databinding-a-radiogroup
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="radio">The radio.</param>
        /// <param name="dataSource">The data source.</param>
        /// <param name="dataMember">The data member.</param>
        /// <param name="trueValue">The true value.</param>
        public static void AddRadioCheckedBinding<T>(this RadioButton radio, object dataSource, string dataMember, T trueValue)
        {
            Binding b = new Binding("Checked", dataSource, dataMember, true, DataSourceUpdateMode.OnPropertyChanged);
            // Parse turns a checked radio into trueValue for the data source.
            b.Parse += (s, a) => a.Value = trueValue;
            // Format checks the bound value against trueValue, so only the radio whose trueValue
            // matches shows as checked.
            b.Format += (s, a) => a.Value = ((T)a.Value).Equals(trueValue);
            radio.DataBindings.Add(b);
        }

        public static void SaveAsCSV(this RawImage image, string filename)
        {
            // The file is opened in append mode, so saving to an existing name adds another block
            // after the old contents.
            using (var fs = new StreamWriter(filename, true, Encoding.UTF8, 65536))
            {
                fs.WriteLine("Image data.");
                // Columns are separated by semicolons, and each row ends with a trailing
                // separator.
                var header = new StringBuilder("Y;");
                for (int i = 0; i < image.Width; i++)
                    header.Append(i + ";");
                fs.WriteLine(header);
                for (int i = 0; i < image.Height; i++)
                {
                    var sb = new StringBuilder($"Row_{i};");
                    for (int j = 0; j < image.Width; j++)
                        sb.Append($"{image[i, j]};");
                    fs.WriteLine(sb);
                }
            }
        }
    }
}
