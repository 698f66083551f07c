/*
 * Turns a TextBlock into a link: blue underlined text with a hand cursor, gray while disabled, and
 * a handler call when the left button is released over it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PWMUI;

namespace CommLibs.Common
{
    /// <summary>A text link: raises LinkTextClickedEvent when clicked while enabled.</summary>
    public class HLinkTextBlock : TextBlock
    {
        public event LinkTextClickedEventHandler LinkTextClickedEvent;

        public HLinkTextBlock()
        {
            Foreground = Brushes.Blue;
            TextDecorations = System.Windows.TextDecorations.Underline;
            Cursor = Cursors.Hand;
            // The default text is set only on Loaded, so any text given before loading is kept.
            Loaded += delegate
            {
                if (string.IsNullOrEmpty(Text))
                    Text = "More...";
            };
            IsEnabledChanged += delegate { Foreground = IsEnabled ? Brushes.Blue : Brushes.Gray; };
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // A disabled link, or one with no handler attached, raises nothing.
            if (IsEnabled && LinkTextClickedEvent != null)
                LinkTextClickedEvent();
        }
    }
}
