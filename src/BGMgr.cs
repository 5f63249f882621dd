/*
 * Loads every PNG, JPG, JPEG and GIF file in the Backgrounds folder beside the executable into
 * memory and picks which one is active. The shared Instance runs that load in its constructor, so
 * the folder is read when the class is first touched. Init chooses the starting image from
 * SettingsMgr's cycle type, then SetRandomBGImage and SetBGImageByName switch it and ActiveImage
 * hands out the current pick. AllBackgroundFiles is the name list offered as choices for a
 * channel's background.
 */
namespace G19_RSS_Reader
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.IO;

    /// <summary>
    /// Pairs the bare file name, used for matching and sorting, with the decoded image;
    /// Image.FromFile keeps the file open for as long as the image lives.
    /// </summary>
    class BackgroundImg
    {
        public String FileName;
        public Image ActualImage;

        public BackgroundImg(String path)
        {
            this.FileName = Path.GetFileName(path);
            ActualImage = Image.FromFile(path);
        }
    }

    public class  BGMgr
    {
        public string[] AllBackgroundFiles;

        private List<BackgroundImg> Backgrounds;
        private static String BackgroundPath;

        private BackgroundImg m_ActiveImage;
        public Image ActiveImage
        {
            // Throws if no image was chosen yet.
            get { return m_ActiveImage.ActualImage; }
        }

        public static BGMgr Instance = new BGMgr();
        public BGMgr()
        {
            // Static, yet assigned here, so it only holds a path once an instance has been built.
            BackgroundPath = String.Format("{0}/{1}", Application.StartupPath, "Backgrounds");
            LoadBackgrounds();
        }

        public void Dispose()
        {
        }

        public void LoadBackgrounds()
        {
            // DirectoryInfo.GetFiles throws if the Backgrounds folder is missing; each pattern is
            // searched on its own and its hits appended in turn.
            List<string> files = GetFiles(BGMgr.BackgroundPath, SearchOption.TopDirectoryOnly, "*.png", "*.jpg", "*.jpeg", "*.gif");

            Backgrounds = new List<BackgroundImg>();

            foreach (string file in files)
            {
                Backgrounds.Add(new BackgroundImg(file));
            }

            Backgrounds.Sort(
                delegate(BackgroundImg a, BackgroundImg b)
                {
                    return String.Compare(a.FileName, b.FileName);
                }
                );


            // Slot 0 stays empty so the choices begin with a blank entry, which a channel uses for
            // the default background; for example a.png and b.jpg give "", "a.png", "b.jpg".
            AllBackgroundFiles = new String[Backgrounds.Count + 1];

            AllBackgroundFiles[0] = String.Empty;

            for (int i = 0; i < Backgrounds.Count; i++)
            {
                AllBackgroundFiles[i + 1] = Backgrounds[i].FileName;
            }
        }

        public void Init()
        {
            switch (SettingsMgr.Instance.BGCycleType)
            {
                case eBGCycleType.Cycle:
                    SetRandomBGImage();
                    break;
                case eBGCycleType.Static:
                    // Matches StaticBG exactly, case included, unlike SetBGImageByName.
                    if (SettingsMgr.Instance.StaticBG != String.Empty)
                    {
                        // A static background whose file is gone gives way to a random one.
                        m_ActiveImage = Backgrounds.Find(bg => bg.FileName == SettingsMgr.Instance.StaticBG) ?? Backgrounds[Util.RandomNr(0, Backgrounds.Count - 1)];
                    }
                    else
                    {
                        m_ActiveImage = Backgrounds[Util.RandomNr(0, Backgrounds.Count - 1)];
                    }
                    break;
                case eBGCycleType.RandomStatic:
                    SetRandomBGImage();
                    break;
                case eBGCycleType.OnItemSwitch:
                    SetRandomBGImage();
                    break;
                case eBGCycleType.OnChannelSwitch:
                    SetRandomBGImage();
                    break;
                default:
                    // Any cycle type not handled above aborts initialisation.
                    throw new Exception();
            }
        }

        public void SetBGImageByName(String fileName)
        {
            // transform to lower case, urls are case-insenditive and according to the w3c URLs must not be converted to lower-characters, but this specific system will do it anyway because imagenames can be uppercase as well as lowercase but of course the 
            // URL-part will always be lowercase. This avoids messing around with tons of uppercase and lowercase characters.
            fileName = fileName.ToLower();
            BackgroundImg bg = Backgrounds.Find(b => b.FileName.ToLower() == fileName);
            
            // An unknown name keeps the current image rather than clearing it.
            if(bg != null)
                m_ActiveImage = bg;
        }

        public void SetRandomBGImage()
        {
            // Indexes with whatever Util.RandomNr returns for the bounds 0 and Count - 1.
            m_ActiveImage = Backgrounds[Util.RandomNr(0, Backgrounds.Count - 1)];
        }

        private List<string> GetFiles(string directory, SearchOption searchOption, params string[] searchPatterns)
        {
            List<string> files = new List<string>();
            DirectoryInfo dirInfo = new DirectoryInfo(directory);

            foreach (string searchPattern in searchPatterns)
            {
                FileInfo[] tmpFiles = dirInfo.GetFiles(searchPattern, searchOption);
                foreach (FileInfo tmpFile in tmpFiles)
                {
                    files.Add(tmpFile.FullName);
                }
            }

            return files;
        }
    }
}
