/*
 * Holds one feed channel's user settings, shown in a property grid through the attributes on each
 * property, and stores them as one XML file per channel. FromXml is the only way to get an
 * instance: it loads saved channels and, inside CreateNew, the template a new channel starts from.
 * ToXml and SaveToHD write the same elements back to FullPathToXMLFile. The Effective properties
 * return either the channel's own font and colors or SettingsMgr's defaults, depending on the
 * override flags. Read items are tracked by GUID in ItemsMarkedAsRead, checked by
 * IsItemMarkedAsRead and pruned by age in RemoveOldMarkedItems, which then saves.
 */
namespace G19_RSS_Reader
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using System.Xml.Linq;
    using System.Drawing;

    using G19_RSS_Reader.Properties;
    using System.ComponentModel;

    public class StoredChannel
    {
        #region Designer settings

        /// <summary>
        /// An empty value stands for the default background and matches the blank first entry of
        /// BGMgr.AllBackgroundFiles that BackgroundImageConverter offers.
        /// </summary>
        private string m_BackgroundImage = String.Empty;

        [DisplayName("Background image")]
        [TypeConverter(typeof(BackgroundImageConverter))]
        [Category("Appearance")]
        [Description("The background image that is shown when this channel is active. When the 'default' background is desired then assign an empty value to this variable.")]
        public string BackgroundImage
        {
            get { return m_BackgroundImage; }
            set { m_BackgroundImage = value; }
        }




        private int m_ItemCycleInterval;

        /// <summary>
        /// Override the "item-cycle-interval" if a value is assigned. Use a value of 0 to use the default value.
        /// </summary>
        [DisplayName("Item Cycle Interval Override")]
        [Category("Appearance")]
        [Description("Overrides the default item cycle inverval or use a value of 0 to use the default.")]
        public int ItemCycleInterval
        {
            get
            {
                return m_ItemCycleInterval;
            }
            // Clamps into 0 to 999 rather than rejecting: -5 becomes 0 and 1500 becomes 999.
            set
            {
                if(value < 0)
                    m_ItemCycleInterval = 0;
                else if(value > 999)
                    m_ItemCycleInterval = 999;
                else 
                    m_ItemCycleInterval = value;
            
            }
        }

        [DisplayName("RSS Feed URL")]
        [Category("Basic")]
        [Description("The URL to the RSS feed.")]
        public string ChannelUrl { get; set; }

        [DisplayName("Title font")]
        [Description("The title font")]
        [Category("Title Appearance")]
        public Font TitleFont { get; set; }

        [DisplayName("Content font")]
        [Category("Content Appearance")]
        [Description("The context (aka description) font.")]
        public Font ContentFont { get; set; }

        /// <summary>
        /// True only for a fresh object; FromXml always overwrites it from the file.
        /// </summary>
        private bool m_RenderChannelImage = true;

        [Category("Title Appearance")]
        [Description("Determines if the channel image (if any) is rendered")]
        [DisplayName("Render channel image/icon")]
        public bool RenderChannelImage
        {
            get { return m_RenderChannelImage; }
            set { m_RenderChannelImage = value; }
        }

        /// <summary>
        /// Don't show this in the properties
        /// </summary>
        [Browsable(false)]
        public List<MarkedItem> ItemsMarkedAsRead { get; set; }

        /// <summary>
        /// The user may override the name of the channel
        /// </summary>
        private string m_DisplayName = String.Empty;
        /// <summary>
        /// Also becomes the file name in CreateNew, and ToString falls back to the URL when this is
        /// empty.
        /// </summary>
        [Category("Basic")]
        [DisplayName("Overridden Channel Title")]
        [Description("The channel's title. If this value empty then the title from the downloaded XML-RSS is used instead.")]
        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        /// <summary>
        /// The user may categorize a channel. The same category may be reused for other channels. Do not confuse this setting with the catagory-attribute in the RSS-XML file.
        /// </summary>
        [Browsable(false)]
        public List<string> Categories { get; set; }

        /// <summary>
        /// Assigned only by FromXml and CreateNew; SaveToHD overwrites whatever file this names.
        /// </summary>
        [ReadOnly(true)]
        [DisplayName("Channel Filename")]
        [Description("The user-defined categories that this stored channel belongs to. Note that this is not the same as the category-attribute(s) in the RSS-XML.")]
        [Category("Advanced")]
        public string FullPathToXMLFile { get; private set; }

        /// <summary>
        /// Only the filename (including ext) must be stored a full path will be opted
        /// </summary>
        private string m_CustomLogoFileName = String.Empty;
        [Category("Advanced")]
        [Description("The logo (filename includnig extension) to render in the top-left corner when this channel is active. Leave blank to use the channel's downloaded logo (if any).")]
        [DisplayName("Channel Logo")]
        public string CustomLogoFileName
        {
            get { return m_CustomLogoFileName; }
            set
            {
                m_CustomLogoFileName = value;

                // Setting the name also loads the image from ChannelLogos, in place of the previous
                // one, which is released; a missing or unreadable file leaves CustomLogo null
                // instead of throwing, so a bad name in a stored file does not stop loading.
                if (CustomLogo != null) CustomLogo.Dispose();
                try
                {
                    // Resolved against the ChannelLogos folder beside the executable, so the
                    // stored value is a name inside that folder.
                    CustomLogo = Image.FromFile(String.Format("{0}/ChannelLogos/{1}", Application.StartupPath, value));
                }
                catch
                {
                    CustomLogo = null;
                }
            }
        }

        /// <summary>
        /// Filled only by the CustomLogoFileName setter and released by Dispose; null when no logo
        /// could be loaded.
        /// </summary>
        [Browsable(false)]
        public Image CustomLogo { get; set; }

        [DisplayName("Title Text Forecolor")]
        [Description("Title text forecolor.")]
        [Category("Title Appearance")]
        public Color TitleForeColor { get; set; }

        [DisplayName("Title Text Backcolor")]
        [Description("Title text backcolor.")]
        [Category("Title Appearance")]
        public Color TitleBackColor { get; set; }

        [DisplayName("Enable Title Backcolor")]
        [Description("Determines if the title has a backcolor at all.")]
        [Category("Title Appearance")]
        [TypeConverter(typeof(BooleanConverter))]
        public bool UseTitleBackColor { get; set; }

        /// <summary>
        /// The items that are marked as read are kept for this amount of time
        /// </summary>
        private int m_DaysToKeepMarkedItems = 7;

        /// <summary>
        /// Not clamped, unlike ItemCycleInterval; RemoveOldMarkedItems compares with a strict
        /// greater-than, so with 7 an item aged 7 days stays and one aged 8 goes.
        /// </summary>
        [Category("Advanced")]
        [DisplayName("Marked As Read TTL (days)")]
        [Description("The amount of days to keep items marked as read.")]
        public int DaysToKeepMarkedItems
        {
            get { return m_DaysToKeepMarkedItems; }
            set { m_DaysToKeepMarkedItems = value; }
        }

        [DisplayName("Override Default Title Settings")]
        [Description("Determines if the default title settings must be overriden.")]
        [Category("Title Appearance")]
        [TypeConverter(typeof(BooleanConverter))]
        public bool OverrideTitleSettings { get; set; }

        /// <summary>
        /// Written to XML as the enum's integer value and cast back on load.
        /// </summary>
        [Category("Title Appearance")]
        [DisplayName("Enable Title Background")]
        [Description("Determines if the title has a background.")]
        [TypeConverter(typeof(EnumConverter))]
        public eOverride DisplayTitleBG { get; set; }

        /// <summary>
        /// Each title Effective property returns the channel's own value only while
        /// OverrideTitleSettings is set, otherwise the matching SettingsMgr default; the
        /// per-channel font and colors are kept but ignored while the flag is off.
        /// </summary>
        [Browsable(false)]
        public Font EffectiveTitleFont
        {
            get
            {
                return OverrideTitleSettings ? TitleFont : SettingsMgr.Instance.DefaultTitleFont;
            }
        }

        [Browsable(false)]
        public Color EffectiveTitleForeColor
        {
            get
            {
                return OverrideTitleSettings ? TitleForeColor : SettingsMgr.Instance.DefaultTitleForeColor;
            }
        }

        [Browsable(false)]
        public Color EffectiveTitleBackColor
        {
            get
            {
                return OverrideTitleSettings ? TitleBackColor : SettingsMgr.Instance.DefaultTitleBackColor;
            }
        }


        [Description("Content text forecolor.")]
        [Category("Content Appearance")]
        [DisplayName("Content Text Forecolor")]
        public Color ContentForeColor { get; set; }

        [Description("Content text backcolor.")]
        [Category("Content Appearance")]
        [DisplayName("Content Text Backcolor")]
        public Color ContentBackColor { get; set; }

        [Description("Determines if the content has a backcolor at all.")]
        [Category("Content Appearance")]
        [DisplayName("Content Text Backcolor")]
        [TypeConverter(typeof(BooleanConverter))]
        public bool UseContentBackColor { get; set; }

        [Description("Determines if the default content settings must be overriden.")]
        [Category("Content Appearance")]
        [DisplayName("Content Text Backcolor")]
        [TypeConverter(typeof(BooleanConverter))]
        public bool OverrideContentSettings { get; set; }

        [DisplayName("Enable Content Background")]
        [Description("Determines if the content has a background.")]
        [Category("Content Appearance")]
        public eOverride DisplayContentBG { get; set; }


        /// <summary>
        /// Same choice as the title properties, driven by OverrideContentSettings.
        /// </summary>
        [Browsable(false)]
        public Font EffectiveContentFont
        {
            get
            {
                return OverrideContentSettings ? ContentFont : SettingsMgr.Instance.DefaultContentFont;
            }
        }

        [Browsable(false)]
        public Color EffectiveContentForeColor
        {
            get
            {
                return OverrideContentSettings ? ContentForeColor : SettingsMgr.Instance.DefaultContentForeColor;
            }
        }

        [Browsable(false)]
        public Color EffectiveContentBackColor
        {
            get
            {
                return OverrideContentSettings ? ContentBackColor : SettingsMgr.Instance.DefaultContentBackColor;
            }
        }

        #endregion

        /// <summary>
        /// Private so instances come only from FromXml, which sets both lists and FullPathToXMLFile
        /// before ToXml or SaveToHD can run.
        /// </summary>
        private StoredChannel() { }

        /// <summary>
        /// Rewrites the whole file with a UTF-8 declaration; ToXml iterates both lists, so they
        /// must not be null.
        /// </summary>
        public void SaveToHD()
        {
            XDocument xDoc = new XDocument();
            xDoc.Declaration = new XDeclaration("1.0", "utf-8", null);
            xDoc.Add(ToXml());
            xDoc.Save(FullPathToXMLFile);
        }

        public static StoredChannel CreateNew(String url, string displayName, bool renderChannelImg, out bool success)
        {
            // The template supplies every setting not assigned below, and FromXml points
            // FullPathToXMLFile at the template itself, so the path has to be replaced before
            // SaveToHD or the template would be overwritten.
            StoredChannel channel = StoredChannel.FromXml(String.Format("{0}/Data/NewChannelTemplate.xml", Application.StartupPath));
            channel.ChannelUrl = url;
            channel.DisplayName = displayName;
            channel.RenderChannelImage = renderChannelImg;
            // The file name comes from the display name, for example "News" gives News.xml, or a
            // numbered variant if that file already exists.
            channel.FullPathToXMLFile = String.Format("{0}/Channels/{1}", Application.StartupPath, MakeUniqueFilename(displayName + ".xml"));

            // Registered and saved before downloading; the failure branch undoes both.
            StoredChannelMgr.Instance.Channels.Add(channel);

            channel.SaveToHD();
            
            // Reason to not have the RSS manager download yet, it will clear all other RSS channels from memory
            // no need to download them again, we only need to download this new channel.
            if (RSSMgr.Instance.Channels == null)
                RSSMgr.Instance.DownloadChannels();

            RSSChannel newRSSChannel = RSSChannel.Download(channel);

            // A null download is treated as failure.
            if (newRSSChannel != null)
            {
                RSSMgr.Instance.Channels.Add(newRSSChannel);
                GroupMgr.Instance.AssignGroup();

                success = true;
            }
            else
            {
                // Rollback: the channel leaves the manager and its new file is deleted, but it is
                // still returned, so callers must check success.
                StoredChannelMgr.Instance.Channels.Remove(channel);
                System.IO.File.Delete(channel.FullPathToXMLFile);
                success = false;
            }

            return channel;
        }

        /// <summary>
        /// Appends _0, _1 and so on until no file in Channels has the name; each try builds on the
        /// previous one, so if News.xml and News_0.xml both exist the result is News_0_1.xml. An
        /// empty display name arrives as .xml and becomes NoName.xml first.
        /// </summary>
        private static string MakeUniqueFilename(string desiredFileName)
        {
            string uniqueFilename = desiredFileName;

            if (uniqueFilename == ".xml")
                uniqueFilename = "NoName.xml";

            int i = 0;
            while (System.IO.File.Exists(String.Format("{0}/Channels/{1}", Application.StartupPath, uniqueFilename)))
            {
                uniqueFilename = String.Format("{0}_{1}{2}", System.IO.Path.GetFileNameWithoutExtension(uniqueFilename), i, System.IO.Path.GetExtension(desiredFileName));
                i++;
            }

            return uniqueFilename;
        }


        /// <summary>
        /// StoredChannel does not implement IDisposable, so owners must call this themselves to
        /// release the custom logo.
        /// </summary>
        public void Dispose()
        {
            if (CustomLogo != null)
                CustomLogo.Dispose();
        }

        #region IOManagement

        /// <summary>
        /// Builds the root element with one child per setting; names must match the lookups in
        /// FromXml, which finds children by name so their order does not matter. Colors are written
        /// as HTML strings through ColorTranslator, booleans and numbers as their text.
        /// </summary>
        private XElement ToXml()
        {
            XElement items = new XElement("ReadItems");

            foreach (MarkedItem item in ItemsMarkedAsRead)
            {
                // MarkedItem.ToXML returns null when the GUID is null; such items are left out of
                // the file.
                XElement itemXML = item.ToXML();
                if(itemXML != null)
                    items.Add(itemXML);
            }

            // Categories
            XElement categories = new XElement("Categories");

            foreach (String category in Categories)
            {
                categories.Add(new XElement("Category", category));
            }

            // Fonts go through a ToXml extension that FromXml reads back with ToFont.
            return new XElement("StoredChannel",
                new XElement("DisplayName", DisplayName),
                new XElement("URL", ChannelUrl),
                new XElement("BackgroundImage", BackgroundImage),
                TitleFont.ToXml("TitleFont"),
                ContentFont.ToXml("ContentFont"),
                new XElement("RenderChannelImage", RenderChannelImage),
                new XElement("TitleForeColor", ColorTranslator.ToHtml(TitleForeColor)),
                new XElement("TitleBackColor", ColorTranslator.ToHtml(TitleBackColor)),
                new XElement("UseTitleBackColor", UseTitleBackColor),
                new XElement("OverrideTitleSettings", OverrideTitleSettings),
                new XElement("DisplayTitleBG", (int)DisplayTitleBG),
                new XElement("ContentForeColor", ColorTranslator.ToHtml(ContentForeColor)),
                new XElement("ContentBackColor", ColorTranslator.ToHtml(ContentBackColor)),
                new XElement("UseContentBackColor", UseContentBackColor),
                new XElement("OverrideContentSettings", OverrideContentSettings),
                new XElement("DisplayContentBG", (int)DisplayContentBG),
                new XElement("DaysToKeepMarkedItems", DaysToKeepMarkedItems),
                new XElement("ItemCycleInterval", ItemCycleInterval),
                new XElement("CustomLogo", CustomLogoFileName),
                items,
                categories);

        }

        /// <summary>
        /// Element returns null for a missing child, so a file lacking any expected element throws
        /// when its Value is read; malformed text makes the Parse calls or ColorTranslator.FromHtml
        /// throw.
        /// </summary>
        public static StoredChannel FromXml(string fullPath)
        {
            StoredChannel channel = new StoredChannel();
            XDocument doc = XDocument.Load(fullPath);

            channel.FullPathToXMLFile = fullPath;

            channel.DisplayName = doc.Root.Element("DisplayName").Value;
            channel.ChannelUrl = doc.Root.Element("URL").Value;
            channel.BackgroundImage = doc.Root.Element("BackgroundImage").Value;
            channel.TitleFont = doc.Root.Element("TitleFont").ToFont();
            channel.ContentFont = doc.Root.Element("ContentFont").ToFont();
            channel.RenderChannelImage = Boolean.Parse(doc.Root.Element("RenderChannelImage").Value);
            channel.TitleForeColor = ColorTranslator.FromHtml(doc.Root.Element("TitleForeColor").Value);
            channel.TitleBackColor = ColorTranslator.FromHtml(doc.Root.Element("TitleBackColor").Value);
            channel.UseTitleBackColor = Boolean.Parse(doc.Root.Element("UseTitleBackColor").Value);
            channel.OverrideTitleSettings = Boolean.Parse(doc.Root.Element("OverrideTitleSettings").Value);
            channel.DisplayTitleBG = (eOverride)Int32.Parse(doc.Root.Element("DisplayTitleBG").Value);
            channel.ContentForeColor = ColorTranslator.FromHtml(doc.Root.Element("ContentForeColor").Value);
            channel.ContentBackColor = ColorTranslator.FromHtml(doc.Root.Element("ContentBackColor").Value);
            channel.UseContentBackColor = Boolean.Parse(doc.Root.Element("UseContentBackColor").Value);
            channel.OverrideContentSettings = Boolean.Parse(doc.Root.Element("OverrideContentSettings").Value);
            channel.DisplayContentBG = (eOverride)Int32.Parse(doc.Root.Element("DisplayContentBG").Value);
            channel.DaysToKeepMarkedItems = Int32.Parse(doc.Root.Element("DaysToKeepMarkedItems").Value);
            // Goes through the clamping setter, so a stored 1500 loads as 999.
            channel.ItemCycleInterval = Int32.Parse(doc.Root.Element("ItemCycleInterval").Value);
            // Assigning through the setter also loads the logo image from disk.
            channel.CustomLogoFileName = doc.Root.Element("CustomLogo").Value;

            channel.ItemsMarkedAsRead = new List<MarkedItem>();
            // Only Item children are read, each rebuilt with its stored timestamp.
            foreach (XElement itemNode in doc.Root.Element("ReadItems").Elements("Item"))
            {
                channel.ItemsMarkedAsRead.Add(MarkedItem.FromXml(itemNode));
            }

            channel.Categories = new List<string>();
            foreach (XElement categoryNode in doc.Root.Element("Categories").Elements("Category"))
            {
                channel.Categories.Add(categoryNode.Value);
            }

            return channel;

        }

        #endregion

        /// <summary>
        /// Linear scan by GUID that stops at the first match.
        /// </summary>
        public bool IsItemMarkedAsRead(RSSItem item)
        {
            foreach(MarkedItem i in ItemsMarkedAsRead)
            {
                if (item.GUID == i.GUID)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Removing at i shifts the next item into slot i, so i steps back to check it too: with
        /// ages 9, 9, 1 and a limit of 7, index 0 is removed twice and the last item stays. The
        /// file is saved afterwards even when nothing was removed.
        /// </summary>
        public void RemoveOldMarkedItems()
        {
            for (int i = 0; i < ItemsMarkedAsRead.Count; i++)
            {
                if (ItemsMarkedAsRead[i].AgeInDays > DaysToKeepMarkedItems)
                {
                    ItemsMarkedAsRead.RemoveAt(i);
                    i--;
                }
            }

            SaveToHD();
        }

        #region "Helper Classes"

        /// <summary>
        /// Feeds BGMgr's name list into the grid; the exclusive flag from BaseStringConverter
        /// limits BackgroundImage to those names or the blank entry.
        /// </summary>
        public class BackgroundImageConverter : BaseStringConverter
        {
            public override TypeConverter.StandardValuesCollection GetStandardValues (ITypeDescriptorContext context)
            {
                return new TypeConverter.StandardValuesCollection(BGMgr.Instance.AllBackgroundFiles);
            }
        }

        #endregion

        public override string ToString()
        {
            // Gives the override name, or the URL when that is null or empty, so an untitled
            // channel is still identifiable by its feed address.
            if(String.IsNullOrEmpty(DisplayName))
                return ChannelUrl;
            else
                return DisplayName;
        }


    }
}
