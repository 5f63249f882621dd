/*
 * Tests moving between items and channels, the automatic item cycle, the device's soft buttons and
 * scrolling of a long description. Showing gives the title of the active channel's active item,
 * which the assertions compare against. The last two tests attach a colour device to DMcLgLCD, so
 * timInput_Tick reads whatever bits a test puts in DMcLgLCD.Buttons, and detach it in finally so
 * later tests again run without a device.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace G19_RSS_Reader.Tests
{
    /// <summary>Items, channels and scrolling (jobs 2, 3, 5).</summary>
    public class NavigationTests
    {
        static string Showing() { return RSSMgr.Instance.ActiveChannel.ActiveItem.Title; }

        [Fact]
        public void Items_NextAndPrevious_WrapIntoNeighbourChannels()
        {
            Ui.Start(("A", 2, null), ("B", 2, null));

            Ui.Press("right");
            Assert.Equal("A item 2", Showing());
            Ui.Press("right");
            Assert.Equal("B item 1", Showing());
            Ui.Press("left");
            Assert.Equal("A item 2", Showing());
            // From A item 2, two presses of left pass A item 1 and wrap to the last item of the
            // last channel.
            Ui.Press("left", "left");
            Assert.Equal("B item 2", Showing());
        }

        [Fact]
        public void Items_CycleByThemselvesEveryItemCycleInterval()
        {
            frmMain main = Ui.Start(("A", 2, null));

            Assert.True(frmMain.timCycleItems.Enabled);
            Assert.Equal(SettingsMgr.Instance.ItemCycleInterval * 1000, frmMain.timCycleItems.Interval);
            // Calling the tick handler directly advances one item without waiting out the
            // interval.
            Ui.Call(main, "timCycleItems_Tick", main, EventArgs.Empty);

            Assert.Equal("A item 2", Showing());
        }

        [Fact]
        public void Channels_NextAndPrevious_WrapAround()
        {
            Ui.Start(("A", 2, null), ("B", 1, null), ("C", 1, null));

            Ui.Press("right", "down");
            Assert.Equal("B item 1", Showing());
            // Up from B reaches A, then wraps to the last channel, C; down from C wraps to A and
            // shows its first item even though A item 2 had been shown before.
            Ui.Press("up", "up");
            Assert.Equal("C item 1", Showing());
            Ui.Press("down");
            Assert.Equal("A item 1", Showing());
        }

        [Fact]
        public void KeyboardButtons_MoveItemsAndChannelsAndOpenTheMenu()
        {
            DMcLgLCD.Attach(DMcLgLCD.LGLCD_DEVICE_QVGA);
            try
            {
                frmMain main = Ui.Start(("A", 2, null), ("B", 1, null));
                // Sets the bits the device reports and runs one input tick, as if those buttons
                // were held at that moment.
                Action<uint> hold = bits => { DMcLgLCD.Buttons = bits; Ui.Call(main, "timInput_Tick", main, EventArgs.Empty); };

                hold(512);
                Assert.Equal("A item 2", Showing());
                hold(0);
                hold(256);
                Assert.Equal("A item 1", Showing());
                hold(8192);
                Assert.Equal("B item 1", Showing());
                hold(4096);
                Assert.Equal("A item 1", Showing());
                hold(16384);
                Assert.True(LCDMenuMgr.MenuIsActive);
                hold(0);
                hold(2048);
                Assert.False(LCDMenuMgr.MenuIsActive);
            }
            finally
            {
                DMcLgLCD.Attach(-1);
            }
        }

        [Fact]
        public void LongDescription_ScrollsDownWhileHeld_PausesThenScrollsBackUp()
        {
            DMcLgLCD.Attach(DMcLgLCD.LGLCD_DEVICE_QVGA);
            try
            {
                frmMain main = Ui.Start();
                string feed = Ui.Feed("Long", 1);
                // Eighty repeats of one sentence make the description long enough to need
                // scrolling.
                System.IO.File.WriteAllText(feed, System.IO.File.ReadAllText(feed).Replace("Long text 1", string.Concat(Enumerable.Repeat("A long line of text. ", 80))));
                Ui.Channel("Long", feed);
                main = Ui.Launch();
                // With the input timer stopped, only the test's own tick calls move the text.
                Ui.Run(() => ((System.Windows.Forms.Timer)Ui.Get(main, "timInput")).Stop());
                GDI_TextScroller scroller = RSSMgr.Instance.ActiveChannel.ActiveItem.TextScroller;
                Func<int> offset = () => (int)Ui.Get(scroller, "ScrollValue");

                SettingsMgr.Instance.ScrollDelayInMS = 5000;
                DMcLgLCD.Buttons = 2048;
                // Ticks with 2048 held until the private CanScrollDown turns false, capped at 400
                // ticks.
                for (int i = 0; i < 400 && (bool)scroller.GetType().GetProperty("CanScrollDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(scroller); i++)
                    Ui.Call(main, "timInput_Tick", main, EventArgs.Empty);
                int bottom = offset();
                Assert.True(bottom < -100);

                // With a 5000 ms delay, ticks one second later leave the text at the bottom; after
                // the delay drops to 300 ms and 300 ms pass, it scrolls back up, so the offset
                // rises toward 0.
                Thread.Sleep(1000);
                Ui.Call(main, "timInput_Tick", main, EventArgs.Empty);
                Ui.Call(main, "timInput_Tick", main, EventArgs.Empty);
                Assert.Equal(bottom, offset());
                SettingsMgr.Instance.ScrollDelayInMS = 300;
                Thread.Sleep(300);
                Ui.Call(main, "timInput_Tick", main, EventArgs.Empty);
                Ui.Call(main, "timInput_Tick", main, EventArgs.Empty);
                Assert.True(offset() > bottom);
            }
            finally
            {
                SettingsMgr.Instance.ScrollDelayInMS = 1250;
                DMcLgLCD.Attach(-1);
            }
        }
    }
}
