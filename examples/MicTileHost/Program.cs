// Example of the host's part for the MicTile plug-in (the host program itself is not available):
// it loads the tile through SimpleTapClass as the host would, asks IsApplicable, calls ShowUI and
// shows the control it returns in a window.
using System;
using System.Collections.Specialized;
using System.Windows;
using MicTile;

namespace MicTileHost
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            SimpleTapClass tile = new SimpleTapClass();
            tile.Initialize(null, new StringDictionary());
            if (!tile.IsApplicable)
            {
                MessageBox.Show("The microphone tile does not apply to this PC.", "MicTileHost");
                return;
            }
            Rect tileRect = new Rect(0, 0, 240, 200);
            Window window = new Window { Title = "Microphone tile", Width = 260, Height = 240, Content = tile.ShowUI(tileRect, tileRect) };
            new Application().Run(window);
            tile.Uninitialize();
        }
    }
}
