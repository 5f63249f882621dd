using System.Collections.Generic;
using System.Linq;

namespace G19_RSS_Reader
{
    using System.Drawing;

    public class LCDGroupMenu : LCDBaseMenu
    {
        private const int ChoiceSpacingY = 15;
        private const int ChoiceOffsetTop = 68;

        private static Font HeaderFont = new Font("Arial", 10f, FontStyle.Bold);
        private string Header = "Select Channel to DISPLAY on G19";

        public LCDGroupMenu(LCDBaseMenu _parent)
        { 
            Parent = _parent;
            RefreshChoices();
        }

        /// <summary>
        /// Index 0 is the return entry, so group i in the key order appears at choice index i + 1.
        /// </summary>
        private void RefreshChoices()
        {
            Choices = new List<string>();
            Choices.Add("Return To Prev. Menu");

            // The using block disposes the shared GroupMgr instance when it ends.
            using (GroupMgr gm = GroupMgr.Instance)
            {
                foreach (string group in gm.GroupedChannels.Keys)
                {
                    Choices.Add(group);
                }
            }
        }

        public override void SelectCurrentChoice()
        {
            if (SelChoiceIdx == 0) //ReturnToPrev
            {
                Return();
            }
            else //valid index
            {
                // Subtracts 1 to skip the return entry; relies on the key order being the same as
                // when the choices were built.
                GroupMgr.Instance.ActiveGroupIdx = GroupMgr.Instance.GroupedChannels.Keys.ToList()[SelChoiceIdx - 1];
                LCDMenuMgr.MenuIsActive = false;
            }
        }

        public override void Render(ref Graphics g)
        {
            base.Render(ref g);
            // Centred on x = 160, half the 320-pixel width, and placed one row plus 5 pixels above
            // the first choice. The width is measured with the regular choice font although the
            // header draws in bold.
            g.DrawString(Header,
                         HeaderFont,
                         Brushes.White,
                         new Point(160 - (int)g.MeasureString(Header, LCDBaseMenu.ChoiceFont).Width / 2, ChoiceOffsetTop-ChoiceSpacingY-5));

            //Draw Selector
            SizeF SelMeasureF = g.MeasureString(Choices[SelChoiceIdx], LCDBaseMenu.ChoiceFont);
            Point SelMeasure = new Point((int)SelMeasureF.Width, (int)SelMeasureF.Height);

            g.FillRectangle(SelectorBrush, new Rectangle(frmMain.ClientArea.Width / 2 - SelMeasure.X / 2, ChoiceOffsetTop + (ChoiceSpacingY * SelChoiceIdx), SelMeasure.X, SelMeasure.Y));

            //Draw Text over Background
            int yOffset = ChoiceOffsetTop;
            foreach (string choice in Choices)
            {
                SizeF ChoiceSizeF = g.MeasureString(choice, LCDBaseMenu.ChoiceFont);
                g.DrawString(choice,
                            ChoiceFont,
                            Brushes.White,
                            new Point(frmMain.ClientArea.Width / 2 - (int)ChoiceSizeF.Width / 2, yOffset));

                yOffset += ChoiceSpacingY; //offset the vertical position of the next text
            }
        }
    }
}
