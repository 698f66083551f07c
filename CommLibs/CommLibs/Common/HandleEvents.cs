using System.Windows.Threading;

namespace CommLibs.Common
{
    public static class HandleEvents
    {
        /// <summary>Runs the dispatcher work that is pending, so the window repaints before the UI thread blocks.</summary>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        private static object ExitFrame(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
    }
}
