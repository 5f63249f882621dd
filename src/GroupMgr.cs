/*
 * Sorts channels into user-defined groups, each a name plus category strings, stored in
 * Data/Groups.xml beside the exe. The shared instance loads that file when it is built. Setting
 * ActiveGroup rebuilds GroupedChannels from RSSMgr's channels, keeping those that share a category
 * with the group, or all of them for [All], and then resets RSSMgr's active channel index.
 * GetAllUniqueCategories lists the categories found in StoredChannelMgr's channels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.IO;

namespace G19_RSS_Reader
{
    /// <summary>
    /// A named set of category strings; ToString returns the name so a list control shows it as is.
    /// </summary>
    public class Group
    {
        public string Name {get;set;}
        public List<string> Categories = new List<string>();

        public Group(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class GroupMgr
    {
        public static GroupMgr Instance = new GroupMgr();
        public const string AllGroup = "[All]";

        public List<Group> Groups;
        public List<RSSChannel> GroupedChannels;
        private static string GroupXmlPath;
        private string m_ActiveGroup = AllGroup;

        /// <summary>
        /// Reads the shared instance, not this one, and needs AssignGroup to have run so that
        /// GroupedChannels is set.
        /// </summary>
        public bool HasChannels { get { return Instance.GroupedChannels.Count > 0; } }

        public string ActiveGroup
        {
            get { return m_ActiveGroup; }
            // Every set, even to the same name, rebuilds the channel list and moves the active
            // channel back to the first one.
            set
            {
                m_ActiveGroup = value;
                AssignGroup();
            }
        }

        public GroupMgr()
        {
            GroupXmlPath = string.Format("{0}/Data/Groups.xml", Application.StartupPath);

            LoadGroups();
        }

        /// <summary>
        /// A channel is added once, at the first category it shares with the group: with group
        /// categories News and Tech and a channel tagged Tech and News, the News check matches and
        /// the inner loop stops. Channel order follows RSSMgr's list.
        /// </summary>
        public void AssignGroup()
        {
            if (ActiveGroup == AllGroup)
            {
                GroupedChannels = new List<RSSChannel>(RSSMgr.Instance.Channels);
            }
            else
            {
                GroupedChannels = new List<RSSChannel>();

                Group Grp = Groups.Find(f => f.Name == ActiveGroup);
                foreach (RSSChannel channel in RSSMgr.Instance.Channels)
                {
                    foreach (string category in Grp.Categories)
                    {
                        if (channel.ChannelOptions.Categories.Contains(category))
                        {
                            GroupedChannels.Add(channel);
                            break;
                        }
                    }
                }
            }

            if(GroupedChannels.Count > 0)
            {
                RSSMgr.Instance.ActiveChannelIdx = 0;
            }
            else
            {
                RSSMgr.Instance.ActiveChannelIdx = -1;
            }
        }

        /// <summary>
        /// Keeps categories in the order first met and drops exact repeats, so News, Tech, News
        /// gives News, Tech; the comparison is case-sensitive.
        /// </summary>
        public List<string> GetAllUniqueCategories()
        {
            List<string> alreadyFound = new List<string>();

            foreach (StoredChannel channel in StoredChannelMgr.Instance.Channels)
            {
                foreach (string category in channel.Categories)
                {
                    if (!alreadyFound.Contains(category))
                    {
                        alreadyFound.Add(category);
                    }
                }
            }

            return alreadyFound;
        }

        private void LoadGroups()
        {
            Groups = new List<Group>();
            if (File.Exists(GroupXmlPath))
            {
                XDocument xDoc = XDocument.Load(GroupXmlPath);

                foreach (XElement groupNode in xDoc.Root.Elements("Group"))
                {
                    Group g = new Group(groupNode.Attribute("name").Value);
                    foreach (XElement categoryNode in groupNode.Element("Categories").Elements("Category"))
                    {
                        g.Categories.Add(categoryNode.Value);
                    }

                    Groups.Add(g);
                }
            }

            // Sorted by name whatever order the file has; with no file the list stays empty.
            Groups.Sort(delegate(Group a, Group b)
            {
                return string.Compare(a.Name, b.Name);
            }); 
        }
        public void SaveGroupsToHD()
        {
            XDocument xDoc = new XDocument(new XDeclaration("1.0", "utf-8", null));
            XElement Root = new XElement("Groups");
            foreach(Group g in Groups)
            {
                XElement Categories = new XElement("Categories");

                // Categories has no parent yet, so it is placed in gNode itself, and the Category
                // elements added below still end up in the saved group.
                XElement gNode = new XElement("Group", new XAttribute("name", g.Name), 
                    Categories);

                foreach(string category in g.Categories)
                {
                    Categories.Add(new XElement("Category", category));
                }

                Root.Add(gNode);
            }

            xDoc.Add(Root);
            xDoc.Save(GroupXmlPath);
        }
    }
}
