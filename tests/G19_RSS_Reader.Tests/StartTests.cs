/*
 * Drives the reader end to end through the shared Ui helper. Each test writes feed and channel
 * files, starts a main window on the single UI thread, and checks the rendered frame,
 * RSSMgr.Instance state, dialog captions or the error log. Ui.Start clears Channels/ before
 * writing its feeds, so Ui.Start() with no feeds followed by Ui.Launch lets a test edit files in
 * between. The only test that attaches a device detaches it in a finally block, so the tests after
 * it start without a keyboard.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace G19_RSS_Reader.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Collecting and waiting for finalizers first releases freed bitmaps, so two readings
        /// compare only memory still held.
        /// </summary>
        static long Memory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return System.Diagnostics.Process.GetCurrentProcess().WorkingSet64;
        }

        [Fact]
        public void Start_WithoutKeyboard_ShowsFirstItemInDebugWindow()
        {
            // No DMcLgLCD.Attach call precedes this, so the form runs in debug mode and the Ui
            // timer answers the hardware message box, recording its caption.
            frmMain main = Ui.Start(("News", 2, null));

            Assert.EndsWith("(G19 keyboard not detected. Now running in debug mode)", main.Text);
            Assert.Contains("Hardware not found.", Ui.Captions);
            Assert.Equal("News item 1", RSSMgr.Instance.ActiveChannel.ActiveItem.Title);
            Assert.Equal("01 / 02", RSSMgr.Instance.ActiveChannel.ItemProgress);
            // The area runs from x 61 to 61 + 259 = 320, the frame's right edge, over the top 36
            // rows; more than 20 near-white pixels there means the title text was drawn.
            Assert.True(Ui.Ink(Ui.Frame(), new Rectangle(61, 0, 259, 36)) > 20);
        }

        [Theory]
        [InlineData(DMcLgLCD.LGLCD_DEVICE_QVGA, 320, 240, 2)]
        [InlineData(DMcLgLCD.LGLCD_DEVICE_BW, 160, 43, DMcLgLCD.LGLCD_BMP_FORMAT_160x43x1)]
        public void Start_WithKeyboard_SendsFramesToTheDevice(int type, int width, int height, int format)
        {
            // Makes the device report this type for the next start; the finally block's Attach(-1)
            // reverses it.
            DMcLgLCD.Attach(type);
            try
            {
                frmMain main = Ui.Start(("News", 2, null));

                Assert.Equal(type, main.deviceType);
                Assert.Equal(format, DMcLgLCD.LastFormat);
                Assert.Equal(new Size(width, height), DMcLgLCD.LastFrame.Size);
                // Math.Min keeps the area inside frames shorter than 36 rows; for both rows here
                // it stays 36, since 43 and 240 both exceed it.
                Assert.True(Ui.Ink(DMcLgLCD.LastFrame, new Rectangle(61, 0, width - 61, Math.Min(36, height))) > 20);

                // Each frame's bitmap handle is deleted once sent: 500 colour frames kept would hold
                // 150 MB.
                long before = Memory();
                for (int i = 0; i < 500; i++) Ui.Call(main, "Render");
                // 50 << 20 is 52,428,800 bytes, a third of what keeping the frames would cost.
                Assert.True(Memory() - before < 50 << 20);
            }
            finally
            {
                DMcLgLCD.Attach(-1);
            }
        }

        [Fact]
        public void Start_WithoutChannels_ShowsNoChannelsImage()
        {
            Ui.Start();

            // (160, 120) is the centre of the 320 by 240 frame.
            Color expected = ((Bitmap)Image.FromFile(Path.Combine(Ui.Dir, "Images/noChannels.png"))).GetPixel(160, 120);
            Assert.Equal(-1, RSSMgr.Instance.ActiveChannelIdx);
            Assert.Equal(expected.ToArgb(), Ui.Frame().GetPixel(160, 120).ToArgb());
        }

        [Fact]
        public void Start_DropsReadItemsAndExpiredReadMarks_AndSortsChannelsByName()
        {
            Ui.Start();
            // B is written before A, so the sorted order checked below cannot come from creation
            // order.
            string b = Ui.Channel("B", Ui.Feed("B", 3));
            Ui.Channel("A", Ui.Feed("A", 1));
            XDocument doc = XDocument.Load(b);
            // B-1's mark is a day old and B-2's thirty days old; only the recent mark should stay
            // in the file.
            doc.Root.Element("ReadItems").Add(
                new MarkedItem("B-1", DateTime.Now.AddDays(-1)).ToXML(),
                new MarkedItem("B-2", DateTime.Now.AddDays(-30)).ToXML());
            doc.Save(b);

            Ui.Launch();

            Assert.Equal(new[] { "A", "B" }, RSSMgr.Instance.Channels.Select(c => c.ChannelName));
            Assert.Equal(new[] { "B item 3" }, RSSMgr.Instance.Channels[1].Items.Select(i => i.Title));
            var kept = XDocument.Load(b).Root.Element("ReadItems").Elements("Item").Select(e => e.Attribute("guid").Value);
            Assert.Equal(new[] { "B-1" }, kept);
        }

        [Fact]
        public void ContentBackground_ChannelSetToNever_DrawsNoBoxBehindTheDescription()
        {
            Ui.Start(("A", 2, null));
            // (9, 43) lies on the description box's corner and (300, 200) on plain background, so
            // they differ only while the box is drawn.
            Func<int> boxCorner = () => Ui.Frame().GetPixel(9, 43).ToArgb();
            Func<int> background = () => Ui.Frame().GetPixel(300, 200).ToArgb();
            Assert.NotEqual(background(), boxCorner());

            RSSMgr.Instance.ActiveChannel.ChannelOptions.DisplayContentBG = eOverride.Never;
            // Moving to the second item re-renders with the changed option.
            Ui.Press("right");

            Assert.Equal(background(), boxCorner());
        }

        [Fact]
        public void Start_WithAFeedFileGoneOrWithoutChannel_SaysSoOnceEachAndShowsTheOtherChannel()
        {
            Ui.Start();
            // One channel points at a missing file, the next at a feed with no channel element;
            // both should fail to load.
            Ui.Channel("Gone", Path.Combine(Ui.Dir, "no-such-feed.rss"));
            string noChannel = Path.Combine(Ui.Dir, "feed-NoChannel.rss");
            File.WriteAllText(noChannel, "<rss version=\"2.0\" />");
            Ui.Channel("NoChannel", noChannel);
            Ui.Channel("A", Ui.Feed("A", 1));
            Ui.Captions.Clear();

            Ui.Launch();

            // Exactly two error boxes: one per broken channel, none repeated.
            Assert.Equal(2, Ui.Captions.Count(c => c == "Error attempting to download RSS channel"));
            Assert.Equal("A item 1", RSSMgr.Instance.ActiveChannel.ActiveItem.Title);
        }

        [Fact]
        public void Download_ClosesItsConnectionAfterReading()
        {
            string feed = File.ReadAllText(Ui.Feed("Kept", 1));
            // A raw socket server on a fixed loopback port lets the test see whether the client
            // closes its side.
            var listener = new TcpListener(IPAddress.Loopback, 18520);
            listener.Start();
            // Answers as a plain HTTP/1.0 server does: the length, the feed, then its side closed.
            Task<int> server = Task.Run(() =>
            {
                using (Socket socket = listener.AcceptSocket())
                {
                    socket.ReceiveTimeout = 10000;
                    socket.Receive(new byte[4096]);
                    byte[] body = System.Text.Encoding.UTF8.GetBytes(feed);
                    socket.Send(System.Text.Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: " + body.Length + "\r\n\r\n"));
                    socket.Send(body);
                    socket.Shutdown(SocketShutdown.Send);
                    // 0 once the client has closed its side; a timeout throws instead.
                    return socket.Receive(new byte[1]);
                }
            });
            StoredChannel stored = StoredChannel.FromXml(Path.Combine(Ui.Dir, "Data/NewChannelTemplate.xml"));
            stored.ChannelUrl = "http://localhost:18520/kept.rss";

            Assert.NotNull(RSSChannel.Download(stored));
            // If the client keeps the connection open, the server's Receive times out after 10
            // seconds and Result rethrows that as an AggregateException, failing the test; the
            // listener is stopped either way.
            try { Assert.Equal(0, server.Result); }
            finally { listener.Stop(); }
        }

        [Fact]
        public void Start_FeedMissingRequiredElement_IsLoggedAndStillShown()
        {
            Ui.Start();
            string feed = Ui.Feed("Untitled", 1);
            XDocument doc = XDocument.Load(feed);
            // Removing the channel title drops a required RSS element, which the reader logs but
            // tolerates.
            doc.Root.Element("channel").Element("title").Remove();
            doc.Save(feed);
            Ui.Channel("Untitled", feed);

            Ui.Launch();

            Assert.Contains("Required title-attribute missing.", File.ReadAllText(Path.Combine(Ui.Dir, "ErrorLog.txt")));
            Assert.Equal("Untitled item 1", RSSMgr.Instance.ActiveChannel.ActiveItem.Title);
        }

        [Fact]
        public void Start_DrawsTheDefaultLogo_TheFeedsImage_OrTheCustomLogo()
        {
            Ui.Start(("A", 1, null));
            Func<int> logo = () => Ui.Frame().GetPixel(20, 10).ToArgb();
            Assert.Equal(Color.FromArgb(0x80, 0x80, 0x80).ToArgb(), logo());

            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:18519/");
            listener.Start();
            // Serves one request with a solid red 60 by 36 PNG; GetContext runs once, so later
            // requests get no answer.
            Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                using (var b = new Bitmap(60, 36))
                {
                    using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.Red);
                    b.Save(context.Response.OutputStream, System.Drawing.Imaging.ImageFormat.Png);
                }
                context.Response.Close();
            });
            string feed = Ui.Feed("A", 1);
            XDocument doc = XDocument.Load(feed);
            doc.Root.Element("channel").Add(new XElement("image", new XElement("url", "http://localhost:18519/logo.png"), new XElement("title", "A"), new XElement("link", "http://localhost/")));
            doc.Save(feed);
            // The redownload handler is called by reflection with the form as sender; the press
            // then redraws with the downloaded image.
            Ui.Call(Ui.Main, "OnRedownloadChannels", Ui.Main, EventArgs.Empty);
            Ui.Press("right");
            listener.Stop();
            Assert.Equal(Color.Red.ToArgb(), logo());
            // With RenderChannelImage off, the default logo returns although the feed image is
            // loaded.
            RSSMgr.Instance.ActiveChannel.ChannelOptions.RenderChannelImage = false;
            Ui.Press("right");
            Assert.Equal(Color.FromArgb(0x80, 0x80, 0x80).ToArgb(), logo());

            Directory.CreateDirectory(Path.Combine(Ui.Dir, "ChannelLogos"));
            using (var b = new Bitmap(60, 36))
            {
                using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.Blue);
                b.Save(Path.Combine(Ui.Dir, "ChannelLogos", "blue.png"));
            }
            RSSMgr.Instance.ActiveChannel.ChannelOptions.CustomLogoFileName = "blue.png";
            Ui.Press("right");
            Assert.Equal(Color.Blue.ToArgb(), logo());
            // A second redownload, with the image server stopped, must keep the custom logo.
            Ui.Call(Ui.Main, "OnRedownloadChannels", Ui.Main, EventArgs.Empty);
            Ui.Press("right");
            Assert.Equal(Color.Blue.ToArgb(), logo());
        }
    }
}
