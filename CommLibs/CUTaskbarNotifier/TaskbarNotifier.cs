/*
 * A notice window that slides up from the bottom right of the work area, stays there and slides
 * back down, driven by two dispatcher timers on the UI thread. Notify and ForceHiding only change
 * displayState and start slideTimer. Each Slide tick moves the window by Step toward the target
 * for that state. When opening ends, stayTimer starts only if persistWindow is false, and its tick
 * calls ForceHiding. When hiding ends, the window is hidden (not closed) and HiddenEvent is
 * raised, so the same instance can be shown again.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace NSCUTaskbarNotifier
{
    /// <summary>
    /// A notice window that slides up from the taskbar at the bottom right of the work area, stays
    /// while persistWindow is set (else for StayOpenMilliseconds) and slides back down; HiddenEvent
    /// is raised once it is hidden.
    /// </summary>
    public class TaskbarNotifier : Window
    {
        /// <summary>
        /// The states cycle Hidden, Opening, Opened, Hiding, Hidden; Notify during Hiding turns the
        /// slide back up from wherever the window is.
        /// </summary>
        public enum DisplayStates
        {
            Opening,
            Opened,
            Hiding,
            Hidden
        }

        /// <summary>
        /// Pixels moved per slide tick; a 150-high window needs 15 ticks, so about 225 ms at the 15
        /// ms interval, or longer if the dispatcher is busy.
        /// </summary>
        private const double Step = 10;
        private readonly DispatcherTimer slideTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(15) };
        private readonly DispatcherTimer stayTimer = new DispatcherTimer();
        private DisplayStates displayState = DisplayStates.Hidden;

        /// <summary>True keeps the notice up until ForceHiding.</summary>
        protected bool persistWindow = true;

        /// <summary>
        /// Read only when an opening finishes, so a change while the notice is up applies from the
        /// next Notify.
        /// </summary>
        public int StayOpenMilliseconds = 5000;

        public event EventHandler HiddenEvent;

        public TaskbarNotifier()
        {
            Width = 320;
            Height = 150;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            Left = SystemParameters.WorkArea.Right - Width;
            // Starts just below the work area, fully out of sight, so the first opening slides in
            // from off-screen.
            Top = SystemParameters.WorkArea.Bottom;
            slideTimer.Tick += Slide;
            // The stay timer is one-shot: it stops itself before hiding.
            stayTimer.Tick += delegate { stayTimer.Stop(); ForceHiding(); };
        }

        public DisplayStates GetCurrentDisplayState()
        {
            return displayState;
        }

        /// <summary>Slides the notice in.</summary>
        public void Notify()
        {
            // A repeated Notify while opening or open is ignored and does not restart the stay
            // timer.
            if (displayState == DisplayStates.Opening || displayState == DisplayStates.Opened)
                return;
            Left = SystemParameters.WorkArea.Right - Width;
            // From Hiding, Top is kept so the window reverses mid-slide instead of jumping down.
            if (displayState == DisplayStates.Hidden)
                Top = SystemParameters.WorkArea.Bottom;
            Show();
            displayState = DisplayStates.Opening;
            slideTimer.Start();
        }

        /// <summary>Slides the notice out now.</summary>
        public void ForceHiding()
        {
            // ForceHiding during Opening reverses the running slide; stopping stayTimer keeps a
            // pending stay from firing after the hide.
            if (displayState == DisplayStates.Hidden || displayState == DisplayStates.Hiding)
                return;
            stayTimer.Stop();
            displayState = DisplayStates.Hiding;
            slideTimer.Start();
        }

        private void Slide(object sender, EventArgs e)
        {
            // Computed on each tick from the current work area, e.g. bottom 1040 and Height 150
            // give 890.
            double openTop = SystemParameters.WorkArea.Bottom - Height;
            if (displayState == DisplayStates.Opening)
            {
                // Clamped so a height that is not a multiple of Step still ends exactly at
                // openTop.
                Top = Math.Max(openTop, Top - Step);
                if (Top <= openTop)
                {
                    slideTimer.Stop();
                    displayState = DisplayStates.Opened;
                    if (!persistWindow)
                    {
                        stayTimer.Interval = TimeSpan.FromMilliseconds(StayOpenMilliseconds);
                        stayTimer.Start();
                    }
                }
            }
            else if (displayState == DisplayStates.Hiding)
            {
                Top = Math.Min(SystemParameters.WorkArea.Bottom, Top + Step);
                if (Top >= SystemParameters.WorkArea.Bottom)
                {
                    slideTimer.Stop();
                    displayState = DisplayStates.Hidden;
                    // The state is set to Hidden before the event, so a handler may call Notify
                    // again at once.
                    Hide();
                    if (HiddenEvent != null)
                        HiddenEvent(this, EventArgs.Empty);
                }
            }
        }
    }
}
