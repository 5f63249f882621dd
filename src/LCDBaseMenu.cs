/*
 * Base for the LCD menus. Subclasses fill Choices and act on the highlighted entry in
 * SelectCurrentChoice, and Return hands control to the parent menu or closes the menus through
 * LCDMenuMgr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace G19_RSS_Reader
{
    //RenderSize = 320x240
    public class LCDBaseMenu
    {
        protected static readonly Image BG = Image.FromFile(Application.StartupPath + "/Images/lcdMenuBG.png");

        /// <summary>
        /// Null marks a top-level menu, for which Return closes the menu.
        /// </summary>
        protected LCDBaseMenu Parent = null;

        protected static Font ChoiceFont = new Font("Arial", 10f, FontStyle.Regular);
        protected static readonly Brush SelectorBrush = new SolidBrush(Color.FromArgb(128, 255, 255, 255));

        protected List<string> Choices;

        protected int m_SelChoiceIdx = 0;
        public virtual int SelChoiceIdx
        {
            get {return m_SelChoiceIdx;}
            // Out-of-range values wrap, so with 10 choices, 10 becomes 0 and any negative value
            // becomes 9. Choices must be set before this runs.
            set
            {
                //easy loop from bottom to top and back
                if (value < 0) 
                    m_SelChoiceIdx = Choices.Count - 1;
                else if (value >= Choices.Count) 
                    m_SelChoiceIdx = 0;
                else
                    m_SelChoiceIdx = value;
            }
        }

        public virtual void SelectCurrentChoice() { }

        public void Return()
        {
            if (Parent != null) //there is a parent
            {
                LCDMenuMgr.ActiveMenu = Parent;
                return;
            }
            else //no parent
            {
                LCDMenuMgr.MenuIsActive = false;
                return;
            }
        }

        public virtual void Render(ref Graphics g)
        {
            g.DrawImage(BG, frmMain.ClientArea);
        }

        /// <summary>
        /// Releases only the static ChoiceFont, which every menu instance shares.
        /// </summary>
        public void Dispose()
        {
            ChoiceFont.Dispose();
        }
    }
}
