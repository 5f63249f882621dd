/*
 * Offers BGMgr's background file names as the standard values a PropertyGrid shows for the static
 * background setting.
 */
using System.ComponentModel;

namespace G19_RSS_Reader
{
    public class StaticBGConverter : BaseStringConverter
    {
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(BGMgr.Instance.AllBackgroundFiles);
        }
    }
}
