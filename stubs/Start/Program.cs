// Stand-in for the host program's start (see README.md): it opens a device project in the host's
// main window. Arguments: the device's .mtc file and the template folder; without them it opens a
// copy of the sample project, so that a run leaves the sample as it is.
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WelnoTroHost
{
    public static class Program
    {
        /// <summary>The host's settings key, where the plug-in keeps column widths and its splitter.</summary>
        public const string SettingsKey = @"Software\Norvevel\MTM\5.0\Windows";

        [STAThread]
        static void Main(string[] args)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string mtc = args.Length > 0 ? Path.GetFullPath(args[0]) : CopySample(Path.Combine(baseDir, "Sample"));
            string templates = args.Length > 1 ? Path.GetFullPath(args[1]) : Path.Combine(baseDir, "Templates");
            Console.WriteLine("Device: " + mtc);

            Registry.CurrentUser.CreateSubKey(SettingsKey).Close();
            Application.EnableVisualStyles();
            Application.Run(new HostWindow(mtc, templates));
        }

        /// <summary>Copies the sample project to a new folder; returns its .mtc file.</summary>
        public static string CopySample(string sampleDir)
        {
            string dir = Path.Combine(Path.GetTempPath(), "WelnoTroSample-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(sampleDir))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            return Path.Combine(dir, "device.mtc");
        }
    }
}
