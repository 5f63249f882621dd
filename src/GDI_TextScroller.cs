/*
 * Draws one block of word-wrapped text into the LCD content area and scrolls it vertically. Render
 * measures the text, paints it onto a temporary bitmap and copies the visible slice, offset by
 * ScrollValue, to the target Graphics. It then draws up or down arrow images when more text lies
 * beyond that slice. AutoScroll moves ScrollValue one way until an end is reached, then reverses
 * after the configured delay. The scroll checks use the AABB stored by the most recent Render
 * call, so Render and AutoScroll share that state.
 */
namespace G19_RSS_Reader
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using System.Drawing;

    /// <summary>
    /// Helper class to control dynamic texting for System.Drawing GDI
    /// </summary>
    public class GDI_TextScroller
    {
        #region vars
        /// <summary>
        /// The arrow images are loaded once for the type from the Images folder under the startup
        /// path and shared by every instance.
        /// </summary>
        private static readonly Image ScrollDownImg = Image.FromFile(Application.StartupPath + "/Images/ScrollDown.png");
        private static readonly Image ScrollUpImg = Image.FromFile(Application.StartupPath + "/Images/ScrollUp.png");

        private static readonly Point ScrollDownImgLoc = new Point(304, 228);
        private static readonly Point ScrollUpImgLoc = new Point(304, frmMain.TITLE_AREA.Y);

        private static readonly int MaxHeight = 224 - frmMain.ContentOffset.Y;
        /// <summary>
        /// Wrap width in pixels for measuring and drawing; longer lines break at word boundaries.
        /// </summary>
        private const int MaxWidth = 302;

        private string Text = string.Empty;
        /// <summary>
        /// Bounds of the full wrapped text as measured by the last Render; Rectangle.Empty until
        /// the first Render.
        /// </summary>
        private Rectangle AABB = Rectangle.Empty;
        /// <summary>
        /// Vertical text offset: zero at the top and negative once scrolled down, so -30 means the
        /// top 30 pixel rows are out of view.
        /// </summary>
        private int ScrollValue = 0;

        /// <summary>
        /// True while the text bottom (height plus the negative offset) still lies below the
        /// visible height, which is the client height minus the content offset minus a 16 pixel
        /// margin.
        /// </summary>
        private bool CanScrollDown { get { return (AABB.Height + ScrollValue) > (frmMain.ClientArea.Height - frmMain.ContentOffset.Y - 16); } }
        private bool CanScrollUp { get { return ScrollValue < 0; } }

        /// <summary>
        /// -1 while moving down and 1 while moving up; reversed by multiplying by -1.
        /// </summary>
        private int ScrollDirection = -1;
        /// <summary>
        /// Set at construction, so the first reversal waits for the delay counted from when the
        /// scroller was created.
        /// </summary>
        private DateTime LastAutoScrollReverseTimeStamp = DateTime.Now;
        #endregion

        public GDI_TextScroller(string text)
        {
            Text = text;
        }

        public void ResetScroll()
        {
            ScrollValue = 0;
        }

        /// <summary>
        /// Moves one ScrollSpeed step per call with no lower clamp, so the last step can pass the
        /// text end by less than one step before CanScrollDown turns false.
        /// </summary>
        private bool ScrollDown()
        {
            if (CanScrollDown == true)
            {
                ScrollValue -= SettingsMgr.Instance.ScrollSpeed;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Steps back toward the top and clamps at zero: with speed 5, -7 becomes -2, and the next
        /// step gives 3, which is clamped to 0.
        /// </summary>
        private bool ScrollUp()
        {
            if (CanScrollUp == true)
            {
                ScrollValue += SettingsMgr.Instance.ScrollSpeed;
                if (ScrollValue > 0) ScrollValue = 0;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Called once per tick: scrolls until an end is reached, then waits at least the Scrolling
        /// Reverse Delay setting since the last reversal before turning back.
        /// </summary>
        public void AutoScroll()
        {
            // Elapsed time counts from the last reversal, not from reaching the end, so if travel
            // took longer than ScrollDelayInMS (say 3000 ms of travel against a 2000 ms delay) the
            // direction flips on the first tick at the end.
            if (ScrollDirection == -1) //moving down
            {
                if (ScrollDown() == false) //no more scroll to reach
                {
                    TimeSpan ElapsedTime = DateTime.Now - LastAutoScrollReverseTimeStamp;
                    if (ElapsedTime.TotalMilliseconds >= SettingsMgr.Instance.ScrollDelayInMS)
                    {
                        ScrollDirection *= -1;
                        LastAutoScrollReverseTimeStamp = DateTime.Now;
                    }
                }
            }
            else //moving up
            {
                if (ScrollUp() == false)
                {
                    TimeSpan ElapsedTime = DateTime.Now - LastAutoScrollReverseTimeStamp;
                    if (ElapsedTime.TotalMilliseconds >= SettingsMgr.Instance.ScrollDelayInMS)
                    {
                        ScrollDirection *= -1;
                        LastAutoScrollReverseTimeStamp = DateTime.Now;
                    }
                }
            }
        }

        public void Render(ref Graphics g, RSSChannel channel)
        {
            #region Text Display

            //Measure AABB to clip onto unit's screen
            SizeF AABBf = TextRenderer.MeasureText(g, Text, channel.ChannelOptions.EffectiveContentFont, new Size(MaxWidth, Int32.MaxValue), TextFormatFlags.WordBreak);
            // AABB keeps the full wrapped height of the text, and the scroll checks compare it
            // against the visible height.
            AABB = new Rectangle(0, 0, (int)AABBf.Width, (int)AABBf.Height);
            // A measurement with zero width and zero height becomes 1x1, because a Bitmap cannot
            // be created with zero size.
            if (AABB == Rectangle.Empty) AABB = new Rectangle(0, 0, 1, 1);

            //Draw transparent content-background onto a temporary bitmap
            Image tempImage = new Bitmap(AABB.Width, AABB.Height);
            Graphics g_temp = Graphics.FromImage(tempImage);
            // The background is filled when the channel says Always, or when it defers to the
            // global default and that setting is on.
            if (channel.ChannelOptions.DisplayContentBG == eOverride.Always ||
                (channel.ChannelOptions.DisplayContentBG == eOverride.GlobalDefault && SettingsMgr.Instance.DisplayContentBG == true))
            {
                using (SolidBrush contentBG = new SolidBrush(SettingsMgr.Instance.DefaultContentBGColor))
                    g_temp.FillRectangle(contentBG, AABB);
            }

            //Draw text onto the transparent content-BG bitmap
            if (channel.ChannelOptions.UseContentBackColor == false)
                TextRenderer.DrawText(g_temp, Text, channel.ChannelOptions.EffectiveContentFont, new Rectangle(0, 0, AABB.Width, AABB.Height), channel.ChannelOptions.EffectiveContentForeColor, TextFormatFlags.WordBreak);
            else
                TextRenderer.DrawText(g_temp, Text, channel.ChannelOptions.EffectiveContentFont, new Rectangle(0, 0, AABB.Width, AABB.Height), channel.ChannelOptions.EffectiveContentForeColor, channel.ChannelOptions.EffectiveContentBackColor, TextFormatFlags.WordBreak);

            // The visible height is the whole text if it fits, otherwise the client height less
            // the content offset and a 14 pixel margin. The copy below then takes rows starting at
            // -ScrollValue, so with ScrollValue -40 and renderHeight 150, text rows 40 to 189
            // appear at ContentOffset.
            int renderHeight = Math.Min(AABB.Height, frmMain.ClientArea.Height - frmMain.ContentOffset.Y - 14);

            //Render Content to main GFX Graphics
            g.DrawImage(tempImage,
                        new Rectangle(frmMain.ContentOffset.X, frmMain.ContentOffset.Y, AABB.Width, renderHeight),
                        new Rectangle(0, -ScrollValue, AABB.Width, renderHeight),
                        GraphicsUnit.Pixel);

            // The bitmap and its Graphics are rebuilt on every Render, so both are released here.
            tempImage.Dispose();
            g_temp.Dispose();

            // The arrow checks use the AABB just measured, so they match what was drawn.
            if (CanScrollDown == true)
                g.DrawImage(ScrollDownImg, ScrollDownImgLoc);

            if (CanScrollUp == true)
                g.DrawImage(ScrollUpImg, ScrollUpImgLoc);

            #endregion
        }       
    }
}
