/*
 * Holds the reader's display, timing and startup settings in one shared instance and keeps them in
 * Settings.xml, one element per setting under root/Settings. Building the instance loads that
 * file, or writes it with the defaults when it is absent, and then makes sure the current user's
 * Run key starts the exe when RunAtWindowsStartup is on. The public properties carry
 * ComponentModel attributes so a PropertyGrid can show and edit them by category. Several setters
 * clamp their value to a range, and Load goes through those setters, so clamping applies to file
 * values too.
 */
using System.Windows.Forms;
using System.Xml.Linq;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using System.ComponentModel;

namespace G19_RSS_Reader
{
    public class SettingsMgr
    {
        #region Misc
        /// <summary>
        /// Any code touching SettingsMgr triggers this constructor, and with it the file read and
        /// the registry check.
        /// </summary>
        public static SettingsMgr Instance = new SettingsMgr();
        /// <summary>
        /// Beside the exe, like the program's other files, whatever folder it was started from. A
        /// property, as Instance above is built before a static field below it is set.
        /// </summary>
        static string Path { get { return string.Format("{0}/Settings.xml", Application.StartupPath); } }

        public SettingsMgr()
        {
            // Saving on a first run leaves a complete file, so the next start takes the Load path.
            if (File.Exists(Path))
            {
                Load();
            }
            else
            {
                Save();
            }


            // Load sets only the field, so the registry is brought in line here once per start. An
            // existing value is kept even if it holds another path, and when the setting is off
            // nothing is removed here.
            if (RunAtWindowsStartup)
            {
                // Assumes the Run key exists; OpenSubKey returns null otherwise and the next line
                // throws.
                // The key is closed when this block is left.
                using RegistryKey rk = Registry.CurrentUser.OpenSubKey(StartupKeyFolderPath, true);
                // Reading the value first means a start with the entry already present writes
                // nothing to the registry.
                if (rk.GetValue(StartupRegKeyValue) == null)
                {
                    rk.SetValue(StartupRegKeyValue, Application.ExecutablePath);
                }
            }

        }
        /// <summary>
        /// Fonts go through ToXml and colors through ColorToStr as A;R;G;B text, so
        /// half-transparent black is stored as 128;0;0;0. The enum is stored as its number and
        /// bools as true or false. Element names must match the ones Load reads.
        /// </summary>
        public void Save()
        {
            // Any exception, such as a folder that can't be written, is swallowed, so the caller
            // is never told that a save failed.
            try
            {
                XDocument xDoc = new XDocument(
                    new XDeclaration("1.0", "UTF-8", "yes"),
                    new XElement("root"));


                XElement settingsNode = new XElement("Settings");
                xDoc.Root.Add(settingsNode);

                settingsNode.Add(
                    new XElement("IsFirstRun", IsFirstRun),
                    DefaultTitleFont.ToXml("DefaultTitleFont"),
                    new XElement("DefaultTitleForeColor", Util.ColorToStr(DefaultTitleForeColor)),
                    new XElement("DefaultTitleBackColor", Util.ColorToStr(DefaultTitleBackColor)),
                    new XElement("DisplayTitleBG", DisplayTitleBG),

                    DefaultContentFont.ToXml("DefaultContentFont"),
                    new XElement("DefaultContentForeColor", Util.ColorToStr(DefaultContentForeColor)),
                    new XElement("DefaultContentBackColor", Util.ColorToStr(DefaultContentBackColor)),
                    new XElement("DisplayContentBG", DisplayContentBG),
                    new XElement("DefaultContentBGColor", Util.ColorToStr(DefaultContentBGColor)),

                    new XElement("DelayModeIsActive", DelayModeIsActive),
                    new XElement("BGCycleType", (int)BGCycleType),
                    new XElement("StaticBG", StaticBG),
                    new XElement("BGCycleInterval", BGCycleInterval),
                    new XElement("RSSDownloadInterval", RSSDownloadInterval),
                    new XElement("LCDInputInterval", LCDInputInterval),
                    new XElement("ItemCycleInterval", ItemCycleInterval),
                    new XElement("ScrollSpeed", ScrollSpeed),
                    new XElement("StartupDelayInSec", StartupDelayInSec),
                    new XElement("ScrollDelayInMS", ScrollDelayInMS),
                    new XElement("OnStartupRandomizeChannel", OnStartupRandomizeChannel),
                    new XElement("RunAtWindowsStartup", RunAtWindowsStartup)
                    );

                // SaveOptions.None keeps the indented layout.
                xDoc.Save(Path, SaveOptions.None);
            }
            catch
            {
                //Do nothing
            }
        }
        /// <summary>
        /// Values are read in order inside one try, so an element that is missing or won't parse
        /// stops the read there. Settings before it keep the file's values, settings after it keep
        /// their defaults or current values, and no error is reported.
        /// </summary>
        public void Load()
        {
            try
            {
                XDocument xDoc = XDocument.Load(Path);

                XElement settings = xDoc.Root.Element("Settings");
                // A missing Settings element makes this first read throw, leaving every value as
                // it was.
                IsFirstRun = bool.Parse(settings.Element("IsFirstRun").Value);

                // ToFont reads back the element that ToXml wrote.
                DefaultTitleFont = settings.Element("DefaultTitleFont").ToFont();
                // ColorFromStr needs the four A;R;G;B parts that Save wrote.
                DefaultTitleForeColor = Util.ColorFromStr(settings.Element("DefaultTitleForeColor").Value);
                DefaultTitleBackColor = Util.ColorFromStr(settings.Element("DefaultTitleBackColor").Value);
                DisplayTitleBG = bool.Parse(settings.Element("DisplayTitleBG").Value);

                DefaultContentFont = settings.Element("DefaultContentFont").ToFont();
                DefaultContentForeColor = Util.ColorFromStr(settings.Element("DefaultContentForeColor").Value);
                DefaultContentBackColor = Util.ColorFromStr(settings.Element("DefaultContentBackColor").Value);
                DisplayContentBG = bool.Parse(settings.Element("DisplayContentBG").Value);
                DefaultContentBGColor = Util.ColorFromStr(settings.Element("DefaultContentBGColor").Value);

                DelayModeIsActive = bool.Parse(settings.Element("DelayModeIsActive").Value);
                // The stored number is cast straight back to eBGCycleType, matching the int
                // written by Save.
                BGCycleType = (eBGCycleType)int.Parse(settings.Element("BGCycleType").Value);
                StaticBG = settings.Element("StaticBG").Value;
                // Going through the setter clamps file values too: a BGCycleInterval of 5 in the
                // file is read as 10.
                BGCycleInterval = int.Parse(settings.Element("BGCycleInterval").Value);
                RSSDownloadInterval = int.Parse(settings.Element("RSSDownloadInterval").Value);
                LCDInputInterval = int.Parse(settings.Element("LCDInputInterval").Value);
                ItemCycleInterval = int.Parse(settings.Element("ItemCycleInterval").Value);
                ScrollSpeed = int.Parse(settings.Element("ScrollSpeed").Value);
                StartupDelayInSec = int.Parse(settings.Element("StartupDelayInSec").Value);
                ScrollDelayInMS = int.Parse(settings.Element("ScrollDelayInMS").Value);
                OnStartupRandomizeChannel = bool.Parse(settings.Element("OnStartupRandomizeChannel").Value);
                // Read last and into the field: a file from before it was saved keeps every other
                // value, and loading writes nothing to the registry.
                m_RunAtWindowsStartup = bool.Parse(settings.Element("RunAtWindowsStartup").Value);
            }
            catch
            {
                //Do nothing
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The current user's Run key; Windows starts each program named in it at logon, and the
        /// value below is the name of this program's entry.
        /// </summary>
        private const string StartupKeyFolderPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private const string StartupRegKeyValue = "G19 - RSS Reader";

        /// <summary>
        /// These initial values are the defaults used when Settings.xml is missing and are what a
        /// first run writes to it; they also stay in place for any setting a failed Load never
        /// reached.
        /// </summary>
        private Font m_DefaultTitleFont = new Font("Arial", 11, FontStyle.Bold);
        private Color m_DefaultTitleForeColor = Color.White;
        private Color m_DefaultTitleBackColor = Color.Transparent;
        private bool m_DisplayTitleBG = true;

        /// <summary>
        /// Alpha 128 of 255 makes the default content background roughly half-transparent black.
        /// </summary>
        private Color m_DefaultContentBGColor = Color.FromArgb(128, 0, 0, 0);
        private Font m_DefaultContentFont = new Font("Arial", 12, FontStyle.Regular);
        private Color m_DefaultContentForeColor = Color.White;
        private Color m_DefaultContentBackColor = Color.Transparent;
        private bool m_DisplayContentBG = true;

        private bool m_OnStartupRandomizeChannel = true;
        private int m_ScrollDelayInMS = 1250;
        private int m_StartupDelayInSec = 25;
        private int m_ScrollSpeed = 9;
        private bool m_RunAtWindowsStartup = true; //If true runs on windows startup. 
        private eBGCycleType m_BGCycleType = eBGCycleType.OnChannelSwitch;
        private string m_StaticBG = "space01.png";
        private int m_RSSDownloadInterval = 600; //In seconds
        private int m_BGCycleInterval = 20; //In seconds
        private int m_LCDInputInterval = 75; //In milliseconds;
        private int m_ItemCycleInterval = 20; //In seconds;

        /// <summary>
        /// Browsable(false) hides these two from the PropertyGrid; they are still saved and loaded.
        /// </summary>
        [Browsable(false)]
        public bool IsFirstRun = true;
        [Browsable(false)]
        public bool DelayModeIsActive = false;

        /// <summary>
        /// Category, DisplayName and Description only shape how the PropertyGrid groups, labels and
        /// explains each property.
        /// </summary>
        [Category("Title Appearance"), DisplayName("Default Title Font"),
        Description("The default font for the Title. Note that this can be overwritten in the channel settings.")]
        public Font DefaultTitleFont { get { return m_DefaultTitleFont; } set { m_DefaultTitleFont = value; } }

        [Category("Title Appearance"), DisplayName("Title Text Forecolor"),
        Description("The forecolor of the Title text.")]
        public Color DefaultTitleForeColor { get { return m_DefaultTitleForeColor; } set { m_DefaultTitleForeColor = value; } }

        [Category("Title Appearance"), DisplayName("Title Text Backcolor"),
        Description("The backcolor of the Title text.")]
        public Color DefaultTitleBackColor { get { return m_DefaultTitleBackColor; } set { m_DefaultTitleBackColor = value; } }

        /// <summary>
        /// The grid converts this flag with ReadableBooleanConverter; Settings.xml still stores
        /// plain true or false.
        /// </summary>
        [Category("Title Appearance"), DisplayName("Display Title background"),
        Description("When enabled the Title will have a background. Note that this can be overwritten in the channel settings."), 
        TypeConverter(typeof(ReadableBooleanConverter))]
        public bool DisplayTitleBG { get { return m_DisplayTitleBG; } set { m_DisplayTitleBG = value; } }

        [Category("Content Appearance"), DisplayName("Content Background Color"),
        Description("The content's background color (if it's used).")]
        public Color DefaultContentBGColor { get { return m_DefaultContentBGColor; } set { m_DefaultContentBGColor = value; } }

        [Category("Content Appearance"), DisplayName("Default Content Font"),
        Description("The default font for the Content. Note that this can be overwritten in the channel settings.")]
        public Font DefaultContentFont { get { return m_DefaultContentFont; } set { m_DefaultContentFont = value; } }

        [Category("Content Appearance"), DisplayName("Content Text Forecolor"),
        Description("The forecolor of the Content text.")]
        public Color DefaultContentForeColor { get { return m_DefaultContentForeColor; } set { m_DefaultContentForeColor = value; } }

        [Category("Content Appearance"), DisplayName("Content Text Backcolor"),
        Description("The backcolor of the Content text.")]
        public Color DefaultContentBackColor { get { return m_DefaultContentBackColor; } set { m_DefaultContentBackColor = value; } }

        [Category("Content Appearance"), DisplayName("Display Content background"),
        Description("When enabled the Content will have a background. Note that this can be overwritten in the channel settings."),
        TypeConverter(typeof(ReadableBooleanConverter))]
        public bool DisplayContentBG { get { return m_DisplayContentBG; } set { m_DisplayContentBG = value; } }

        [Category("Basic"), DisplayName("On Startup: Randomize Channel")]
        [Description("When set to true the first channel that will be loaded is randomized.")]
        public bool OnStartupRandomizeChannel { get { return m_OnStartupRandomizeChannel; } set { m_OnStartupRandomizeChannel = value; } }

        [Category("Basic"), DisplayName("Scrolling Reverse Delay")]
        [Description("The amount of time to wait (in milliseconds) before scrolling in the opposite direction (if the button is still pressed).")]
        public int ScrollDelayInMS
        {
            get
            {
                return m_ScrollDelayInMS;
            }
            set
            {
                // Kept within 0 to 5000 ms: -10 becomes 0 and 7000 becomes 5000.
                if (value < 0)
                {
                    m_ScrollDelayInMS = 0;
                }
                else if (value > 5000)
                {
                    m_ScrollDelayInMS = 5000;
                }
                else
                {
                    m_ScrollDelayInMS = value;
                }
            }
        }

        [Category("Basic"), DisplayName("Startup Delay")]
        [Description("The amount of time to wait (in seconds) before initializing this applet after Windows was started.")]
        public int StartupDelayInSec
        {
            get
            {
                return m_StartupDelayInSec;
            }
            set
            {
                // Kept within 0 to 600 seconds, so at most ten minutes.
                if (value < 0)
                {
                    m_StartupDelayInSec = 0;
                }
                else if (value > 600)
                {
                    m_StartupDelayInSec = 600;
                }
                else
                {
                    m_StartupDelayInSec = value;
                }
            }
        }

        [Category("Basic"), DisplayName("Scroll Speed")]
        [Description("The vertical scrolling speed.")]
        public int ScrollSpeed { get { return m_ScrollSpeed; } set { m_ScrollSpeed = value; } }

        [Category("Basic"), DisplayName("Run on Windows startup")]
        [Description("Determines if this application should be automatically started when windows was started (affects only the current user).")]
        public bool RunAtWindowsStartup
        {
            get
            {
                return m_RunAtWindowsStartup;
            }
            // Every set, including one from the PropertyGrid, changes the Run key at once, before
            // Save is called.
            set
            {
                // The field is set before the registry is touched, so it holds the new value even
                // if opening or writing the key throws.
                m_RunAtWindowsStartup = value;

                // The key is closed when the setter returns.
                using RegistryKey rk = Registry.CurrentUser.OpenSubKey(StartupKeyFolderPath, true);

                // True writes the exe's current path under the entry name, replacing any old one.
                // False deletes the entry, and the false argument means a missing entry raises no
                // error.
                if (value == true)
                {
                    rk.SetValue(StartupRegKeyValue, Application.ExecutablePath);
                }
                else
                {
                    rk.DeleteValue(StartupRegKeyValue, false);
                }
            }
        }

        /// <summary>
        /// EnumConverter lets the grid list each eBGCycleType member by name.
        /// </summary>
        [Category("Background"), DisplayName("Background Behavior"),
        Description("Determines how the backgrounds behave."), TypeConverter(typeof(System.ComponentModel.EnumConverter))]
        public eBGCycleType BGCycleType { get { return m_BGCycleType; } set { m_BGCycleType = value; } }

        /// <summary>
        /// StaticBGConverter supplies the background files to pick from; the value is a file name
        /// such as space01.png.
        /// </summary>
        [Category("Background"), DisplayName("Static Background"),
        Description("Determines how the backgrounds behave."), TypeConverter(typeof(StaticBGConverter))]
        public string StaticBG { get { return m_StaticBG; } set { m_StaticBG = value; } }

        [Category("Basic"), DisplayName("RSS Download Interval"),
        Description("The interval between new RSS updates/downloads (in seconds).")]
        public int RSSDownloadInterval
        {
            get
            {
                return m_RSSDownloadInterval;
            }
            set
            {
                // At least 60 seconds with no upper bound: 30 becomes 60, and 3600 stays.
                if (value < 60)
                {
                    m_RSSDownloadInterval = 60;
                }
                else
                {
                    m_RSSDownloadInterval = value;
                }
            }
        }

        [Category("Background"), DisplayName("Background Cycle Interval"),
        Description("The interval between background cycles/switches (in seconds).")]
        public int BGCycleInterval
        {
            get
            {
                return m_BGCycleInterval;
            }
            set
            {
                // At least 10 seconds with no upper bound.
                if (value < 10)
                {
                    m_BGCycleInterval = 10;
                }
                else
                {
                    m_BGCycleInterval = value;
                }
            }
        }

        [Category("Advanced"), DisplayName("LCD Input Speed"),
        Description("The lower this value is the more resources it will consume but the more responsive the LCD buttons will be (in milliseconds).")]
        public int LCDInputInterval
        {
            get
            {
                return m_LCDInputInterval;
            }
            set
            {
                // Kept within 30 to 1000 ms: 10 becomes 30.
                if (value < 30)
                {
                    m_LCDInputInterval = 30;
                }
                else if (value > 1000)
                {
                    m_LCDInputInterval = 1000;
                }
                else
                {
                    m_LCDInputInterval = value;
                }
            }
        }

        [Category("Basic"), DisplayName("Item Cycle Interval"),
        Description("The interval between news-item cycles (in seconds).")]
        public int ItemCycleInterval
        {
            get
            {
                return m_ItemCycleInterval;
            }
            set
            {
                // Kept within 1 to 999 seconds, so 0 becomes 1 and 1500 becomes 999.
                if (value < 1)
                {
                    m_ItemCycleInterval = 1;
                }
                else if (value > 999)
                {
                    m_ItemCycleInterval = 999;
                }
                else
                {
                    m_ItemCycleInterval = value;
                }
            }
        }

        #endregion
    }
}
