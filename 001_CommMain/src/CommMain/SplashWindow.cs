/*
 * Holds at most one AboutScreen as a splash. ShowSplash creates, centers and shows it only while
 * none is held, and CloseSplash closes it and clears the reference so the next ShowSplash builds a
 * new one.
 */
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

namespace CommMain.Othres
{
    static class SplashWindow
    {
        public static AboutScreen About { get; set; }

        public static void ShowSplash()
        {
            if (About == null)
            {
                About = new AboutScreen();
                About.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                About.Show();

            }
        }

        public static void CloseSplash()
        {
            if (About != null)
                About.Close();
            About = null;
        }
    }
}
