/*
 * Declares a delegate type that takes no arguments and returns nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace PWMUI
{
	public delegate void LinkTextClickedEventHandler();
}
