using System;
using System.Globalization;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;

namespace G19_RSS_Reader
{
    /// <summary>
    /// Container class for useful extension methods.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The result is never longer than maxLen, including "...". For example, 50 characters
        /// capped at 45 gives 42 characters plus "...". maxLen must be at least 3.
        /// </summary>
        public static string CapLength(this string str, int maxLen)
        {
            if (str.Length <= maxLen)
                return str;
            else
                return string.Format("{0}...", str.Substring(0, maxLen - 3));
        }

        /// <summary>
        /// Creates a XElement from a font object. Doesn't respect font unit.
        /// </summary>
        public static XElement ToXml(this Font font, string nodeName)
        {
            // Size is written by XAttribute in invariant format, which matches the invariant parse
            // in ToFont. Style is stored as its integer flags.
            return new XElement(nodeName,
                new XAttribute("FontFamily", font.Name), new XAttribute("Size", font.Size),
                new XAttribute("Style", (int)font.Style)
                );
        }

        /// <summary>
        /// Creates a font object from a XElement. Doesn't respect font unit.
        /// </summary>
        public static Font ToFont(this XElement fontNode)
        {
            // If any of the three attributes is missing, this throws.
            return new Font(fontNode.Attribute("FontFamily").Value, float.Parse(fontNode.Attribute("Size").Value, CultureInfo.InvariantCulture), (FontStyle)int.Parse(fontNode.Attribute("Style").Value));
        }

        /// <summary>
        /// Restarts the timer so the interval gets reset.
        /// </summary>
        public static void Reset(this Timer timer)
        {
            // Stopping and starting restarts the count, so the next tick comes a full interval
            // later.
            timer.Stop();
            timer.Start();
        }
    }
}
