// Stand-in for DMcLgLCD, the wrapper of the keyboard's Windows-only native LCD library (a device).
// It holds only the members frmMain calls. By default no keyboard is attached: LcdInit fails and
// the program runs in its debug window. A test's own call to Attach gives a colour (QVGA) or
// monochrome (BW) device whose soft buttons it sets and whose last frame it reads.
using System;
using System.Drawing;

namespace G19_RSS_Reader
{
    public static class DMcLgLCD
    {
        public const int LGLCD_DEVICE_BW = 1;
        public const int LGLCD_DEVICE_QVGA = 2;
        public const int LGLCD_BMP_FORMAT_160x43x1 = 1;

        public delegate void cfgCallbackDelegate(int connection);

        private static int AttachedType = -1;
        public static uint Buttons;
        public static Bitmap LastFrame;
        public static int LastFormat = -1;

        /// <summary>Attaches a device of the given type; -1 detaches it.</summary>
        public static void Attach(int deviceType)
        {
            AttachedType = deviceType;
            Buttons = 0;
        }

        public static int LcdInit() { return AttachedType == -1 ? 1 : 0; }

        public static int LcdConnectEx(string appFriendlyName, int isAutostartable, int isPersistent) { return AttachedType == -1 ? -1 : 1; }

        public static int LcdOpenByType(int connection, int deviceType) { return deviceType == AttachedType ? deviceType : -1; }

        public static int LcdSetAsLCDForegroundApp(int device, int foregroundYesNoFlag) { return 0; }

        public static void LcdSetConfigCallback(cfgCallbackDelegate callback) { }

        public static uint LcdReadSoftButtons(int device) { return Buttons; }

        public static int LcdUpdateBitmap(int device, IntPtr hBitmap, int format)
        {
            // Like the device, it keeps only the newest frame.
            if (LastFrame != null) LastFrame.Dispose();
            LastFrame = Image.FromHbitmap(hBitmap);
            LastFormat = format;
            return 0;
        }

        public static void LcdClose(int device) { }

        public static void LcdDisconnect(int connection) { }

        public static void LcdDeInit() { }
    }
}
