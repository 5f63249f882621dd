/*
 * Shows the active RSS channel's items as a scrollable LCD menu: a back entry, then one row per
 * item title, with a highlight bar behind the selected row. The selection wraps at both ends. Its
 * setter also moves the scroll offset that Render reads, so selection changes should go through
 * SelChoiceIdx. Picking an item makes it the channel's active item, closes the menu and restarts
 * the item-cycling timer; both choices hand control back to the parent menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace G19_RSS_Reader
{
    public class LCDItemMenu : LCDBaseMenu
    {
 
        private const int ChoiceSpacingY = 15;

        /// <summary>
        /// Y of the first row before scrolling; row i is drawn at ChoiceOffsetTop + ScrollValueY +
        /// i * ChoiceSpacingY.
        /// </summary>
        private const int ChoiceOffsetTop = 68;

        const int ScrollAt = 9;
        /// <summary>
        /// Only the setter changes this, and only for lists of ScrollAt or more choices, so shorter
        /// lists stay unscrolled at 0.
        /// </summary>
        int ScrollValueY = 0;

        public override int SelChoiceIdx
        {
            get
            {
                return m_SelChoiceIdx;
            }
            set
            {
                // Wraps: with 5 choices, -1 becomes 4 and 5 becomes 0.
                if (value < 0)
                {
                    m_SelChoiceIdx = Choices.Count - 1;
                }
                else if (value >= Choices.Count)
                {
                    m_SelChoiceIdx = 0;
                }
                else
                {
                    m_SelChoiceIdx = value;
                }

                if (Choices.Count >= ScrollAt)
                {
                    // Scrolls by the wrapped index, so the selected row sits at ChoiceOffsetTop
                    // once the list has nine or more choices.
                    ScrollValueY = -m_SelChoiceIdx * ChoiceSpacingY;
                }
            }
        }


        public LCDItemMenu(LCDBaseMenu parent)
        {
            this.Parent = parent;
            Choices = new List<string>();
            Choices.Add("<< Back");
            // Titles keep the channel's item order, so choice i stands for item i - 1, which
            // SelectCurrentChoice relies on.
            foreach (RSSItem item in RSSMgr.Instance.ActiveChannel.Items)
            {
                Choices.Add(item.Title.CapLength(45));
            }

        }

        public override void SelectCurrentChoice()
        {
            //Choices[0] is back, and we ignore it.
            
            if (SelChoiceIdx != 0)
            {
                RSSMgr.Instance.ActiveChannel.SetActiveItemIdx(SelChoiceIdx - 1);
                LCDMenuMgr.MenuIsActive = false;
                frmMain.timCycleItems.Reset();
            }
            // This also runs for the back entry, so every selection leaves this menu.
            LCDMenuMgr.ActiveMenu = this.Parent;
        }

        public override void Render(ref Graphics g)
        {
            base.Render(ref g);


            SizeF selStrSize = g.MeasureString(Choices[SelChoiceIdx], ChoiceFont);


            Point selRectSize = new Point((int)selStrSize.Width, (int)selStrSize.Height);


            // The highlight is drawn before the text so the titles sit on top of it. It is as wide
            // as the selected title's measured text and is centred the same way.
            g.FillRectangle(SelectorBrush, new Rectangle(frmMain.ClientArea.Width / 2 - selRectSize.X / 2, ScrollValueY + ChoiceOffsetTop + (ChoiceSpacingY * SelChoiceIdx), selRectSize.X, selRectSize.Y));

            int n = ChoiceOffsetTop + ScrollValueY;
            SizeF strSize;
            foreach (String str in Choices)
            {
                strSize = g.MeasureString(str, ChoiceFont);
                g.DrawString(str, ChoiceFont, Brushes.White, new PointF((int)(frmMain.ClientArea.Width / 2 - strSize.Width / 2), n));

                n += ChoiceSpacingY;
            }
        }
    }
}
