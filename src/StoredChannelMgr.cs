/*
 * Keeps one StoredChannel for each .xml file found anywhere under the Channels folder beside the
 * exe. The shared instance loads them when built. Saving, pruning and disposing fan out to each
 * loaded channel, while clearing marks works on the files and then reloads.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using System.IO;

namespace G19_RSS_Reader
{
    public class StoredChannelMgr
    {
        private static string StoredChannelPath;
        public List<StoredChannel> Channels = new List<StoredChannel>();

        public static StoredChannelMgr Instance = new StoredChannelMgr();

        public StoredChannelMgr()
        {
            StoredChannelPath = string.Format("{0}/{1}", Application.StartupPath, "Channels");

            LoadChannels();
        }

        /// <summary>
        /// Empties the ReadItems element in the channel files on disk, then shows the load screen,
        /// rebuilds Channels from the changed files and downloads again. Each file needs a
        /// ReadItems element or this throws.
        /// </summary>
        public void ClearAllMarkedItems()
        {
            foreach (StoredChannel channel in Channels)
            {
                var fInfos = Instance.GetAllChannelFiles();
                foreach (var fInfo in fInfos)
                {
                    XDocument xdoc = XDocument.Load(fInfo.FullName);

                    xdoc.Root.Element("ReadItems").RemoveNodes();
                    xdoc.Save(fInfo.FullName);
                }
            }

            frmMain.Instance.RenderLoadScreen();
            LoadChannels();
            RSSMgr.Instance.DownloadChannels();
        }

        public void LoadChannels()
        {
            // A new list replaces the old one, so references held to the previous channel objects
            // no longer match Channels.
            Channels = new List<StoredChannel>();
            var fInfos = GetAllChannelFiles();
            foreach(var fInfo in fInfos)
            {
                Channels.Add(StoredChannel.FromXml(fInfo.FullName));
            }
        }
        private FileInfo[] GetAllChannelFiles()
        {
            // Subfolders are searched too; a missing Channels folder makes GetFiles throw.
            return new System.IO.DirectoryInfo(StoredChannelPath).GetFiles("*.xml", SearchOption.AllDirectories);
        }
        /// <summary>
        /// Disposes the fonts and custom logos of every channel; the channels must not be drawn
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            foreach (StoredChannel channel in Channels)
            {
                channel.TitleFont.Dispose();
                channel.ContentFont.Dispose();
                channel.Dispose();
            }
        }
        public void RemoveOldMarkedItems()
        {
            foreach (StoredChannel channel in Channels)
            {
                channel.RemoveOldMarkedItems();
            }
        }
        public void SaveChannels()
        {
            foreach (StoredChannel channel in Channels)
            {
                channel.SaveToHD();
            }
        }
    }
}
