/*
 * Turns an enum value into a readable label: the text of its first Description attribute, or the
 * value's own name when it has none. The field is found by the name ToString gives.
 */
using System;

namespace _4LSOpalKellyAPI.Utilities {
    static class ExtensionMethods
    {
        public static string GetDescription(this Enum enumValue)
        {
            var customAttribute = enumValue
                .GetType()
                .GetField(enumValue.ToString())
                .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            return customAttribute.Length == 0
                ? enumValue.ToString()
                : ((System.ComponentModel.DescriptionAttribute)customAttribute[0]).Description;
        }
    }
}
