using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using WPARAM = System.IntPtr;
using LPARAM = System.IntPtr;
using LRESULT = System.IntPtr;

using CommLibs.Common;

/// <summary>
/// Layout mirrors the Win32 MINMAXINFO structure field for field, so the order must not change for
/// marshalling.
/// </summary>
public struct MINMAXINFO
{
	public POINTAPI ptReserved;
	public POINTAPI ptMaxSize;
	public POINTAPI ptMaxPosition;
	public POINTAPI ptMinTrackSize;
	public POINTAPI ptMaxTrackSize;
};

/// <summary>
/// X,Y座標用
/// </summary>
public struct POINTAPI
{
	public int x; //コントロールの左側の位置（画面座標）
	public int y; //コントロールの上部の位置（画面座標）
}

namespace CommMain
{
	/// <summary>
	/// Values 0 to 7 are fixed; edges first, then corners.
	/// </summary>
	public enum Positions
	{
		//
		// 概要:
		//     左
		Left = 0,
		//
		// 概要:
		//     上
		Top = 1,
		//
		// 概要:
		//     右
		Right = 2,
		//
		// 概要:
		//     下
		Bottom = 3,
		//
		// 概要:
		//     左上
		LeftTop = 4,
		//
		// 概要:
		//     左下
		LeftBottom = 5,
		//
		// 概要:
		//     右上
		RightTop = 6,
		//
		// 概要:
		//     右下
		RightBottom = 7,
	};
}
