/*
 * Shows a channel-picking menu on the LCD. The menu lists a "<< Back" entry, then each grouped
 * channel's name in GroupMgr order, so a choice index minus one is the grouped channel index. The
 * selected index wraps at both ends. With at least ScrollAt choices, the list shifts so the
 * selected row is drawn where the first row would be. Choosing a channel hands it to RSSMgr,
 * closes the menu and restarts the item timer, while Back only returns to the parent menu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace G19_RSS_Reader
{
    /// <summary>
    /// Menu for selecting a channel
    /// </summary>
    public class LCDChannelMenu : LCDBaseMenu
    {
        const int ChoiceSpacingY = 15;
        const int ChoiceOffsetTop = 68;
        const int ScrollAt = 9;
        int ScrollValueY;

        public override int SelChoiceIdx
        {
            get
            {
                return m_SelChoiceIdx;
            }
            set
            {
                // The index wraps: -1 becomes the last choice and Count becomes 0, the Back entry.
                if (value < 0)
                    m_SelChoiceIdx = Choices.Count - 1;
                else if (value >= Choices.Count)
                    m_SelChoiceIdx = 0;
                else
                    m_SelChoiceIdx = value;

                // Example: with 10 choices and index 3, ScrollValueY is -45, so the selected row
                // lands at 68 - 45 + 45 = 68. With fewer than 9 choices, ScrollValueY keeps its
                // earlier value.
                if(Choices.Count >= ScrollAt)
                    ScrollValueY = -(m_SelChoiceIdx * ChoiceSpacingY);
            }
        }

        /// <summary>
        /// Initializes a new LCDChannelMenu
        /// </summary>
        public LCDChannelMenu(LCDBaseMenu parent)
        {
            Parent = parent;
            Choices = new List<string>();

            Choices.Add("<< Back");
            foreach (RSSChannel channel in GroupMgr.Instance.GroupedChannels)
            {
                //Cap the string length so it doesn't go into borders
                Choices.Add(channel.EffectiveChannelName.CapLength(45));
            }
        }

        /// <summary>
        /// Activates the selected channel and returns to the parent menu.
        /// </summary>
        public override void SelectCurrentChoice()
        {
            //0 is back button
            if (SelChoiceIdx != 0)
            {
                // Subtracting one skips Back, so the index matches GroupedChannels as listed in
                // the constructor.
                RSSMgr.Instance.SetActiveChannelByIdx(SelChoiceIdx - 1);
                LCDMenuMgr.MenuIsActive = false;
                // Stopping and starting the timer puts a full interval before the next item
                // switch.
                frmMain.timCycleItems.Reset();
            }

            LCDMenuMgr.ActiveMenu = Parent;
        }

        /// <summary>
        /// Renders the menu to the LCD display
        /// </summary>
        public override void Render(ref Graphics g)
        {
            base.Render(ref g);

            //Draw Selected Channel Background
            SizeF selectedSize = g.MeasureString(Choices[SelChoiceIdx], ChoiceFont);
            Point selectedSizeInt = new Point((int)selectedSize.Width, (int)selectedSize.Height);
            // The highlight is centred horizontally and uses the same y as its row in the loop
            // below.
            g.FillRectangle(SelectorBrush, new Rectangle(frmMain.ClientArea.Width / 2 - selectedSizeInt.X / 2, ScrollValueY + ChoiceOffsetTop + (ChoiceSpacingY * SelChoiceIdx), selectedSizeInt.X, selectedSizeInt.Y));

            //Draw Choices
            int drawY = ChoiceOffsetTop + ScrollValueY;
            foreach (string choice in Choices)
            {
                SizeF strSize = g.MeasureString(choice, ChoiceFont);
                g.DrawString(choice, ChoiceFont, Brushes.White, new Point((int)(frmMain.ClientArea.Width / 2 - (strSize.Width / 2)), drawY));

                drawY += ChoiceSpacingY;
            }
        }
    }
}
