/*
 * Holds the single main menu, the menu currently receiving input, and whether the LCD menu is
 * shown; switching the menu on also refreshes the main menu's title.
 */
namespace G19_RSS_Reader
{
    public class LCDMenuMgr
    {
        #region vars
        private static LCDMainMenu MainMenu = new LCDMainMenu();

        public static LCDBaseMenu ActiveMenu = MainMenu;

        private static bool m_MenuIsActive = false;
        public static bool MenuIsActive
        {
            get { return m_MenuIsActive; }
            set
            {
                m_MenuIsActive = value;
                if (value == true)
                    MainMenu.SetTitleByChannel();
            }
        }                
        #endregion
    }
}
