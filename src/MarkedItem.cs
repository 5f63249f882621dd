/*
 * Records one read item's GUID with the time it was marked, and converts it to and from an Item
 * element holding both as attributes.
 */
using System;
using System.Xml.Linq;

namespace G19_RSS_Reader
{
	public class MarkedItem
	{
        public string GUID;
        private DateTime Timestamp;

        public int AgeInDays
        {
            get
            {
                // Whole days only: 7 days and 23 hours gives 7.
                return (DateTime.Now - Timestamp).Days;
            }
        }

        public MarkedItem(string guid, DateTime timestamp)
        {
            GUID = guid;
            Timestamp = timestamp;
        }

        public MarkedItem(string guid)
        {
            GUID = guid;
            Timestamp = DateTime.Now;
        }

		public XElement ToXML()
		{
			if (GUID != null)
			{
				return new XElement("Item",
				                   new XAttribute("guid", GUID),
				                   new XAttribute("timestamp", Timestamp));
			}
			else
			{
				// No GUID means no element; the caller drops nulls.
				return null;
			}
		}

		public static MarkedItem FromXml(XElement itemNode)
		{
			// Both attributes must be present, else reading Value hits null.
			return new MarkedItem(
				itemNode.Attribute("guid").Value,
				DateTime.Parse(itemNode.Attribute("timestamp").Value));
		}

	}
}
