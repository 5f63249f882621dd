/*
 * Type converter that shows booleans as Yes and No.
 */
using System;
using System.ComponentModel;

namespace G19_RSS_Reader
{
    public class ReadableBooleanConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            // Returns the label whatever destination type is asked for; value must be a bool.
            if ((bool)value == true)
                return "Yes";
            else
                return "No";
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Only the exact string "Yes" maps to true; anything else, "yes" included, gives
            // false.
            return ((string)value == "Yes") ? true : false;
        }
    }
}
