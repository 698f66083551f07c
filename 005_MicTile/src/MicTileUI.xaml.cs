/*
 * Provides a tile control that shows and switches a microphone pickup mode among automatic, beam,
 * normal and far, plus the plug-in class that hands that control to its host.
 * SimpleTapClass.ShowUI creates a MicTileUI and calls its ShowUI, which hides the panel when the
 * device lacks the needed commands. When the control loads, UserControl_Loaded reads the current
 * mode from the device into radioState and picks the matching image. A mouse-up picks a mode from
 * which quarter of the control's width was clicked and calls a setSwitch method. That method
 * changes the device through farBeam or autoFarBeam, updates radioState and the image, and reloads
 * the state from the device if the change fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


using System.Windows.Interop;
using System.ServiceProcess;
using Evritra.SimpleTap.AddOns;
using Container = Evritra.SimpleTap.AddOns.Container;
using StringTables = MicTile.StringTables;
using System.ComponentModel;

using CommLibs.SimpleTap;
using CommLibs.Common;
using CommLibs.Audio.Driver;
using CommLibsWpf;

namespace MicTile
{
    /// <summary>
    /// MicTileUI 的交互逻辑
    /// </summary>
    public sealed partial class MicTileUI : UserControl
    {
        /// <summary>
        /// Mode codes held in radioState; BEAM, NORMAL and FAR are compared with the value returned
        /// by farBeam.GetFarBeamState, and AUTO is set only from autoFarBeam's state.
        /// </summary>
        private const uint AUTO = 0;
        private const uint BEAM = 1;
        private const uint NORMAL = 2;
        private const uint FAR = 3;
        /// <summary>
        /// Filled by reference from the driver in setSwitchAuto, right after the info window
        /// closes, and read at once to decide whether automatic mode is turned on.
        /// </summary>
        private uint regAutBfWindState;
        /// <summary>
        /// Compared with autoFarBeam.CurrentState to tell whether automatic mode is already active
        /// at load.
        /// </summary>
        private const uint ON = 0x01;

        private readonly FarBeam farBeam = new FarBeam();
        private readonly AutoFarBeam autoFarBeam = new AutoFarBeam();
        /// <summary>
        /// Starts at 255, which matches no mode code, so before the first load no quarter of the
        /// tile counts as the current mode.
        /// </summary>
        private uint radioState = 255;
        /// <summary>
        /// Chooses between the Mic* and MicAutoOFF* images and gates automatic mode; it is only set
        /// in UserControl_Loaded, and only to true.
        /// </summary>
        private Boolean isCamANDVirCam = false;

        public MicTileUI()
        {
            try
            {
                // Builds the XAML elements used below, such as MicModeImg, MicPanel and the four
                // text blocks; any exception reaches the caller unchanged.
                InitializeComponent();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Also called by the switch methods with null event args after a failed change; the
        /// handler never reads its arguments, so null is accepted.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DllInvoke.IsCamera() && DllInvoke.FindVirtualCameraDevice())
            {
                isCamANDVirCam = true;
            }
            // Design-time rendering skips every device query, but the camera check above still
            // runs.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                if (farBeam.IsCmdSupport())
                {
                    // Reset to a value that matches no mode, so that when a failed switch reloads
                    // from AUTO, a stale AUTO does not skip the device read below.
                    radioState = Int32.MaxValue;
                    if (isCamANDVirCam && autoFarBeam.IsSupport() && autoFarBeam.CurrentState == ON)
                    {
                        radioState = AUTO;
                        try
                        {
                            // Image load errors are swallowed here and in the branches below, so a
                            // bad image does not stop state detection.
                            ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.Mic0);
                        }
                        catch (Exception) { }
                    }

                    if (radioState != AUTO)
                    {
                        radioState = farBeam.GetFarBeamState();
                        // BEAM counts only when DllInvoke also reports beam support; a BEAM
                        // reading without it falls through to the final else and disables the
                        // image, as does any value other than 1 to 3.
                        if (radioState == BEAM && DllInvoke.IsBeamSupport())
                        {
                            try
                            {
                                if (isCamANDVirCam)
                                {
                                    ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.Mic1);
                                }
                                else
                                {
                                    ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.MicAutoOFF1);
                                }
                            }
                            catch (Exception) { }
                        }
                        else if (radioState == NORMAL)
                        {
                            try
                            {
                                if (isCamANDVirCam)
                                {
                                    ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.Mic2);
                                }
                                else
                                {
                                    ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.MicAutoOFF2);
                                }
                            }
                            catch (Exception) { }
                        }
                        else if (radioState == FAR)
                        {
                            try
                            {
                                if (isCamANDVirCam)
                                {
                                    ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.Mic3);
                                }
                                else
                                {
                                    ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.MicAutoOFF3);
                                }
                            }
                            catch (Exception) { }
                        }
                        else
                        {
                            MicModeImg.IsEnabled = false;
                            return;
                        }
                    }
                }
                else
                {
                    // Without command support the image is disabled and radioState keeps its
                    // previous value, which is 255 on a first load.
                    MicModeImg.IsEnabled = false;
                }
            }
        }

        private void setSwitchAuto()
        {
            try
            {
                // Automatic mode is offered only when both a camera and a virtual camera were
                // found at load, and clicking does nothing when it is already active.
                if (isCamANDVirCam && radioState != AUTO)
                {
                    AutoBfInfoWindow autoBfInfoWindow = new AutoBfInfoWindow();
                    // The info window is shown modally, owned by this control's window, only when
                    // its IsEnable reports true; it is closed in either case.
                    if (autoBfInfoWindow.IsEnable())
                    {
                        autoBfInfoWindow.Owner = Window.GetWindow(this);
                        autoBfInfoWindow.ShowDialog();
                    }
                    autoBfInfoWindow.Close();
                    DllInvoke.GetAutoBeamFormingWindowState(ref regAutBfWindState);
                    // A zero state keeps the current mode and repaints its image. Only
                    // camera-style images are needed here because isCamANDVirCam is true on this
                    // path. Any other value tries to turn automatic mode on.
                    if(regAutBfWindState == 0)
                    {
                        if (radioState == BEAM)
                        {
                            ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.Mic1);
                        }
                        if (radioState == NORMAL)
                        {
                            ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.Mic2);
                        }
                        if (radioState == FAR)
                        {
                            ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.Mic3);
                        }
                    }
                    else
                    {
                        // radioState becomes AUTO only when On reports success; otherwise mode and
                        // image stay as they were. Unlike the other switches, farBeam is not
                        // called here.
                        if (autoFarBeam.On()==true)
                        {
                            ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.Mic0);
                            radioState = AUTO;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void setSwitchBeam()
        {
            try
            {
                // Beam is the only mode that also needs DllInvoke.IsBeamSupport; a click while
                // already in BEAM or without support does nothing.
                if (radioState != BEAM && DllInvoke.IsBeamSupport())
                {
                    if (farBeam.SetBeam())
                    {
                        // Automatic mode is switched off only after the new mode has been set and
                        // only when it was the active one. setSwitchNormal and setSwitchFar follow
                        // the same order.
                        if (radioState == AUTO)
                        {
                            autoFarBeam.Off();
                        }
                        radioState = BEAM;
                        if (isCamANDVirCam)
                        {
                            ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.Mic1);
                        }
                        else
                        {
                            ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.MicAutoOFF1);
                        }
                    }
                    else
                    {
                        // On failure the mode and its image are read again from the device.
                        UserControl_Loaded(this, null);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void setSwitchNormal()
        {
            try
            {
                // There is no separate support check here; whether the mode changes depends only
                // on what farBeam.SetNormal returns. setSwitchFar works the same way with SetFar.
                if (radioState!= NORMAL)
                {
                    if (farBeam.SetNormal())
                    {
                        if (radioState == AUTO)
                        {
                            autoFarBeam.Off();
                        }
                        radioState = NORMAL;
                        if (isCamANDVirCam)
                        {
                            ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.Mic2);
                        }
                        else
                        {
                            ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.MicAutoOFF2);
                        }
                    }
                    else
                    {
                        // On failure the mode and its image are read again from the device.
                        UserControl_Loaded(this, null);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void setSwitchFar()
        {
            try
            {
                if (radioState!= FAR)
                {
                    if (farBeam.SetFar())
                    {
                        if (radioState == AUTO)
                        {
                            autoFarBeam.Off();
                        }
                        radioState = FAR;
                        if (isCamANDVirCam)
                        {
                            ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.Mic3);
                        }
                        else
                        {
                            ImageUtilities.setImage(ref MicModeImg, MicTile.Properties.Resources.MicAutoOFF3);
                        }
                    }
                    else
                    {
                        // On failure the mode and its image are read again from the device.
                        UserControl_Loaded(this, null);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Marking the press handled stops the routed event from bubbling to parent
                    // elements, so only the mouse-up below acts on a click.
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    Point p = e.GetPosition(this);
                    // The width is split into four equal bands: with ActualWidth 200, x 0 to 49.9
                    // is auto, 50 to 99.9 beam, 100 to 149.9 normal, and anything from 150 upward,
                    // including points past the right edge, is far; x 120 selects normal.
                    if (p.X < this.ActualWidth / 4)
                    {
                        setSwitchAuto();
                    }
                    else if (p.X >= this.ActualWidth / 4 && p.X < this.ActualWidth * 2 / 4)
                    {
                        setSwitchBeam();
                    }
                    else if (p.X >= this.ActualWidth * 2 / 4 && p.X < this.ActualWidth * 3 / 4)
                    {
                        setSwitchNormal();
                    }
                    else
                    {
                        setSwitchFar();
                    }
                    // Set after whichever switch ran, so parent elements never see this mouse-up.
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        } 

        #region "ITileUI Members"
        
        public void ShowUI()
        {
            // Without command support the whole panel is hidden and no colours are set.
            if (!farBeam.IsCmdSupport())
            {
                this.MicPanel.Visibility = System.Windows.Visibility.Hidden;
                return;
            }
            Boolean isBeamSupport = farBeam.IsBeamSupport();
            // The panel is also hidden when none of beam, far or automatic mode is supported; this
            // beam check uses farBeam, while the switch uses DllInvoke.
            if (!isBeamSupport && !farBeam.IsFarSupport() && !autoFarBeam.IsSupport())
            {
                this.MicPanel.Visibility = System.Windows.Visibility.Hidden;
                return;
            }
            


            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                // One white brush is shared by all four labels.
                SolidColorBrush brush = new SolidColorBrush(Colors.White);
                this.AutoText.Foreground = brush;
                this.OnlyText.Foreground = brush;
                this.NormalText.Foreground = brush;
                this.MultText.Foreground = brush;
            }
        }
        #endregion



    }

    /// <summary>
    /// SimpleTapClass 的摘要说明。
    /// </summary>
    public class SimpleTapClass : IPluggableTile, IAddOnInit
    {

        /// <summary>
        /// Replaced on every ShowUI call.
        /// </summary>
        private MicTileUI micTileUI;

        #region "IPluggableTile Members"
        public event ClosingUIEventHandler ClosingUI;

        /// <summary>
        /// 初始化插件
        /// </summary>
        /// <param name="host">宿主对象</param>
        /// <param name="stringTable">加载器传过来的配置参数，具体的参数请查看配置文件BizTree.addons.xml</param>
        /// <returns></returns>
        public bool Initialize(IAddOnHost host, System.Collections.Specialized.StringDictionary stringTable)
        {
            // Host arguments are ignored; initialisation always reports success.
            return true;
        }

        
        public void Uninitialize()
        {
        }

        /// <summary>
        /// 是否适用（如设计一个USB外设的管理插件，用来检测该usb外设是否插入到计算机，，如果插入返回true）
        /// </summary>
        public bool IsApplicable
        {
            get
            {
                // The host asks this to decide whether the tile applies; the answer comes straight
                // from DllInvoke.IsFortSupport.
                return DllInvoke.IsFortSupport();
            }
        }

        /// <summary>
        /// 磁贴的静态内容（比如：显示XX摄像头已经被禁用等状态图片文字）目前已经不用了
        /// </summary>
        public object TileContent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 显示插件的UI
        /// </summary>
        /// <param name="containerRect">UI容器rect矩形</param>
        /// <param name="tileRect">宿主把插件痞贴到把插件磁贴的位置矩形（这个和UIContainer的值有关，宿主会根据插件的填充位置，传入一个插件磁贴的矩形给插件）</param>
        /// <returns>返回一个逻辑UI控件</returns>
        public Control ShowUI(Rect containerRect, Rect tileRect)
        {
            //显示自己的UI控件后，返回给Master界面
            try
            {
                // A new control is built on each call; containerRect and tileRect are not used.
                micTileUI = new MicTileUI();
                micTileUI.ShowUI();
            }
            catch (Exception)
            {
            }
            // If the constructor throws, the field keeps its previous value, so the result is the
            // last control or null on a first call; if only MicTileUI.ShowUI throws, the new
            // control is still returned.
            return micTileUI;
        }

        /// <summary>
        /// 两种情况，+++1：插件UI控件需要关闭自己（请调用OnClosingUI事件，BizTree处理后，触发插件的ClosingUI事件）+++2：宿主调用插件的CloseControl/CloseWindow函数的时候触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UI_CloseBiztree(object sender, ClosingUIEventArgs e)
        {
            // Forwards a close request to ClosingUI subscribers through OnClosingUI.
            OnClosingUI(e);
        }

        /// <summary>
        /// 插件放的UI的容器类型
        /// Window=4：一个窗体容器（自动加载一个半透明背景和灰色矩形容器）
        /// Popup=3：一个弹出窗口式的UI容器，
        /// Tile=1：磁贴容器，
        /// Ctrl=2：一个普通的UI容器，宿主自动加载磁贴，把UI控件加载到磁贴里面。
        /// Custom=0：自定义UI容器
        /// </summary>
        public Container UIContainer
        {
            get
            {
                // Ctrl means the host builds the tile itself and places the returned control
                // inside it.
                return Container.Ctrl;
            }
        }

        /// <summary>
        /// 磁贴的的显示位置
        /// </summary>
        public Position UIPosition
        {
            get
            {
                return Position.Center;
            }
        }

        /// <summary>
        ///UI充满的画刷（如果是Window容器，此处返回的值必须非null）
        /// </summary>
        public Brush UIFill
        {
            get
            {
                // Null is acceptable because UIContainer returns Ctrl rather than Window; the same
                // holds for UIStroke and the NaN thickness.
                return null;
            }
        }


        /// <summary>
        /// UI的边线画刷（如果是Window容器，此处返回的值必须非null）
        /// </summary>
        public Brush UIStroke
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// UI边线的宽度（如果是Window容器，此处返回的值必须非double.NaN）
        /// </summary>
        public double UIStrokeThickness
        {
            get
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// 宿主通知插件UI控件宿主窗体位置变更，如果UIContainer是Window不用处理这个函数
        /// </summary>
        /// <param name="tileRect"></param>
        /// <param name="tileUIRect"></param>
        public void AdjustUI(Rect tileRect, Rect tileUIRect)
        {
        }

        public void HideUI()
        {
        }

        #endregion

        #region "EventHandler"

        /// <summary>
        /// 触发ClosingUI事件，让BizTree得知插件自己的逻辑UI控件即将关闭。
        /// </summary>
        /// <param name="args"></param>
        private void OnClosingUI(ClosingUIEventArgs args)
        {
            // With no subscribers the close request is dropped without error.
            if (ClosingUI != null)
                ClosingUI(this, args);
        }
        #endregion

    }
}
