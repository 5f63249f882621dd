/*
 * Turns an RSS XML document into a channel object: the private constructor copies the channel's
 * elements into fields and builds the item list, and Download fetches a URL to feed it. The
 * StoredChannel overload also attaches the saved channel options and drops items already marked as
 * read. ActiveItemIdx is the cursor that the navigation methods move; MarkCurrentItemAsRead
 * records the current item, removes it, and asks the RSSMgr singleton to move on when this channel
 * runs out or its last item is removed. Members that read ChannelOptions need a channel made by
 * Download(StoredChannel).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using System.Windows.Forms;

namespace G19_RSS_Reader
{
    public class RSSChannel
    {
        public XDocument XML;
        public string Version = "Not specified.";
        public List<RSSItem> Items;
        public string HTML_Url;
        public string ChannelName;
        public string Description;
        public string Language;
        public string Copyright;
        public string ManagingEditor;
        public string WebMaster;
        public DateTime PubDate;
        public DateTime LastBuildDate;
        public List<string> RSS_Feed_Categories;
        public string Generator;
        public string RssVersionDocumentation;
        public int TTL;
        public RSSChannelImage Image;
        /// <summary>
        /// Index into Items. It starts at 0, and SetActiveItemIdx does no range check, so
        /// ActiveItem throws when it is out of range or Items is empty.
        /// </summary>
        int ActiveItemIdx;
        /// <summary>
        /// Set only by Download(StoredChannel); Download(string) leaves it null.
        /// </summary>
        public StoredChannel ChannelOptions;

        public string ItemProgress
        {
            get
            {
                // Pads both numbers to at least two digits: index 2 of 15 items gives "03 / 15".
                return String.Format("{0:00} / {1:00}", ActiveItemIdx + 1, Items.Count);
            }
        }

        public RSSItem ActiveItem
        {
            get
            {
                return Items[ActiveItemIdx];
            }
        }

        public string EffectiveChannelName
        {
            get
            {
                // An empty display name falls back to the feed's own title.
                if (this.ChannelOptions.DisplayName == String.Empty)
                {
                    return this.ChannelName;
                }
                else
                {
                    return this.ChannelOptions.DisplayName;
                }
            }
        }

        /// <summary>
        /// Any exception while reading elements is logged and swallowed, so a partly filled channel
        /// can still be returned, with Items possibly null if the failure came before it was
        /// created.
        /// </summary>
        private RSSChannel(XDocument rss_xml)
        {
            try
            {
                this.XML = rss_xml;
                // Without a version attribute, the initial "Not specified." is kept.
                if (this.XML.Root.Attribute("version") != null)
                    this.Version = this.XML.Root.Attribute("version").Value;
                // If there is no channel element, channel is null and the next line throws. The
                // catch below logs this, so Items is never created.
                XElement channel = rss_xml.Root.Element("channel");


                // A missing required element is logged and its field is left null, but parsing
                // goes on.
                if (channel.Element("title") != null)
                    this.ChannelName = channel.Element("title").Value;
                else
                    Util.LogError(new ChannelRequiredAttributeMissing("Required title-attribute missing."));

                if (channel.Element("link") != null)
                    this.HTML_Url = channel.Element("link").Value;
                else
                    Util.LogError(new ChannelRequiredAttributeMissing("Required link-attribute missing."));

                if (channel.Element("description") != null)
                    this.Description = channel.Element("description").Value;
                else
                    Util.LogError(new ChannelRequiredAttributeMissing("Required description-attribute missing."));

                if (channel.Element("language") != null)
                    this.Language = channel.Element("language").Value;

                if (channel.Element("copyright") != null)
                    this.Copyright = channel.Element("copyright").Value;

                if (channel.Element("managingEditor") != null)
                    this.ManagingEditor = channel.Element("managingEditor").Value;
                if (channel.Element("webMaster") != null)
                    this.WebMaster = channel.Element("webMaster").Value;
                // A date that fails to parse makes TryParse leave DateTime.MinValue in the field.
                if (channel.Element("pubDate") != null)
                    DateTime.TryParse(channel.Element("pubDate").Value, out this.PubDate);
                if (channel.Element("lastBuildDate") != null)
                    DateTime.TryParse(channel.Element("lastBuildDate").Value, out this.LastBuildDate);

                this.RSS_Feed_Categories = new List<string>();
                foreach (XElement category in channel.Elements("category"))
                {
                    this.RSS_Feed_Categories.Add(category.Value);
                }

                if (channel.Element("generator") != null)
                    this.Generator = channel.Element("generator").Value;
                if (channel.Element("docs") != null)
                    this.RssVersionDocumentation = channel.Element("docs").Value;
                // A ttl that isn't a number leaves TTL at 0.
                if (channel.Element("ttl") != null)
                    Int32.TryParse(channel.Element("ttl").Value, out this.TTL);
                if (channel.Element("image") != null)
                    this.Image = new RSSChannelImage(channel.Element("image"));

                // Items is created after every other field, so an error earlier in the try leaves
                // it null. An error inside the loop keeps the items added so far.
                this.Items = new List<RSSItem>();
                foreach (XElement item in channel.Elements("item"))
                {
                    this.Items.Add(new RSSItem(item));
                }
            }
            catch (Exception e)
            {
                Util.LogError(e);
            }
        }

        public void Dispose()
        {
            // The stored channel outlives this channel (a refresh reuses it), so its custom logo
            // is released by StoredChannelMgr when the program closes.
            if (Image != null)
            {
                Image.Dispose();
            }
        }

        public void ActivateLastItem()
        {
            // On an empty list this sets -1.
            ActiveItemIdx = Items.Count - 1;
        }
        public void SetActiveItemIdx(int newIdx)
        {
            ActiveItemIdx = newIdx;
        }

        public void MarkCurrentItemAsRead()
        {
            // The item is recorded and saved while it is still in Items, because the error message
            // below reads ActiveItem.
            ChannelOptions.ItemsMarkedAsRead.Add(new MarkedItem(this.ActiveItem.GUID));
            try
            {
                // A failed save is only logged, and the item is still removed, so it is hidden for
                // this session even if the mark was not written.
                ChannelOptions.SaveToHD();
            }
            catch (Exception e)
            {
                Util.LogError(String.Format("Failed to mark item as read for channel: {0}\nActiveItem URL: {1}", EffectiveChannelName, ActiveItem.ItemUrl), e);
            }

            // After removal, the same index already points at the item that followed, so the index
            // only changes when the removed item was the last. With 5 items and index 4: 4 items
            // remain, 4 equals Count, so the index drops to 3 and the next channel is shown.
            Items.Remove(ActiveItem);

            bool NextChannel = false;

            if (Items.Count == 0)
            {
                // An emptied channel is taken out of both managers' lists before moving on.
                RSSMgr.Instance.Channels.Remove(this);
                GroupMgr.Instance.GroupedChannels.Remove(this);
                NextChannel = true;
            }
            else if (ActiveItemIdx == Items.Count)
            {
                NextChannel = true;
                ActiveItemIdx--;
            }

            if (NextChannel)
            {
                RSSMgr.Instance.NextChannel();
            }
            
        }

        /// <summary>
        /// Changes the current item to the next one.
        /// </summary>
        /// <returns>true if there were no next item and we looped to the first item.</returns>
        public bool NextItem()
        {
            ActiveItemIdx++;
            if (ActiveItemIdx >= Items.Count)
            {
                ActiveItemIdx = 0;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Changes the current item to the previous one.
        /// </summary>
        /// <returns>true if there were no previous item and we looped to the last item.</returns>
        public bool PreviousItem()
        {
            // On an empty list this wraps to -1.
            ActiveItemIdx--;
            if (ActiveItemIdx < 0)
            {
                ActiveItemIdx = Items.Count - 1;
                return true;
            }
            return false;
        }

        public void SetActiveItemByGUID(string guid)
        {
            // The first item with a matching GUID wins.
            for (int n = 0; n < Items.Count; n++)
            {
                if (Items[n].GUID == guid)
                {
                    ActiveItemIdx = n;
                    return;
                }
            }

            // If no GUID matches, the current index is kept while it is valid; with 3 items and
            // index 5, it resets to 0.
            if (ActiveItemIdx < 0 || ActiveItemIdx >= Items.Count)
            {
                ActiveItemIdx = 0;
            }
        }

        /// <summary>
        /// Removes each item whose GUID matches any mark.
        /// </summary>
        private void FilterMarkedItems()
        {
            for (int n = 0; n < Items.Count; n++)
            {
                for (int m = 0; m < ChannelOptions.ItemsMarkedAsRead.Count; m++)
                {
                    if (ChannelOptions.ItemsMarkedAsRead[m].GUID == Items[n].GUID)
                    {
                        Items.RemoveAt(n);
                        // Stepping back makes the element that moved into slot n be checked next;
                        // the break skips the remaining marks once the item is gone.
                        n--;
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// No options are attached, and errors from loading the XML reach the caller. A null
        /// XmlResolver stops the reader from fetching external resources such as DTDs.
        /// </summary>
        public static RSSChannel Download(string url)
        {
            using var rssReader = new XmlTextReader(url);
            rssReader.XmlResolver = null;
            return new RSSChannel(XDocument.Load(rssReader));
        }

        public static RSSChannel Download(StoredChannel storedChannel)
        {
            RSSChannel channel;
            try
            {
                // The URL is fetched and parsed in one step, so network and XML errors both
                // surface here. The reader is closed when this block is left, also on an error, so
                // it lets go of its http connection or file.
                using var rssReader = new XmlTextReader(storedChannel.ChannelUrl);
                rssReader.XmlResolver = null;
                channel = new RSSChannel(XDocument.Load(rssReader));
                // A document without an RSS channel leaves Items null (the error is logged), so it
                // counts as not valid.
                if (channel.Items == null) throw new XmlException("The document holds no RSS channel.");
                channel.ChannelOptions = storedChannel;
            }
            // Any failure to fetch the URL (http error, no connection, missing file or folder,
            // empty or malformed URL) counts as unreachable.
            catch (Exception e) when (!(e is XmlException))
            {
                MessageBox.Show(String.Format("The url \"{0}\" could not be reached.", storedChannel.ChannelUrl), "Error attempting to download RSS channel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            catch (XmlException)
            {
                MessageBox.Show(String.Format("The url \"{0}\" did not contain a valid XML.", storedChannel.ChannelUrl), "Error attempting to download RSS channel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // Removes items for which IsItemMarkedAsRead returns true. Stepping n back after
            // RemoveAt makes the element that shifted into slot n get checked too.
            for (int n = 0; n < channel.Items.Count; n++)
            {
                if (channel.ChannelOptions.IsItemMarkedAsRead(channel.Items[n]))
                {
                    channel.Items.RemoveAt(n);
                    n--;
                }
            }

            return channel;
        }

    }
}
