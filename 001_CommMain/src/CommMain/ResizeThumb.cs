/*
 * Invisible thumbs along a window's edges and corners resize it when dragged. On load, each thumb
 * turns its Name into a Positions value, which sets its alignment, thickness and cursor. On each
 * drag step it moves the matching window edges, never going below the window's minimum size.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CommMain
{
	/// <summary>
	/// An edge or corner of the borderless main window. Its x:Name names the edge it takes
	/// (leftThumb, rightTopThumb, topIconThumb ...: Positions), and dragging it resizes the
	/// window from that edge.
	/// </summary>
	public class ResizeThumb : Thumb
	{
		private const double EDGE = 4;
		private const double CORNER = 8;
		private Positions position;

		public ResizeThumb()
		{
			Opacity = 0;
			Loaded += ResizeThumb_Loaded;
			DragDelta += ResizeThumb_DragDelta;
		}

		private void ResizeThumb_Loaded(object sender, RoutedEventArgs e)
		{
			// "Icon" and "Thumb" are removed and case is ignored, so "rightTopIconThumb" parses as
			// RightTop; a name matching no member makes Enum.Parse throw.
			position = (Positions)Enum.Parse(typeof(Positions), Name.Replace("Icon", "").Replace("Thumb", ""), true);
			bool left = IsLeft, right = IsRight, top = IsTop, bottom = IsBottom;
			HorizontalAlignment = left ? HorizontalAlignment.Left : right ? HorizontalAlignment.Right : HorizontalAlignment.Stretch;
			VerticalAlignment = top ? VerticalAlignment.Top : bottom ? VerticalAlignment.Bottom : VerticalAlignment.Stretch;
			// Every value ordered at or after LeftTop counts as a corner.
			bool corner = position >= Positions.LeftTop;
			if (left || right)
				Width = corner ? CORNER : EDGE;
			if (top || bottom)
				Height = corner ? CORNER : EDGE;
			Cursor = !corner ? (left || right ? Cursors.SizeWE : Cursors.SizeNS)
				: (position == Positions.LeftTop || position == Positions.RightBottom ? Cursors.SizeNWSE : Cursors.SizeNESW);
		}

		private bool IsLeft { get { return position == Positions.Left || position == Positions.LeftTop || position == Positions.LeftBottom; } }
		private bool IsRight { get { return position == Positions.Right || position == Positions.RightTop || position == Positions.RightBottom; } }
		private bool IsTop { get { return position == Positions.Top || position == Positions.LeftTop || position == Positions.RightTop; } }
		private bool IsBottom { get { return position == Positions.Bottom || position == Positions.LeftBottom || position == Positions.RightBottom; } }

		private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			Window window = Window.GetWindow(this);
			// Resizing applies only while the window is Normal.
			if (window == null || window.WindowState != WindowState.Normal)
				return;
			if (IsLeft)
			{
				// Width is clamped first and Left then shifts by the real change, so the right
				// edge stays fixed even at MinWidth; e.g. width 500 dragged +30 gives 470, Left +=
				// 30.
				double width = Math.Max(window.MinWidth, window.ActualWidth - e.HorizontalChange);
				window.Left += window.ActualWidth - width;
				window.Width = width;
			}
			else if (IsRight)
				window.Width = Math.Max(window.MinWidth, window.ActualWidth + e.HorizontalChange);
			if (IsTop)
			{
				// Same as the left edge: the bottom stays fixed while the top moves.
				double height = Math.Max(window.MinHeight, window.ActualHeight - e.VerticalChange);
				window.Top += window.ActualHeight - height;
				window.Height = height;
			}
			else if (IsBottom)
				window.Height = Math.Max(window.MinHeight, window.ActualHeight + e.VerticalChange);
		}
	}
}
