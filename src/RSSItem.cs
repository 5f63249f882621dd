/*
 * Holds one RSS item parsed from an item XML element, together with a text scroller for its
 * description. Each field is copied only when its element exists, so absent elements leave fields
 * null or at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.ComponentModel;

namespace G19_RSS_Reader
{
    using System.Text.RegularExpressions;

    public class RSSItem
    {
        public string Title;

        public string ItemUrl;

        private string m_Description;
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public string Author;

        /// <summary>
        /// Not set by the constructor, so it stays null.
        /// </summary>
        public List<string> Categories;

        public string CommentsUrl;

        public string GUID;

        public DateTime PubDate;

        public string SourceUrl;

        public string SourceTitle;

        public GDI_TextScroller TextScroller;

        public RSSItem(XElement itemNode)
        {
            //find and set field-variables
            if (itemNode.Element("title") != null)
                this.Title = itemNode.Element("title").Value;
            
            if (itemNode.Element("link") != null)
                this.ItemUrl = itemNode.Element("link").Value;

            if (itemNode.Element("description") != null)
            {
                this.Description = itemNode.Element("description").Value;
                // Removes everything from a < to the next > or to the end of the string, so
                // "<p>Hi</p> more <b" becomes "Hi more ".
                this.Description = Regex.Replace(Description, @"<[^>]*(>|$)", String.Empty); //remove HTML tags
            }

            if (itemNode.Element("author") != null)
                this.Author = itemNode.Element("author").Value;

            if (itemNode.Element("comments") != null)
                this.CommentsUrl = itemNode.Element("comments").Value;

            if (itemNode.Element("guid") != null)
                this.GUID = itemNode.Element("guid").Value;

            if (itemNode.Element("pubDate") != null)
                DateTime.TryParse(itemNode.Element("pubDate").Value, out PubDate);

            XElement SourceElem = itemNode.Element("source");
            if (SourceElem != null)
            {
                // The source element is expected to carry a url attribute, and its text becomes
                // the source title.
                SourceUrl = SourceElem.Attribute("url").Value;
                SourceTitle = SourceElem.Value;
            }

            // Built from the stripped description, which is null when the item has none.
            TextScroller = new GDI_TextScroller(Description);
        }

        public override string ToString()
        {
            return Title;
        }        
    }
}
