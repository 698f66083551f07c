using System.Windows;
using System.Windows.Controls;
using CommLibs.Common;

namespace CommLibsWpf
{
    /// <summary>
    /// Tells what automatic beam forming does before it is turned on. "OK" stores 1 (turn it on),
    /// "Cancel" or closing stores 0 (keep the previous mode); DllInvoke.GetAutoBeamFormingWindowState
    /// reads that choice. "Do not show again" makes IsEnable false.
    /// </summary>
    public class AutoBfInfoWindow : Window
    {
        private readonly CheckBox noShowCheck = new CheckBox { Content = "_Do not show again", Margin = new Thickness(0, 12, 0, 12) };

        public AutoBfInfoWindow()
        {
            Title = "Automatic beam";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Button ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            Button cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75 };
            ok.Click += delegate { Choose(1); };
            cancel.Click += delegate { Choose(0); };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            StackPanel panel = new StackPanel { Margin = new Thickness(12), MaxWidth = 360 };
            panel.Children.Add(new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                Text = "Automatic beam uses the camera to find who is speaking and sets the microphone mode by itself. Turn it on?"
            });
            panel.Children.Add(noShowCheck);
            panel.Children.Add(buttons);
            Content = panel;
            Loaded += delegate { DllInvoke.SetAutoBeamFormingWindowState(0); };
        }

        /// <summary>False once the user chose not to see this window again.</summary>
        public bool IsEnable()
        {
            uint hidden = 0;
            return !(DllInvoke.GetFeatureState("AutoBfInfoHidden", ref hidden) && hidden == 1);
        }

        private void Choose(uint state)
        {
            DllInvoke.SetAutoBeamFormingWindowState(state);
            if (noShowCheck.IsChecked == true)
                DllInvoke.SetFeatureState("AutoBfInfoHidden", 1);
            Close();
        }
    }
}
