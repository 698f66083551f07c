/*
 * Starts helper programs whose paths come from named stored settings: each subclass only passes
 * its setting name, and the base reads the path through DllInvoke.GetSetting again on every check
 * or launch. A program counts as supported only when a path is stored and that file exists.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

namespace CommLibs.Common
{
    /// <summary>A program of the suite or beside it, started from the path that the stored settings give.</summary>
    public abstract class StoredProgram : ISupport
    {
        private readonly string setting;

        protected StoredProgram(string setting)
        {
            this.setting = setting;
        }

        private string Path()
        {
            StringBuilder path = new StringBuilder(1024);
            return DllInvoke.GetSetting(setting, path) ? path.ToString() : null;
        }

        public bool IsSupport()
        {
            string path = Path();
            return path != null && File.Exists(path);
        }

        public bool Launch()
        {
            if (!IsSupport())
                return false;
            try
            {
                // Shell execution lets the stored path be a script or document as well as an
                // executable; a start that fails with a Win32 error gives false.
                Process.Start(new ProcessStartInfo(Path()) { UseShellExecute = true });
                return true;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return false;
            }
        }
    }

    /// <summary>The main utility (CommMain).</summary>
    public class MainExe : StoredProgram
    {
        public MainExe() : base("MainExePath") { }
    }

    /// <summary>Skype.</summary>
    public class Skype : StoredProgram
    {
        public Skype() : base("SkypePath") { }
    }
}
