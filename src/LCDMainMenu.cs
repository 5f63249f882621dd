/*
 * Top-level LCD menu: a fixed list of ten commands under a title showing the active channel's
 * name. SelectCurrentChoice dispatches on the highlighted index, so the list order and the case
 * numbers must stay in step, and an index with no case throws. Most commands either open a submenu
 * with this menu as its parent, or act and then close the menu through LCDMenuMgr.
 */
using System;
using System.Collections.Generic;

namespace G19_RSS_Reader
{
    using System.Drawing;
    using System.Windows.Forms;

    public class LCDMainMenu : LCDBaseMenu
    {
        /// <summary>
        /// The Delay Items entry's label doubles as its toggle state.
        /// </summary>
        private const string DelayedItemsYes = "Delay Items: Yes";
        private const string DelayedItemsNo = "Delay Items: No";
        private const int ChoiceSpacingY = 15;
        private const int ChoiceOffsetTop = 68;

        private string Title;
        private Point TitleLoc;
        private static Font TitleFont = new Font("Arial", 12f, FontStyle.Bold);

        public LCDMainMenu() : base()
        {
            SetTitleByChannel();
            // Entry 6 starts from the saved delay mode setting, so the label and the setting
            // agree.
            Choices = new List<string>()
            {
                {"Return"},
                {"Group List"},
                {"Items List"},
                {"Channel List"},
                {"Reset Read-Items"},
                {"Reset Read-Items (all channels)"},
                {SettingsMgr.Instance.DelayModeIsActive ? DelayedItemsYes : DelayedItemsNo},
                {"Open Delayed Items"},
                {"Settings"},
                {"Exit"}
            };
        }

        /// <summary>
        /// Called on construction and each time LCDMenuMgr opens the menu, so the title follows the
        /// active channel.
        /// </summary>
        public void SetTitleByChannel()
        {
            if (GroupMgr.Instance.GroupedChannels.Count > 0)
            {
                Title = RSSMgr.Instance.ActiveChannel.EffectiveChannelName;
                // Names over 28 characters are cut to 28 and get "...", giving at most 31
                // characters.
                if (Title.Length > 28)
                    Title = Title.Substring(0, 28) + "...";
            }
            else
                Title = "<No Channels>";

            // Centred horizontally at y 20 using the title's measured width.
            TitleLoc = new Point(frmMain.ClientArea.Width / 2 - TextRenderer.MeasureText(Title, TitleFont).Width / 2, 20);
        }

        public override void SelectCurrentChoice()
        {
            switch (SelChoiceIdx)
            {
                case 0: //Return
                    LCDMenuMgr.MenuIsActive = false;
                    break;
                case 1: //Group List
                    // A new group menu is built each time, so its list reflects the current groups
                    // and the highlight starts on the first entry.
                    LCDMenuMgr.ActiveMenu = new LCDGroupMenu(this);
                    break;
                case 2: //Items List
                    // Without channels there are no items to list, and the menu stays.
                    if (GroupMgr.Instance.HasChannels)
                        LCDMenuMgr.ActiveMenu = new LCDItemMenu(this);
                    break;
                case 3: //Channel List
                    LCDMenuMgr.ActiveMenu = new LCDChannelMenu(this);
                    break;
                case 4: //Reset Read-Items
                    // Without channels there is no channel to reset.
                    if (GroupMgr.Instance.HasChannels)
                    {
                        RSSMgr.Instance.ActiveChannel.ChannelOptions.ItemsMarkedAsRead.Clear();
                        RSSMgr.Instance.ActiveChannel.ChannelOptions.SaveToHD();
                        // Downloads again so the channel's read items show at once; the LCD stays
                        // on this channel and item.
                        RSSMgr.Instance.RefreshChannels();
                    }
                    LCDMenuMgr.MenuIsActive = false;
                    break;
                case 5: //Reset Read-Items for all channels
                    StoredChannelMgr.Instance.ClearAllMarkedItems();
                    LCDMenuMgr.MenuIsActive = false;
                    break;
                case 6: //Delay Items
                    // The label is compared here, and both the text and the setting are switched
                    // together to keep them matched.
                    if (Choices[6] == DelayedItemsNo) //toggle
                    {
                        Choices[6] = DelayedItemsYes;
                        SettingsMgr.Instance.DelayModeIsActive = true;
                    }
                    else
                    {
                        Choices[6] = DelayedItemsNo;
                        SettingsMgr.Instance.DelayModeIsActive = false;
                    }
                    break;
                case 7: //Open Delayed Items
                    // Only absolute http and https links are opened, each handed to the system's
                    // default handler. The list is cleared afterwards, skipped links included.
                    foreach (string link in RSSMgr.Instance.DelayedItems)
                    {
                        Uri linkUri;
                        if (TryGetWebUri(link, out linkUri))
                            System.Diagnostics.Process.Start(linkUri.AbsoluteUri);
                    }
                    RSSMgr.Instance.DelayedItems.Clear();
                    LCDMenuMgr.MenuIsActive = false;
                    break;
                case 8: //Program Settings
                    frmSettings Settings = new frmSettings();
                    // The menu is closed before the modal settings dialog, which blocks this call
                    // until the dialog is dismissed.
                    LCDMenuMgr.MenuIsActive = false;
                    Settings.ShowDialog();
                    Settings.Dispose();
                    break;
                case 9: //Exit
                    Application.Exit();
                    break;
                default:
                    throw new Exception("Case-statement missing in LCDMenu.SelectCurrentChoice(). Value: " + SelChoiceIdx);
            }
        }

        /// <summary>
        /// Null input makes TryCreate fail, and surrounding whitespace is trimmed before parsing.
        /// Relative links and other schemes such as file return false.
        /// </summary>
        private static bool TryGetWebUri(string link, out Uri uri)
        {
            if (!Uri.TryCreate(link == null ? null : link.Trim(), UriKind.Absolute, out uri))
                return false;
            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
        }

        public override void Render(ref Graphics g)
        {
            base.Render(ref g);

            g.DrawString(Title, TitleFont, Brushes.White, TitleLoc);

            //Draw Selector
            SizeF SelMeasureF = g.MeasureString(Choices[SelChoiceIdx], LCDBaseMenu.ChoiceFont);
            Point SelMeasure = new Point((int)SelMeasureF.Width, (int)SelMeasureF.Height);

            // Rows are 15 pixels apart from y 68 with no scrolling, so the tenth entry sits at 68
            // + 15 * 9 = 203.
            g.FillRectangle(SelectorBrush, new Rectangle(frmMain.ClientArea.Width / 2 - SelMeasure.X / 2, ChoiceOffsetTop + (ChoiceSpacingY * SelChoiceIdx), SelMeasure.X, SelMeasure.Y));

            //Draw Text over Background
            int yOffset = ChoiceOffsetTop;
            foreach (string choice in Choices)
            {
                SizeF ChoiceSizeF = g.MeasureString(choice, LCDBaseMenu.ChoiceFont);
                g.DrawString(choice,
                            ChoiceFont,
                            Brushes.White,
                            new Point((int)(frmMain.ClientArea.Width / 2 - ChoiceSizeF.Width / 2), yOffset));

                yOffset += ChoiceSpacingY; //offset the vertical position of the next text
            }
        }
    }
}
