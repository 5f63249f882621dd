using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using G19_RSS_Reader;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace G19_RSS_Reader.Tests
{
    /// <summary>
    /// Runs the program's forms on one UI thread, answers its message boxes and dialogs, and writes the feeds
    /// and channel files the tests read.
    /// </summary>
    public static class Ui
    {
        public static readonly string Dir = Application.StartupPath;
        public static readonly string Channels = Path.Combine(Dir, "Channels");
        public static readonly List<string> Captions = new List<string>();
        public static DialogResult Answer = DialogResult.OK;
        public static frmMain Main;
        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static Ui()
        {
            Environment.CurrentDirectory = Dir;
            foreach (string f in new[] { "Settings.xml", "ErrorLog.txt", "Data/Groups.xml", "Data/DelayedItems.xml" })
                File.Delete(Path.Combine(Dir, f));
            if (Directory.Exists(Channels)) Directory.Delete(Channels, true);
            Directory.CreateDirectory(Channels);
            var t = new Thread(Loop);
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
        }

        static void Loop()
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    Captions.Add(f.Text);
                    f.DialogResult = Answer;
                }
            };
            timer.Start();
            while (true)
            {
                Action a;
                if (Queue.TryTake(out a, 10)) a();
                Application.DoEvents();
            }
        }

        public static T Run<T>(Func<T> f)
        {
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEventSlim();
            Queue.Add(() => { try { result = f(); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw new Exception("On the UI thread", error);
            return result;
        }

        public static void Run(Action a) { Run(() => { a(); return 0; }); }

        /// <summary>Lets the UI thread work (timers, message boxes) for a while.</summary>
        public static void Pump(int ms) { Thread.Sleep(ms); Run(() => { }); }

        /// <summary>Calls a private member of the program, e.g. a handler.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            return Run(() => type.GetMethod(method, Any).Invoke(target is Type ? null : target, args));
        }

        public static object Get(object target, string field)
        {
            Type type = target as Type ?? target.GetType();
            return type.GetField(field, Any).GetValue(target is Type ? null : target);
        }

        public static void Set(object target, string field, object value)
        {
            Type type = target as Type ?? target.GetType();
            type.GetField(field, Any).SetValue(target is Type ? null : target, value);
        }

        /// <summary>Writes an RSS file with items "{name} item 1".. and returns its path.</summary>
        public static string Feed(string name, int items)
        {
            string path = Path.Combine(Dir, "feed-" + name + ".rss");
            new XDocument(new XElement("rss", new XAttribute("version", "2.0"), new XElement("channel",
                new XElement("title", name), new XElement("link", "http://localhost/" + name), new XElement("description", name),
                Enumerable.Range(1, items).Select(i => new XElement("item",
                    new XElement("title", name + " item " + i), new XElement("link", "http://localhost/" + name + "/" + i),
                    new XElement("guid", name + "-" + i), new XElement("description", name + " text " + i)))))).Save(path);
            return path;
        }

        /// <summary>Writes a channel file from the program's template for a feed file.</summary>
        public static string Channel(string name, string url, params string[] categories)
        {
            XDocument doc = XDocument.Load(Path.Combine(Dir, "Data/NewChannelTemplate.xml"));
            doc.Root.Element("URL").Value = url;
            doc.Root.Element("Categories").Add(categories.Select(c => new XElement("Category", c)));
            string path = Path.Combine(Channels, name + ".xml");
            doc.Save(path);
            return path;
        }

        /// <summary>
        /// Puts the running main window away, then starts a new one on channel files written for
        /// the feeds given: name, item count, categories.
        /// </summary>
        public static frmMain Start(params (string name, int items, string[] categories)[] feeds)
        {
            Close();
            foreach (string f in Directory.GetFiles(Channels)) File.Delete(f);
            foreach (var feed in feeds) Channel(feed.name, Feed(feed.name, feed.items), feed.categories ?? new string[0]);
            return Launch();
        }

        /// <summary>Starts a main window on the channel files now in Channels/.</summary>
        public static frmMain Launch()
        {
            Close();
            Run(() =>
            {
                SettingsMgr.Instance.StartupDelayInSec = 0;
                SettingsMgr.Instance.OnStartupRandomizeChannel = false;
                SettingsMgr.Instance.Save();
                StoredChannelMgr.Instance.LoadChannels();
                Set(typeof(GroupMgr).GetField("Instance").GetValue(null), "m_ActiveGroup", GroupMgr.AllGroup);
                Main = new frmMain();
                Main.Show();
            });
            for (int i = 0; i < 50 && (bool)Run(() => ((System.Windows.Forms.Timer)Get(Main, "timFirstRender")).Enabled); i++) Pump(50);
            return Main;
        }

        /// <summary>
        /// Puts the main window away without closing it, since closing disposes shared fonts for
        /// the rest of this test process (see Revive).
        /// </summary>
        public static void Close()
        {
            if (Main == null) return;
            Run(() =>
            {
                frmMain.timCycleItems.Tick -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), Main, "timCycleItems_Tick");
                ((System.ComponentModel.IContainer)Get(Main, "components")).Dispose();
                Main.Hide();
                LCDMenuMgr.MenuIsActive = false;
                LCDMenuMgr.ActiveMenu = (LCDBaseMenu)Get(typeof(LCDMenuMgr), "MainMenu");
                LCDMenuMgr.ActiveMenu.SelChoiceIdx = 0;
            });
            Main = null;
        }

        /// <summary>After a real close: makes the shared fonts it disposed anew.</summary>
        public static void Revive()
        {
            Run(() =>
            {
                SettingsMgr.Instance.Load();
                Set(typeof(LCDBaseMenu), "ChoiceFont", new Font("Arial", 10f, FontStyle.Regular));
                Set(typeof(frmMain), "ItemProgressFont", new Font("Arial", 8f, FontStyle.Bold));
            });
            Main = null;
        }

        /// <summary>Clicks Input Simulation buttons of the debug window: up, down, left, right, ok, cancel, menu.</summary>
        public static void Press(params string[] buttons)
        {
            foreach (string b in buttons)
                Call(Main, "btnSim" + char.ToUpper(b[0]) + b.Substring(1) + "_Click", Main, EventArgs.Empty);
        }

        public static string Xdotool(string args)
        {
            var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }

        /// <summary>Clicks a control with the mouse, in the middle of an area of it or of the whole control.</summary>
        public static void Click(Control control, Rectangle area = default(Rectangle))
        {
            Point p = Run(() => control.PointToScreen(area.IsEmpty ? new Point(control.Width / 2, control.Height / 2) : new Point(area.X + area.Width / 2, area.Y + area.Height / 2)));
            Xdotool("mousemove " + p.X + " " + p.Y + " click 1");
            Pump(300);
        }

        /// <summary>The picture on the LCD: the debug window's background, or the device's frame.</summary>
        public static Bitmap Frame()
        {
            return Run(() => new Bitmap(DMcLgLCD.LastFrame != null && Main.BackgroundImage == null ? DMcLgLCD.LastFrame : Main.BackgroundImage));
        }

        /// <summary>Counts near-white pixels (text) in an area of the frame.</summary>
        public static int Ink(Bitmap frame, Rectangle area)
        {
            int n = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (frame.GetPixel(x, y).GetBrightness() > 0.8f) n++;
            return n;
        }
    }
}
