/*
 * Menu that picks which group of channels the LCD shows. It lists a back entry, an [All] entry and
 * the name of each group that has at least one category. Choosing a name makes it the active
 * group, resets the item cycle timer and closes the menu; every choice returns control to the
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace G19_RSS_Reader
{
    public class LCDGroupMenu : LCDBaseMenu
    {
        private const int ChoiceSpacingY = 15;

        private const int ChoiceOffsetTop = 68;

        /// <summary>
        /// Lists with this many or more entries scroll; shorter ones are always drawn unscrolled.
        /// </summary>
        const int ScrollAt = 9;
        int ScrollValueY = 0;

        private static Font HeaderFont = new Font("Arial", 10f, FontStyle.Bold);
        private string Header = "Select Channel to DISPLAY on G19";

        public override int SelChoiceIdx
        {
            get
            {
                return m_SelChoiceIdx;
            }
            set
            {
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

                // Long lists scroll so the selected row stays at the top.
                if (Choices.Count >= ScrollAt)
                {
                    // Shifts all rows up by the selected row's offset: at index 3 ScrollValueY is
                    // -45, so the highlight's y is 68 - 45 + 45 = 68.
                    ScrollValueY = -m_SelChoiceIdx * ChoiceSpacingY;
                }
            }
        }


        public LCDGroupMenu(LCDBaseMenu parent)
        {
            this.Parent = parent;
            Choices = new List<string>();
            Choices.Add("<< Back");
            Choices.Add("[All]");
            foreach (Group g in GroupMgr.Instance.Groups)
            {
                if (g.Categories.Count > 0)
                    Choices.Add(g.Name);
            }

        }

        public override void SelectCurrentChoice()
        {
            //Choices[0] is back, and we ignore it.
            if (SelChoiceIdx != 0)
            {
                // The chosen entry's text, "[All]" included, becomes the active group.
                GroupMgr.Instance.ActiveGroup = Choices[SelChoiceIdx];
                frmMain.timCycleItems.Reset();
                LCDMenuMgr.MenuIsActive = false;
            }

            // This runs both for the back entry and for a real choice, so the next time the menu
            // opens it shows the parent.
            LCDMenuMgr.ActiveMenu = this.Parent;
        }

        public override void Render(ref Graphics g)
        {
            base.Render(ref g);
            // The header sits 20 pixels above the first row, at y 48, centred horizontally.
            g.DrawString(Header,
                         HeaderFont,
                         Brushes.White,
                         new Point(frmMain.ClientArea.Width / 2 - (int)g.MeasureString(Header, LCDBaseMenu.ChoiceFont).Width / 2, ChoiceOffsetTop-ChoiceSpacingY-5));

            SizeF selStrSize = g.MeasureString(Choices[SelChoiceIdx], ChoiceFont);


            Point selRectSize = new Point((int)selStrSize.Width, (int)selStrSize.Height);


            // The highlight box is sized to the selected string and placed at the same y that the
            // loop below gives that row.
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
