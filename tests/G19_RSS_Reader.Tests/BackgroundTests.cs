/*
 * Checks how the background under the LCD frame is picked for each eBGCycleType, for a channel's
 * own BackgroundImage, and on ticks of timCycleBG. The constructor writes two solid-colour 320x240
 * PNGs into the Backgrounds folder and reloads BGMgr, so tests can choose them by name and
 * recognise them by one pixel of the sent frame. Dispose sets the two settings back because
 * SettingsMgr.Instance outlives each test. Active and Forget read and clear BGMgr's private
 * m_ActiveImage: a test clears it, acts, then a non-null value means a new background was picked
 * and null means none was.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace G19_RSS_Reader.Tests
{
    /// <summary>The five Background Behaviours, a channel's own background and the background timer (job 6).</summary>
    public class BackgroundTests : IDisposable
    {
        public BackgroundTests()
        {
            foreach (var bg in new[] { ("zz-red.png", Color.Red), ("zz-green.png", Color.Lime) })
            {
                using (var b = new Bitmap(320, 240))
                {
                    using (Graphics g = Graphics.FromImage(b)) g.Clear(bg.Item2);
                    // A uniform colour lets a test identify the background from a single sampled
                    // pixel of the frame.
                    b.Save(Path.Combine(Ui.Dir, "Backgrounds", bg.Item1), ImageFormat.Png);
                }
            }
            // The reload comes after the files are written so both new names are among BGMgr's
            // backgrounds.
            Ui.Run(() => BGMgr.Instance.LoadBackgrounds());
        }

        public void Dispose()
        {
            SettingsMgr.Instance.BGCycleType = eBGCycleType.OnChannelSwitch;
            SettingsMgr.Instance.StaticBG = "space01.png";
        }

        static object Active() { return Ui.Get(BGMgr.Instance, "m_ActiveImage"); }

        static void Forget() { Ui.Set(BGMgr.Instance, "m_ActiveImage", null); }

        [Fact]
        public void Static_ShowsTheChosenBackground()
        {
            SettingsMgr.Instance.BGCycleType = eBGCycleType.Static;
            SettingsMgr.Instance.StaticBG = "zz-red.png";

            Ui.Start(("A", 1, null));

            Assert.Equal(Color.Red.ToArgb(), Ui.Frame().GetPixel(300, 200).ToArgb());
            Ui.Press("right");
            Assert.Equal(Color.Red.ToArgb(), Ui.Frame().GetPixel(300, 200).ToArgb());

            // A name with no file behind it must still leave some background active after a fresh
            // Launch.
            SettingsMgr.Instance.StaticBG = "gone.png";
            Ui.Launch();
            Assert.NotNull(Active());
        }

        [Theory]
        [InlineData(eBGCycleType.RandomStatic)]
        [InlineData(eBGCycleType.Cycle)]
        public void RandomStaticAndCycle_PickABackgroundAtStart(eBGCycleType type)
        {
            SettingsMgr.Instance.BGCycleType = type;
            Ui.Start(("A", 1, null));
            Forget();

            // Clearing first shows that Init itself picks a background for these two types.
            Ui.Run(() => BGMgr.Instance.Init());

            Assert.NotNull(Active());
        }

        [Fact]
        public void OnItemSwitch_PicksOnEveryItem_OnChannelSwitch_OnlyOnAChannelChange()
        {
            SettingsMgr.Instance.BGCycleType = eBGCycleType.OnItemSwitch;
            Ui.Start(("A", 2, null), ("B", 1, null));
            Forget();
            Ui.Press("right");
            Assert.NotNull(Active());

            SettingsMgr.Instance.BGCycleType = eBGCycleType.OnChannelSwitch;
            Forget();
            // Left stays inside channel A, moving from item 2 back to item 1, so nothing is
            // picked; down then changes to channel B and does pick.
            Ui.Press("left");
            Assert.Null(Active());
            Ui.Press("down");
            Assert.NotNull(Active());
        }

        [Fact]
        public void CycleTimer_WithoutChannels_DoesNothing()
        {
            SettingsMgr.Instance.BGCycleType = eBGCycleType.Cycle;
            frmMain main = Ui.Start();

            Ui.Call(main, "timCycleBG_Tick", main, EventArgs.Empty);
        }

        [Fact]
        public void CycleTimer_PicksAnotherBackground_ButAChannelsOwnBackgroundStays()
        {
            SettingsMgr.Instance.BGCycleType = eBGCycleType.Cycle;
            frmMain main = Ui.Start(("A", 1, null), ("B", 1, null));
            var timer = (Timer)Ui.Get(main, "timCycleBG");
            Assert.True(timer.Enabled);
            Assert.Equal(SettingsMgr.Instance.BGCycleInterval * 1000, timer.Interval);

            Forget();
            Ui.Call(main, "timCycleBG_Tick", main, EventArgs.Empty);
            Assert.NotNull(Active());

            RSSMgr.Instance.ActiveChannel.ChannelOptions.BackgroundImage = "zz-green.png";
            Forget();
            Ui.Call(main, "timCycleBG_Tick", main, EventArgs.Empty);
            // A channel with its own BackgroundImage keeps it: the tick picks nothing, and after
            // leaving and returning to the channel the frame is green.
            Assert.Null(Active());
            Ui.Press("down", "up");
            Assert.Equal(Color.Lime.ToArgb(), Ui.Frame().GetPixel(300, 200).ToArgb());
        }
    }
}
