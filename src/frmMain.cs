/*
 * Drives a small keyboard LCD through the DMcLgLCD library. On load it tries to open a colour
 * device, then a monochrome one, and falls back to a debug mode that shows each frame as the
 * form's background image. Render composes the current channel item, or the active menu, into the
 * LCD bitmap while holding LockRenderAndDownload. It then hands the frame to the device, or to the
 * form in debug mode. Timers drive the rest: a first-render retry timer starts item cycling, and
 * separate timers poll soft buttons, rotate backgrounds and re-download feeds. Closing saves
 * settings and queued items before releasing fonts, managers and the device connection.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;

namespace G19_RSS_Reader
{
    public class frmMain : Form
    {
        /// <summary>
        /// Width of the logo box in the top-left corner. The title text uses the rest of the top
        /// row.
        /// </summary>
        private const int CHANNEL_IMG_WIDTH = 60;
        /// <summary>
        /// Loaded once when the type is initialized, so a missing file fails type initialization
        /// before any form code runs.
        /// </summary>
        private static readonly Image ContentBGImage = Image.FromFile(Application.StartupPath + "/Images/textBG.png");
        private static readonly Image NoChannelImg = Image.FromFile(Application.StartupPath + "/Images/noChannels.png");
        public static readonly Rectangle ClientArea = new Rectangle(0, 0, 320, 240);
        /// <summary>
        /// X is the width left for title text (320 - 60 = 260) and Y is the title strip height
        /// (36).
        /// </summary>
        public static readonly Point TITLE_AREA = new Point(ClientArea.Width - CHANNEL_IMG_WIDTH, 36);
        /// <summary>
        /// Works out to (8, 42): six pixels below the title strip.
        /// </summary>
        public static readonly Point ContentOffset = new Point(8, TITLE_AREA.Y + 6);
        private static readonly Font ItemProgressFont = new Font("Arial", 8f, FontStyle.Bold);
        /// <summary>
        /// The progress label's strip covers the bottom 14 pixels of the frame, from y = 226 to
        /// 240.
        /// </summary>
        public const int ItemProgressOffsetY = 14;
        /// <summary>
        /// Stays null until CreateTray runs, and the icon setters below dereference it.
        /// </summary>
        private static NotifyIcon TrayIcon = null;

        #region Fields
        //object used to lock render() and RSSDownloadWorker_DoWork() taking turns.
        public static object LockRenderAndDownload = new object();
        /// <summary>
        /// Static, so the constructor subscribes this instance's handler and FormClosing
        /// unsubscribes it. Manual navigation calls Reset on it.
        /// </summary>
        public static System.Windows.Forms.Timer timCycleItems = new System.Windows.Forms.Timer();
        /// <summary>
        /// Set at the start of Load.
        /// </summary>
        public static frmMain Instance;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timInput;
        private System.Windows.Forms.Timer timRSSDownload;
        private System.Windows.Forms.Timer timFirstRender;
        private System.Windows.Forms.Timer timCycleBG;
        private System.Windows.Forms.Button btnSimUp;
        private System.Windows.Forms.Button btnSimRight;
        private System.Windows.Forms.Button btnSimLeft;
        private System.Windows.Forms.Button btnSimDown;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnSimMenu;
        private System.Windows.Forms.Button btnSimCancel;
        private System.Windows.Forms.Button btnSimOk;
        Bitmap LCD;
        /// <summary>
        /// Last soft-button state seen by timInput_Tick, which acts only when a new reading differs
        /// from it. btnCallback also overwrites it.
        /// </summary>
        uint buttons = 0;
        int config = 0;
        /// <summary>
        /// -1 means no connection. Load replaces it with the result of LcdConnectEx.
        /// </summary>
        public int connection = -1;
        public int device = -1;
        /// <summary>
        /// Stays -1 when neither device type could be opened. Otherwise it holds the constant of
        /// the type that opened.
        /// </summary>
        public int deviceType = -1;
        /// <summary>
        /// Set when LcdInit fails. Frames then go to the form's BackgroundImage instead of the
        /// device.
        /// </summary>
        bool IsDebugMode = false;
        #endregion

        #region Noob Tray Menu
        ContextMenu TrayMenu;
        /// <summary>
        /// Ends with a slash, because OnLCDShot appends the file name directly.
        /// </summary>
        private string LCDShotFolder;
        #endregion

        #region Form Dispose Method
        /// <summary>
        /// The components container owns the four designer timers, so disposing it stops and frees
        /// them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Only timFirstRender gets its interval here (50 ms). Load sets the other timers'
        /// intervals from settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.timInput = new System.Windows.Forms.Timer(this.components);
            this.timRSSDownload = new System.Windows.Forms.Timer(this.components);
            this.timFirstRender = new System.Windows.Forms.Timer(this.components);
            this.timCycleBG = new System.Windows.Forms.Timer(this.components);
            this.btnSimUp = new System.Windows.Forms.Button();
            this.btnSimRight = new System.Windows.Forms.Button();
            this.btnSimLeft = new System.Windows.Forms.Button();
            this.btnSimDown = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnSimMenu = new System.Windows.Forms.Button();
            this.btnSimCancel = new System.Windows.Forms.Button();
            this.btnSimOk = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // timInput
            // 
            this.timInput.Tick += new System.EventHandler(this.timInput_Tick);
            // 
            // timRSSDownload
            // 
            this.timRSSDownload.Tick += new System.EventHandler(this.timRSSDownload_Tick);
            // 
            // timFirstRender
            // 
            this.timFirstRender.Interval = 50;
            this.timFirstRender.Tick += new System.EventHandler(this.timFirstRender_Tick);
            // 
            // timCycleBG
            // 
            this.timCycleBG.Tick += new System.EventHandler(this.timCycleBG_Tick);
            // 
            // btnSimUp
            // 
            this.btnSimUp.Location = new System.Drawing.Point(60, 20);
            this.btnSimUp.Name = "btnSimUp";
            this.btnSimUp.Size = new System.Drawing.Size(25, 25);
            this.btnSimUp.TabIndex = 9;
            this.btnSimUp.Text = "^";
            this.btnSimUp.UseVisualStyleBackColor = true;
            this.btnSimUp.Click += new System.EventHandler(this.btnSimUp_Click);
            // 
            // btnSimRight
            // 
            this.btnSimRight.Location = new System.Drawing.Point(85, 45);
            this.btnSimRight.Name = "btnSimRight";
            this.btnSimRight.Size = new System.Drawing.Size(25, 25);
            this.btnSimRight.TabIndex = 10;
            this.btnSimRight.Text = ">";
            this.btnSimRight.UseVisualStyleBackColor = true;
            this.btnSimRight.Click += new System.EventHandler(this.btnSimRight_Click);
            // 
            // btnSimLeft
            // 
            this.btnSimLeft.Location = new System.Drawing.Point(35, 45);
            this.btnSimLeft.Name = "btnSimLeft";
            this.btnSimLeft.Size = new System.Drawing.Size(25, 25);
            this.btnSimLeft.TabIndex = 11;
            this.btnSimLeft.Text = "<";
            this.btnSimLeft.UseVisualStyleBackColor = true;
            this.btnSimLeft.Click += new System.EventHandler(this.btnSimLeft_Click);
            // 
            // btnSimDown
            // 
            this.btnSimDown.Location = new System.Drawing.Point(60, 70);
            this.btnSimDown.Name = "btnSimDown";
            this.btnSimDown.Size = new System.Drawing.Size(25, 25);
            this.btnSimDown.TabIndex = 12;
            this.btnSimDown.Text = "V";
            this.btnSimDown.UseVisualStyleBackColor = true;
            this.btnSimDown.Click += new System.EventHandler(this.btnSimDown_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnSimMenu);
            this.groupBox1.Controls.Add(this.btnSimCancel);
            this.groupBox1.Controls.Add(this.btnSimOk);
            this.groupBox1.Controls.Add(this.btnSimRight);
            this.groupBox1.Controls.Add(this.btnSimDown);
            this.groupBox1.Controls.Add(this.btnSimUp);
            this.groupBox1.Controls.Add(this.btnSimLeft);
            this.groupBox1.Location = new System.Drawing.Point(392, 19);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(143, 135);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Input Simulation";
            // 
            // btnSimMenu
            // 
            this.btnSimMenu.Location = new System.Drawing.Point(10, 99);
            this.btnSimMenu.Name = "btnSimMenu";
            this.btnSimMenu.Size = new System.Drawing.Size(50, 25);
            this.btnSimMenu.TabIndex = 15;
            this.btnSimMenu.Text = "MENU";
            this.btnSimMenu.UseVisualStyleBackColor = true;
            this.btnSimMenu.Click += new System.EventHandler(this.btnSimMenu_Click);
            // 
            // btnSimCancel
            // 
            this.btnSimCancel.Location = new System.Drawing.Point(85, 99);
            this.btnSimCancel.Name = "btnSimCancel";
            this.btnSimCancel.Size = new System.Drawing.Size(50, 25);
            this.btnSimCancel.TabIndex = 14;
            this.btnSimCancel.Text = "<==";
            this.btnSimCancel.UseVisualStyleBackColor = true;
            this.btnSimCancel.Click += new System.EventHandler(this.btnSimCancel_Click);
            // 
            // btnSimOk
            // 
            this.btnSimOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSimOk.Location = new System.Drawing.Point(60, 45);
            this.btnSimOk.Name = "btnSimOk";
            this.btnSimOk.Size = new System.Drawing.Size(25, 25);
            this.btnSimOk.TabIndex = 13;
            this.btnSimOk.Text = "OK";
            this.btnSimOk.UseVisualStyleBackColor = true;
            this.btnSimOk.Click += new System.EventHandler(this.btnSimOk_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(634, 365);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMain";
            this.Text = "G19 RSS Reader";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Constructor, Load, Init
        public frmMain()
        {
            // Must run before the tick subscription and the sleep, so that the designer timers and
            // buttons exist.
            InitializeComponent();

            // timCycleItems is static and shared, so this handler must be removed on closing or it
            // would keep firing on a closed form.
            timCycleItems.Tick += timCycleItems_Tick;
            // Sleeps for the full delay, not the remainder. With a 30 s delay and 10 s of uptime
            // it still blocks the UI thread for 30 s, before the form loads.
            if (Util.SystemUpTime.TotalSeconds < SettingsMgr.Instance.StartupDelayInSec)
            {
                Thread.Sleep(SettingsMgr.Instance.StartupDelayInSec * 1000);
            }
        }

        /// <summary>
        /// Builds the tray context menu and icon. The icon stays hidden until Load has finished
        /// starting timers.
        /// </summary>
        private void CreateTray()
        {
            TrayMenu = new ContextMenu();
            TrayMenu.MenuItems.Add("Take LCD &Shot", OnLCDShot);
            TrayMenu.MenuItems.Add("&Preferences", OnPreferences);
            TrayMenu.MenuItems.Add("Show E&rror Log", OnShowErrorLog);
            TrayMenu.MenuItems.Add("Redownload &Channels", OnRedownloadChannels);
            // A "-" caption makes this entry a separator line.
            TrayMenu.MenuItems.Add("-");
            TrayMenu.MenuItems.Add("&Exit", OnExit);

            TrayIcon = new NotifyIcon();

            TrayIcon.Text = "G19 Reader";

            SetRegularIcon();

            TrayIcon.ContextMenu = TrayMenu;

            // Made visible at the end of frmMain_Load.
            TrayIcon.Visible = false;
        }

        /// <summary>
        /// Creates the screenshot folder under the startup path if it is missing, so that OnLCDShot
        /// can save into it.
        /// </summary>
        private void InitializeLCDShot()
        {
            LCDShotFolder = string.Format("{0}/LCD Shots/", Application.StartupPath);
            if (!Directory.Exists(LCDShotFolder))
            {
                Directory.CreateDirectory(LCDShotFolder);
            }
        }

        /// <summary>
        /// Public so other code can flag an error through the tray. OnShowErrorLog restores the
        /// regular icon.
        /// </summary>
        public static void SetErrorIcon()
        {
            // Loads a fresh Icon from disk on every call, asking for the 32x32 image in the file.
            TrayIcon.Icon = new Icon(Application.StartupPath + "/IconError.ico", 32, 32);
        }

        private static void SetRegularIcon()
        {
            TrayIcon.Icon = new Icon(Application.StartupPath + "/Icon.ico", 32, 32);
        }

        /// <summary>
        /// Sets up the device or debug mode first, then the managers, timers and tray, and finally
        /// shows the debug warning and optionally picks a random channel.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            Instance = this;

            // A result of 0 takes the device path. Any other result switches to debug mode.
            if (DMcLgLCD.LcdInit() == 0)
            {
                #region Establish connection, setup timers and initial graphics

                SettingsMgr.Instance.Load();

                // The first-run flag is cleared and saved at once, so it is true only on the very
                // first load.
                if (SettingsMgr.Instance.IsFirstRun)
                {
                    SettingsMgr.Instance.IsFirstRun = false;
                    SettingsMgr.Instance.Save();
                }

                InitializeLCDShot();

                // In device mode the form stays hidden and off the taskbar. The tray icon is the
                // only visible UI.
                Visible = false;
                ShowInTaskbar = false;
                this.Hide();

                CreateTray();

                connection = DMcLgLCD.LcdConnectEx("G19 RSS Reader", 0, 0);
                if (-1 != connection)
                {
                    // Tries the colour QVGA device first and falls back to the monochrome one.
                    // deviceType records whichever opened.
                    device = DMcLgLCD.LcdOpenByType(connection, DMcLgLCD.LGLCD_DEVICE_QVGA);
                    if (-1 == device)
                    {
                        device = DMcLgLCD.LcdOpenByType(connection, DMcLgLCD.LGLCD_DEVICE_BW);
                        if (-1 != device)
                        {
                            deviceType = DMcLgLCD.LGLCD_DEVICE_BW;
                        }
                    }
                    else
                    {
                        deviceType = DMcLgLCD.LGLCD_DEVICE_QVGA;
                    }

                    // A monochrome device gets a 160x43 bitmap. Any other value, including -1 when
                    // nothing opened, takes the 320x240 branch.
                    if (DMcLgLCD.LGLCD_DEVICE_BW == deviceType)
                    {
                        LCD = new Bitmap(160, 43);
                        RenderLoadScreen();
                        DMcLgLCD.LcdSetAsLCDForegroundApp(device, 1);
                    }
                    else
                    {
                        LCD = new Bitmap(ClientArea.Width, ClientArea.Height);
                        RenderLoadScreen();
                        DMcLgLCD.LcdSetAsLCDForegroundApp(device, 1);
                    }

                    // Config callback and input polling start only when deviceType holds a
                    // positive value.
                    if (0 < deviceType)
                    {
                        DMcLgLCD.LcdSetConfigCallback(cfgCallback);

                        // Buttons are polled on this interval by timInput_Tick.
                        timInput.Interval = SettingsMgr.Instance.LCDInputInterval;
                        timInput.Enabled = true;
                    }
                }
                //..else we stick with placeholder and debug value presets
                #endregion
            }
            else //Start in debug mode
            {
                IsDebugMode = true;
                // Debug mode always uses the full 320x240 frame, because it is shown on the form
                // instead of a device.
                LCD = new Bitmap(ClientArea.Width, ClientArea.Height);
                InitializeLCDShot();

                CreateTray();

                RenderLoadScreen();

                // None draws the frame at its natural size from the top-left corner, so it is not
                // stretched or tiled.
                BackgroundImageLayout = ImageLayout.None;

                Text += " (G19 keyboard not detected. Now running in debug mode)";
            }

            BGMgr.Instance.Init();
            // Set before the download: selecting the first channel there sets its own interval.
            timCycleItems.Interval = SettingsMgr.Instance.ItemCycleInterval * 1000;
            // Channels are downloaded before stored items are pruned and before any timer that
            // renders is enabled.
            RSSMgr.Instance.DownloadChannels();
            StoredChannelMgr.Instance.RemoveOldMarkedItems();

            timCycleBG.Enabled = true;
            timRSSDownload.Enabled = true;
            // Settings hold seconds and Timer.Interval takes milliseconds. For example, 60 becomes
            // 60000.
            timCycleBG.Interval = SettingsMgr.Instance.BGCycleInterval * 1000;
            timRSSDownload.Interval = SettingsMgr.Instance.RSSDownloadInterval * 1000;
            // Rendering starts through this timer rather than directly, so it can wait until the
            // LCD bitmap exists.
            timFirstRender.Enabled = true;

            TrayIcon.Visible = true;

            if (IsDebugMode)
            {
                // MessageBox is modal, but it pumps messages, so the timers enabled above keep
                // ticking while it is open.
                MessageBox.Show("Error: The G-keyboard was not detected. The application will now enter debug-mode.\nTo fix this, make sure that you have the \"Logitech Gaming Software\" 8.30.86 or later installed and running and the G19 Keyboard plugged in.", "Hardware not found.", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (SettingsMgr.Instance.OnStartupRandomizeChannel)
            {
                RSSMgr.Instance.RandomizeActiveChannel();
            }
        }
        #endregion

        #region Render Methods
        /// <summary>
        /// Scales the logo to fit inside the 60x36 logo box while keeping its aspect ratio: the
        /// larger of the two ratios wins. A 120x36 image gives ratios 2 and 1 and is drawn at
        /// 60x18. A 30x18 image gives 0.5 and 0.5 and is enlarged to 60x36.
        /// </summary>
        private void RenderLogo(ref Graphics g, System.Drawing.Image image)
        {
            float imgScaleX = (float)image.Width / CHANNEL_IMG_WIDTH;
            float imgScaleY = (float)image.Height / frmMain.TITLE_AREA.Y;
            float imgScale = Math.Max(imgScaleX, imgScaleY);

            g.DrawImage(image, new Rectangle(0, 0, (int)(image.Width / imgScale), (int)(image.Height / imgScale)));
        }

        /// <summary>
        /// Loads the splash image from disk, stretches it over the full frame and sends it out.
        /// SendToLCD disposes the Graphics.
        /// </summary>
        public void RenderLoadScreen()
        {
            Graphics g = Graphics.FromImage(LCD);
            using (Image loadingScreen = Image.FromFile(string.Format("{0}/Images/loadingScreen.png", Application.StartupPath)))
                g.DrawImage(loadingScreen, ClientArea);
            this.SendToLCD(ref g);
        }

        /// <summary>
        /// Every frame is drawn over the previous bitmap. Each section has its own try/catch, so a
        /// failure in one part is logged and the remaining parts are still drawn.
        /// </summary>
        private void Render()
        {
            bool lockTaken = false;
            try
            {
                // The ref overload sets lockTaken only when the monitor is really acquired, so the
                // finally block releases only a lock that was taken.
                Monitor.Enter(LockRenderAndDownload, ref lockTaken);
                // This Graphics is disposed by SendToLCD, or in debug mode once the frame is shown.
                Graphics g = Graphics.FromImage(LCD);
                g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

                // While the menu is active it replaces the whole channel view.
                if (!LCDMenuMgr.MenuIsActive)
                {
                    #region Background
                    // An index of -1 means no channel is selected, and the no-channels picture is
                    // drawn instead.
                    if (RSSMgr.Instance.ActiveChannelIdx != -1)
                    {
                        #region Render Background Image
                        try
                        {
                            // An empty BackgroundImage means the channel follows the shared
                            // background cycle from BGMgr. Any other value is a file name under
                            // Backgrounds, loaded from disk on every render and released after it.
                            if (RSSMgr.Instance.ActiveChannel.ChannelOptions.BackgroundImage == string.Empty)
                            {
                                g.DrawImage(BGMgr.Instance.ActiveImage, frmMain.ClientArea);
                            }
                            else
                            {
                                using (Image channelBG = Image.FromFile(string.Format("{0}/Backgrounds/{1}", Application.StartupPath, RSSMgr.Instance.ActiveChannel.ChannelOptions.BackgroundImage)))
                                    g.DrawImage(channelBG, frmMain.ClientArea);
                            }
                        }
                        catch (Exception ex)
                        {
                            Util.LogError("An error occured in frmMain.Render() #region Render Background Image.", ex);
                        }
                        #endregion

                        // The title, logo, description and progress are drawn only when the
                        // channel list is non-empty.
                        if (RSSMgr.Instance.Channels != null && RSSMgr.Instance.Channels.Count > 0)
                        {
                            #region Render Channel Item Title
                            try
                            {
                                // The channel's override decides: Always draws the strip, and
                                // GlobalDefault defers to the global setting. The strip is black
                                // at alpha 128 (half transparent) over the full 320x36 title area.
                                if (RSSMgr.Instance.ActiveChannel.ChannelOptions.DisplayTitleBG == eOverride.Always ||
                                    (RSSMgr.Instance.ActiveChannel.ChannelOptions.DisplayTitleBG == eOverride.GlobalDefault && SettingsMgr.Instance.DisplayTitleBG))
                                {
                                    using (SolidBrush titleBG = new SolidBrush(Color.FromArgb(128, 0, 0, 0)))
                                        g.FillRectangle(titleBG, new Rectangle(0, 0, frmMain.ClientArea.Width, frmMain.TITLE_AREA.Y));
                                }

                                #region Calculate Title Backcolor
                                // Stays Transparent unless the channel asks for a title back
                                // colour, so the background shows through the text.
                                Color titleBackColor = Color.Transparent;
                                if (RSSMgr.Instance.ActiveChannel.ChannelOptions.UseTitleBackColor)
                                {
                                    titleBackColor = RSSMgr.Instance.ActiveChannel.ChannelOptions.EffectiveTitleBackColor;
                                }
                                #endregion

                                // The title box starts just right of the logo: x = 320 - 260 + 1 =
                                // 61, width 259, height 36. WordBreak wraps the title onto several
                                // lines.
                                TextRenderer.DrawText(g, RSSMgr.Instance.ActiveChannel.ActiveItem.Title, RSSMgr.Instance.ActiveChannel.ChannelOptions.EffectiveTitleFont, new Rectangle(frmMain.ClientArea.Width - frmMain.TITLE_AREA.X + 1, 0, frmMain.TITLE_AREA.X - 1, frmMain.TITLE_AREA.Y), RSSMgr.Instance.ActiveChannel.ChannelOptions.EffectiveTitleForeColor, titleBackColor, TextFormatFlags.WordBreak);
                            }
                            catch (Exception ex)
                            {
                                Util.LogError("An error occured in frmMain.Render() #region Render Channel Item Title.", ex);
                            }
                            #endregion

                            #region Render Channel Image
                            try
                            {
                                // A custom logo takes priority. Next comes the channel's own
                                // image, if rendering it is enabled and it has loaded. Otherwise
                                // the default image is used.
                                if (RSSMgr.Instance.ActiveChannel.ChannelOptions.CustomLogo == null)
                                {
                                    if (RSSMgr.Instance.ActiveChannel.ChannelOptions.RenderChannelImage && RSSMgr.Instance.ActiveChannel.Image != null && RSSMgr.Instance.ActiveChannel.Image.ActualImage != null)
                                    {
                                        RenderLogo(ref g, RSSMgr.Instance.ActiveChannel.Image.ActualImage);
                                    }
                                    else
                                    {
                                        RenderLogo(ref g, RSSChannelImage.DefaultChannelImg);
                                    }
                                }
                                else
                                {
                                    RenderLogo(ref g, RSSMgr.Instance.ActiveChannel.ChannelOptions.CustomLogo);
                                }
                            }
                            catch (Exception ex)
                            {
                                Util.LogError("An error occured in frmMain.Render() #region Render Channel Image.", ex);
                            }
                            #endregion

                            #region Render Channel Item Description
                            try
                            {
                                // The item's TextScroller draws the description and owns the
                                // scroll position that ScrollContext advances.
                                RSSMgr.Instance.ActiveChannel.ActiveItem.TextScroller.Render(ref g, RSSMgr.Instance.ActiveChannel);
                            }
                            catch (Exception ex)
                            {
                                Util.LogError("An error occured in frmMain.Render() #region Render Channel Item Description.", ex);
                            }
                            #endregion

                            #region Render Item Progress
                            try
                            {
                                // The backing strip is exactly as wide as the measured progress
                                // text and sits in the bottom 14 pixels.
                                using (SolidBrush progressBG = new SolidBrush(Color.FromArgb(128, 0, 0, 0)))
                                    g.FillRectangle(progressBG, new Rectangle(0, frmMain.ClientArea.Height - ItemProgressOffsetY, (int)g.MeasureString(RSSMgr.Instance.ActiveChannel.ItemProgress, ItemProgressFont).Width, ItemProgressOffsetY));
                                g.DrawString(RSSMgr.Instance.ActiveChannel.ItemProgress, ItemProgressFont, Brushes.White, new Point(frmMain.ClientArea.X, frmMain.ClientArea.Height - ItemProgressOffsetY));
                            }
                            catch (Exception ex)
                            {
                                Util.LogError("An error occured in frmMain.Render() #region Render Item Progress.", ex);
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        g.DrawImage(NoChannelImg, frmMain.ClientArea);
                    }
                    #endregion
                }
                else
                {
                    LCDMenuMgr.ActiveMenu.Render(ref g);
                }

                // Only one path disposes g. SendToLCD does it on the device path, and the else
                // branch does it in debug mode.
                if (!IsDebugMode)
                {
                    SendToLCD(ref g);
                }
                else
                {
                    // The form shows the same bitmap object, and Refresh repaints it immediately.
                    BackgroundImage = LCD;
                    Refresh();
                    g.Dispose();
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(LockRenderAndDownload);
                }
            }
        }

        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap creates. The handle is not released
        /// with the Bitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        private void SendToLCD(ref Graphics g)
        {
            // The bitmap handle is a copy of the frame; the library has taken it once the update
            // returns, so it is deleted then.
            IntPtr hBitmap = LCD.GetHbitmap();
            // Monochrome devices get their 160x43 one-bit format constant. Every other device type
            // is sent with format value 2.
            if (DMcLgLCD.LGLCD_DEVICE_BW == deviceType)
            {
                DMcLgLCD.LcdUpdateBitmap(device, hBitmap, DMcLgLCD.LGLCD_BMP_FORMAT_160x43x1);
            }
            else
            {
                DMcLgLCD.LcdUpdateBitmap(device, hBitmap, 2);
            }
            DeleteObject(hBitmap);

            // Disposes the caller's Graphics, so callers must not draw with it afterwards.
            g.Dispose();
        }
        #endregion

        #region Timer Callbacks
        /// <summary>
        /// Graphics.FromImage throws ArgumentNullException while LCD is null, for example when the
        /// connection failed in Load. The timer then slows from 50 ms to 500 ms and keeps retrying.
        /// Once a Graphics can be made, it renders once, stops itself and starts automatic item
        /// cycling.
        /// </summary>
        private void timFirstRender_Tick(object sender, EventArgs e)
        {
            #region Handle first graph access failure
            Graphics g = null;
            try
            {
                g = Graphics.FromImage(LCD);
            }
            catch (ArgumentNullException)
            {
                timFirstRender.Interval = 500;
            }
            #endregion

            if (g != null)
            {
                // This Graphics only tests whether the bitmap exists. Render creates its own.
                g.Dispose();
                this.Render();
                timFirstRender.Enabled = false;
                timCycleItems.Enabled = true;
            }
        }
        #endregion

        #region Tray Menu Callbacks
        /// <summary>
        /// Saves the last rendered frame as a PNG in the shots folder. The name uses a 12-hour
        /// clock with an AM/PM marker, down to seconds.
        /// </summary>
        void OnLCDShot(object sender, EventArgs args)
        {
            if (LCD != null)
            {
                LCD.Save(string.Format("{0}LCD Shot-{1:yyyy-MM-dd_hh-mm-ss-tt}.png", LCDShotFolder, DateTime.Now), ImageFormat.Png);
            }
        }

        void OnRedownloadChannels(object sender, EventArgs args)
        {
            RSSMgr.Instance.RefreshChannels();
        }

        /// <summary>
        /// Opens the log with its associated program and clears the error icon. If there is no log,
        /// it only shows a message.
        /// </summary>
        void OnShowErrorLog(object sender, EventArgs args)
        {
            if (File.Exists(Util.ErrorLogFileName))
            {
                Process.Start(Util.ErrorLogFileName);
                frmMain.SetRegularIcon();
            }
            else
            {
                MessageBox.Show("Good news! There is no error log.", "No error log", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        void OnPreferences(object sender, EventArgs args)
        {
            // Shown modally and disposed as soon as it closes.
            frmSettings frm = new frmSettings();
            frm.ShowDialog();
            frm.Dispose();
        }

        void OnExit(object sender, EventArgs args)
        {
            // Close raises FormClosing, which does all the cleanup.
            Close();
        }
        #endregion

        #region Form Closing
        /// <summary>
        /// Settings and delayed URLs are saved in every mode, before any resources are released.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            SettingsMgr.Instance.Save();
            RSSMgr.Instance.SaveDelayedItems();

            // Unsubscribes before anything is disposed, so the static timer cannot render into a
            // torn-down form.
            timCycleItems.Tick -= timCycleItems_Tick;
            // Fonts, managers, the frame and the device connection are released only when a frame
            // bitmap was created.
            if (LCD != null)
            {
                //Wrapping it up
                SettingsMgr.Instance.DefaultTitleFont.Dispose();
                SettingsMgr.Instance.DefaultContentFont.Dispose();

                StoredChannelMgr.Instance.Dispose();

                LCDMenuMgr.ActiveMenu.Dispose();

                BGMgr.Instance.Dispose();

                ItemProgressFont.Dispose();

                LCD.Dispose();
                // Closed in reverse order of setup: device, then connection, then the library.
                DMcLgLCD.LcdClose(device);
                DMcLgLCD.LcdDisconnect(connection);
                DMcLgLCD.LcdDeInit();
            }

            if (TrayIcon != null)
            {
                TrayIcon.Dispose();
            }
        }
        #endregion

        #region LCD callbacks
        //Call back from DMcLgLCD.dll on button press
        public void btnCallback(int deviceType, int dwButtons)
        {
            buttons = (uint)dwButtons;
        }

        //Call back from DMcLgLCD.dll on config save
        public void cfgCallback(int cfgConnection)
        {
            // Keeps the connection value passed by the library's config callback.
            config = cfgConnection;
        }
        #endregion

        #region Input
        /// <summary>
        /// Edge-triggered: actions fire only when the polled state differs from the last one, so
        /// holding a button acts once. Going from 0 to 512 calls NextItem once. Staying at 512 does
        /// nothing more. Releasing to 0 updates the state without acting. Several bits set in one
        /// reading run each matching action, in the order written.
        /// </summary>
        private void timInput_Tick(object sender, EventArgs e)
        {
            uint curButtons = DMcLgLCD.LcdReadSoftButtons(device);
            //If the state is new, compare it and act accordingly. Else do nothing.
            if (buttons != curButtons)
            {
                buttons = curButtons;

                if (!LCDMenuMgr.MenuIsActive)
                {
                    if (RSSMgr.Instance.ActiveChannelIdx != -1)
                    {
                        // Bit 4096 goes back a channel and bit 8192 goes forward. In the menu the
                        // same bits move the selection.
                        if ((curButtons & 4096u) == 4096u)
                        {
                            PrevChannel();
                        }
                        if ((curButtons & 8192u) == 8192u)
                        {
                            NextChannel();
                        }
                        if ((buttons & 256u) == 256u)
                        {
                            PrevItem();
                        }
                        if ((buttons & 512u) == 512u)
                        {
                            NextItem();
                        }
                        if ((buttons & 1024u) == 1024u)
                        {
                            OpenItem();
                        }
                    }
                }
                else
                {
                    if ((curButtons & 4096u) == 4096u)
                        MenuChoiceUp();
                    if ((curButtons & 8192u) == 8192u)
                        MenuChoiceDown();
                    if ((buttons & 2048u) == 2048u)
                        MenuCancel();
                    if ((buttons & 1024u) == 1024u)
                        MenuOk();
                }

                // Bit 16384 toggles the menu in either mode. It is checked after the mode-specific
                // actions for this reading.
                if ((buttons & 16384u) == 16384u)
                {
                    MenuBtnPressed();
                }
            }

            // Level-triggered: this runs on every tick while bit 2048 stays set, so holding it
            // keeps scrolling. The same bit, when newly pressed in menu mode, also runs MenuCancel
            // above.
            if ((buttons & 2048u) == 2048u && RSSMgr.Instance.ActiveChannelIdx != -1)
            {
                ScrollContext();
            }
        }

        /// <summary>
        /// Flips between the channel view and the menu, and redraws at once.
        /// </summary>
        private void MenuBtnPressed()
        {
            LCDMenuMgr.MenuIsActive = !LCDMenuMgr.MenuIsActive;
            Render();
        }

        private void NextChannel()
        {
            RSSMgr.Instance.NextChannel();
            // Each manual navigation calls Reset on the cycle timer after moving and before
            // redrawing.
            timCycleItems.Reset();
            Render();
        }

        private void PrevChannel()
        {
            RSSMgr.Instance.PreviousChannel(false);
            timCycleItems.Reset();
            Render();
        }

        private void NextItem()
        {
            RSSMgr.Instance.NextChannelItem();
            timCycleItems.Reset();
            Render();
        }

        private void PrevItem()
        {
            RSSMgr.Instance.PreviousChannelItem(true);
            timCycleItems.Reset();
            Render();
        }

        /// <summary>
        /// Only http and https URLs are opened or queued, but the item is marked read in every
        /// case. In delay mode the URL is queued in DelayedItems, which FormClosing saves.
        /// </summary>
        private void OpenItem()
        {
            if (GroupMgr.Instance.HasChannels)
            {
                string itemUrl = RSSMgr.Instance.ActiveChannel.ActiveItem.ItemUrl;
                if (IsWebUrl(itemUrl))
                {
                    if (SettingsMgr.Instance.DelayModeIsActive)
                    {
                        RSSMgr.Instance.DelayedItems.Add(itemUrl);
                    }
                    else
                    {
                        Process.Start(itemUrl);
                    }
                }

                RSSMgr.Instance.ActiveChannel.MarkCurrentItemAsRead();
                Render();
            }
        }

        private static bool IsWebUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Advances the active item's description scroll. Calls arrive once per changed reading, or
        /// once per tick while bit 2048 is held.
        /// </summary>
        private void ScrollContext()
        {
            if (GroupMgr.Instance.HasChannels)
            {
                RSSMgr.Instance.ActiveChannel.ActiveItem.TextScroller.AutoScroll();
                timCycleItems.Reset();
                Render();
            }
        }

        private void MenuChoiceUp()
        {
            // Only changes the selection index and redraws.
            LCDMenuMgr.ActiveMenu.SelChoiceIdx--;
            Render();
        }

        private void MenuChoiceDown()
        {
            LCDMenuMgr.ActiveMenu.SelChoiceIdx++;
            Render();
        }

        private void MenuCancel()
        {
            LCDMenuMgr.ActiveMenu.Return();
            Render();
        }

        private void MenuOk()
        {
            LCDMenuMgr.ActiveMenu.SelectCurrentChoice();
            // Exit closes and disposes the form (and the LCD picture); nothing is drawn after it.
            if (!IsDisposed)
                Render();
        }
        #endregion

        #region Input Simulation
        /// <summary>
        /// The simulation buttons mirror the hardware mapping: up and down act on the menu when it
        /// is open, and on channels otherwise.
        /// </summary>
        private void btnSimUp_Click(object sender, EventArgs e)
        {
            if (LCDMenuMgr.MenuIsActive)
            {
                MenuChoiceUp();
            }
            else
                PrevChannel();
        }

        private void btnSimRight_Click(object sender, EventArgs e)
        {
            // Left and right do nothing while the menu is open.
            if (!LCDMenuMgr.MenuIsActive)
                NextItem();
        }

        private void btnSimDown_Click(object sender, EventArgs e)
        {
            if (LCDMenuMgr.MenuIsActive)
            {
                MenuChoiceDown();
            }
            else
                NextChannel();
        }

        private void btnSimLeft_Click(object sender, EventArgs e)
        {
            if (!LCDMenuMgr.MenuIsActive)
                PrevItem();
        }

        private void btnSimOk_Click(object sender, EventArgs e)
        {
            if (LCDMenuMgr.MenuIsActive)
            {
                MenuOk();
            }
            else
                OpenItem();
        }

        /// <summary>
        /// Outside the menu, this advances the description scroll once per click.
        /// </summary>
        private void btnSimCancel_Click(object sender, EventArgs e)
        {
            if (LCDMenuMgr.MenuIsActive)
            {
                MenuCancel();
            }
            else
                ScrollContext();
        }

        private void btnSimMenu_Click(object sender, EventArgs e)
        {
            MenuBtnPressed();
        }
        #endregion

        /// <summary>
        /// Rotates the shared background only in Cycle mode, and only when the active channel
        /// follows the shared cycle (an empty BackgroundImage). Otherwise Render would not show the
        /// new image.
        /// </summary>
        private void timCycleBG_Tick(object sender, EventArgs e)
        {
            if (SettingsMgr.Instance.BGCycleType == eBGCycleType.Cycle && GroupMgr.Instance.HasChannels && RSSMgr.Instance.ActiveChannel.ChannelOptions.BackgroundImage == string.Empty)
            {
                BGMgr.Instance.SetRandomBGImage();
                Render();
            }
        }

        private void timRSSDownload_Tick(object sender, EventArgs e)
        {
            // Same call as the tray's Redownload Channels entry, repeated on the configured
            // download interval.
            RSSMgr.Instance.RefreshChannels();
        }

        /// <summary>
        /// Started by timFirstRender after the first successful frame. Each tick advances to the
        /// next item and redraws.
        /// </summary>
        private void timCycleItems_Tick(object sender, EventArgs e)
        {
            RSSMgr.Instance.NextChannelItem();
            this.Render();
        }
    }
}
