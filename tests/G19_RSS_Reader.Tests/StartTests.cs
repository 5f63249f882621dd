using System.Drawing;
using Xunit;

namespace G19_RSS_Reader.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_WithoutKeyboard_ShowsFirstItemInDebugWindow()
        {
            frmMain main = Ui.Start(("News", 2, null));

            Assert.EndsWith("(G19 keyboard not detected. Now running in debug mode)", main.Text);
            Assert.Contains("Hardware not found.", Ui.Captions);
            Assert.Equal("News item 1", RSSMgr.Instance.ActiveChannel.ActiveItem.Title);
            Assert.Equal("01 / 02", RSSMgr.Instance.ActiveChannel.ItemProgress);
            Assert.True(Ui.Ink(Ui.Frame(), new Rectangle(61, 0, 259, 36)) > 20);
        }
    }
}
