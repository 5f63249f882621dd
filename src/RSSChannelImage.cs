/*
 * Reads an RSS image element into its url, title and link and downloads the picture at the url;
 * each missing element is logged and its field left null.
 */
using System.Xml.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace G19_RSS_Reader
{
    public class RSSChannelImage
    {
        /// <summary>
        /// Loaded once, when the type is first used; the file must exist in Images beside the exe.
        /// </summary>
        public static Image DefaultChannelImg = Image.FromFile(string.Format("{0}/Images/defaultChannelImg.png", Application.StartupPath));

        public Image ActualImage;
        public string Title, URL, Link;

        public RSSChannelImage(XElement imageNode)
        {
            if (imageNode.Element("url") != null)
            {
                URL = imageNode.Element("url").Value;
                // Blocks until the download ends; a failed download also leaves ActualImage null.
                ActualImage = Util.DownloadBitmap(URL);
            }
            else
            {
                Util.LogError(new ChannelRequiredAttributeMissing("Required image attribute \"url\" missing."));
                ActualImage = null;
            }

            if (imageNode.Element("title") != null)
            {
                Title = imageNode.Element("title").Value;
            }
            else
            {
                Util.LogError(new ChannelRequiredAttributeMissing("Required image attribute \"title\" missing."));
            }

            if (imageNode.Element("link") != null)
            {
                Link = imageNode.Element("link").Value;
            }
            else
            {
                Util.LogError(new ChannelRequiredAttributeMissing("Required image attribute \"link\" missing."));
            }
        }
        /// <summary>
        /// Frees only the downloaded picture; the shared default image is left alone.
        /// </summary>
        public void Dispose()
        {
            if (ActualImage != null)
            {
                ActualImage.Dispose();
            }
        }
    }
}
