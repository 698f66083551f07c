/*
 * Offers three choices for the virtual camera: uninstall now, uninstall after a restart, or
 * cancel. Each choice acts through one VCamInst instance. Entering a button's area shows its frame
 * at full opacity, a hover arrow and blue text. Leaving starts that button's 100 ms timer, which
 * fades the frame and restores the default arrow and black text partway through. Entering again
 * stops the timer, so a pending fade cannot keep lowering the restored frame.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using CommLibs.Camera;
using CommLibs.Common;

namespace CommMain.Camera
{
    /// <summary>
    /// VirCamUnInst.xaml の相互作用ロジック
    /// </summary>
    public partial class VirCamUnInst : Window
    {
        /// <summary>
        /// Shared by all three button handlers; each one writes the installed flag through it
        /// before acting.
        /// </summary>
        private readonly VCamInst vCamInst = new VCamInst();

        private readonly BitmapImage arrow_default;
        private readonly BitmapImage arrow_mover; //10px

        private readonly DispatcherTimer nowMouseLeaveTimer = new DispatcherTimer();
        private readonly DispatcherTimer latMouseLeaveTimer = new DispatcherTimer();
        private readonly DispatcherTimer canMouseLeaveTimer = new DispatcherTimer();

        /// <summary>
        /// Hover text colour: blue is set on enter and black is set back during the fade.
        /// </summary>
        private readonly SolidColorBrush black = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)); //#FF000000
        private readonly SolidColorBrush blue = new SolidColorBrush(Color.FromArgb(255, 0, 102, 204)); //Color: #FF0066cc

        public VirCamUnInst()
        {
            InitializeComponent();

            arrow_default = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/arrow_default.png"));
            arrow_mover = new BitmapImage(new Uri("pack://application:,,,/ThemLibs;component/Themes/arrow_mover.png"));

            // Each tick lowers opacity by 0.07. From 1, tick 6 gives 0.58 and tick 7 gives 0.51,
            // both in the 0.5 to 0.6 window, so the colours reset there. Tick 15 reaches about
            // -0.05 and stops the timer, about 1.5 s after leaving.
            nowMouseLeaveTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            nowMouseLeaveTimer.Tick += NowMouseLeaveTimer;

            latMouseLeaveTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            latMouseLeaveTimer.Tick += LatMouseLeaveTimer;

            canMouseLeaveTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            canMouseLeaveTimer.Tick += CanMouseLeaveTimer;
        }

        /// <summary>
        /// All buttons are disabled first so no second choice starts meanwhile. Uninstall is tried
        /// only if a virtual camera device is found, after writing flag 0 and waiting 500 ms. On
        /// failure only Later and Cancel come back. RestartClear runs on every path, and the window
        /// stays open.
        /// </summary>
        private void NowBtn_Click(object sender, RoutedEventArgs e)
        {
            NowBtn.IsEnabled = false;
            LatBtn.IsEnabled = false;
            CanBtn.IsEnabled = false;

            if (DllInvoke.FindVirtualCameraDevice())
            {
                vCamInst.SetInstalledReg(0);
                System.Threading.Thread.Sleep(500);
                if(!vCamInst.UnInstall())
                {
                    // The failed button stays disabled; the others let the user go on.
                    LatBtn.IsEnabled = true;
                    CanBtn.IsEnabled = true;
                }
            }
            vCamInst.RestartClear();
        }

        private void LatBtn_Click(object sender, RoutedEventArgs e)
        {
            vCamInst.SetInstalledReg(0);

            if(!vCamInst.LaterRestartUnInstall())
            {
                LatBtn.IsEnabled = false;
            }
            // Whatever LaterRestartUnInstall returned, all buttons end up disabled and the window
            // closes.
            NowBtn.IsEnabled = false;
            LatBtn.IsEnabled = false;
            CanBtn.IsEnabled = false;
            Close();
        }

        private void CanBtn_Click(object sender, RoutedEventArgs e)
        {
            // Cancel writes flag 1 where the other two write 0, then clears the restart and
            // closes.
            vCamInst.SetInstalledReg(1);

            vCamInst.RestartClear();
            Close();
        }

        /// <summary>
        /// Stopping the timer matters because a running fade would keep lowering the opacity just
        /// set back to 1.
        /// </summary>
        private void NowBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            NowMouseInnerFrame.Opacity = 1;
            nowMouseLeaveTimer.Stop();

            imgNow.Source = arrow_mover;
            AcNow.Foreground = blue;
        }

        private void LatBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            LatMouseInnerFrame.Opacity = 1;
            latMouseLeaveTimer.Stop();

            imgLater.Source = arrow_mover;
            AcLater.Foreground = blue;
        }

        private void CanBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            CanMouseInnerFrame.Opacity = 1;
            canMouseLeaveTimer.Stop();

            imgCan.Source = arrow_mover;
            AcCan.Foreground = blue;
        }

        private void NowBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            nowMouseLeaveTimer.Start();
        }

        private void LatBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            latMouseLeaveTimer.Start();
        }

        private void CanBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            canMouseLeaveTimer.Start();
        }

        /// <summary>
        /// The colour reset keys on a window rather than an exact value because repeated
        /// subtraction of 0.07 never lands on 0.5 exactly.
        /// </summary>
        private void NowMouseLeaveTimer(object sender, EventArgs e)
        {
            NowMouseInnerFrame.Opacity -= 0.07;

            if (NowMouseInnerFrame.Opacity <= 0.6 && NowMouseInnerFrame.Opacity >= 0.5)
            {
                AcNow.Foreground = black;
                imgNow.Source = arrow_default;
            }

            if (NowMouseInnerFrame.Opacity <= 0)
            {
                nowMouseLeaveTimer.Stop();
            }
        }

        private void LatMouseLeaveTimer(object sender, EventArgs e)
        {
            LatMouseInnerFrame.Opacity -= 0.07;

            if (LatMouseInnerFrame.Opacity <= 0.6 && LatMouseInnerFrame.Opacity >= 0.5)
            {
                AcLater.Foreground = black;
                imgLater.Source = arrow_default;
            }

            if (LatMouseInnerFrame.Opacity <= 0)
            {
                latMouseLeaveTimer.Stop();
            }
        }

        private void CanMouseLeaveTimer(object sender, EventArgs e)
        {
            CanMouseInnerFrame.Opacity -= 0.07;

            if (CanMouseInnerFrame.Opacity <= 0.6 && CanMouseInnerFrame.Opacity >= 0.5)
            {
                AcCan.Foreground = black;
                imgCan.Source = arrow_default;
            }

            if (CanMouseInnerFrame.Opacity <= 0)
            {
                canMouseLeaveTimer.Stop();
            }
        }
    }
}
