/*
 * Makes string properties show a fixed drop-down in a property grid, accepting only listed values.
 */
using System.ComponentModel;

namespace G19_RSS_Reader
{
	public class BaseStringConverter : StringConverter
	{
		public override bool GetStandardValuesSupported (ITypeDescriptorContext context)
		{
			return true;
		}
		public override bool GetStandardValuesExclusive (ITypeDescriptorContext context)
		{
			return true;			
		}
	}
}
