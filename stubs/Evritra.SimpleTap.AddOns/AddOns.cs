// Stand-in for the plug-in API of the host program that loads MicTile (not available here): only the
// interfaces, enums and types that MicTile.SimpleTapClass implements or uses.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Evritra.SimpleTap.AddOns
{
    /// <summary>The host program, handed to a plug-in when it is initialised.</summary>
    public interface IAddOnHost
    {
    }

    public interface IAddOnInit
    {
        bool Initialize(IAddOnHost host, StringDictionary stringTable);
        void Uninitialize();
    }

    public class ClosingUIEventArgs : EventArgs
    {
    }

    public delegate void ClosingUIEventHandler(object sender, ClosingUIEventArgs e);

    /// <summary>The container the host puts a plug-in's UI in.</summary>
    public enum Container
    {
        Custom = 0,
        Tile = 1,
        Ctrl = 2,
        Popup = 3,
        Window = 4
    }

    public enum Position
    {
        Center
    }

    /// <summary>A tile of the host: shown when applicable, its UI placed in the container it names.</summary>
    public interface IPluggableTile
    {
        event ClosingUIEventHandler ClosingUI;
        bool IsApplicable { get; }
        object TileContent { get; }
        Control ShowUI(Rect containerRect, Rect tileRect);
        Container UIContainer { get; }
        Position UIPosition { get; }
        Brush UIFill { get; }
        Brush UIStroke { get; }
        double UIStrokeThickness { get; }
        void AdjustUI(Rect tileRect, Rect tileUIRect);
        void HideUI();
    }
}
