using System.Windows;
using System.Windows.Controls;

namespace PWMUI
{
    /// <summary>A footer button of the on-screen display; without content it shows its name less "Button".</summary>
    public class OSDButton : Button
    {
        public OSDButton()
        {
            MinWidth = 64;
            Height = 24;
            Loaded += delegate
            {
                if (Content == null && !string.IsNullOrEmpty(Name))
                    Content = Name.EndsWith("Button") ? Name.Substring(0, Name.Length - 6) : Name;
            };
        }
    }
}
