#pragma warning disable 1591

namespace Communications_Utility {
    
    
    /// <summary>
    /// Window1
    /// </summary>
    public partial class Window1 : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #line 24 "..\..\Window1.xaml"
        internal Communications_Utility.Window1 MainFrame;
        
        #line default
        #line hidden
        
        
        #line 25 "..\..\Window1.xaml"
        internal System.Windows.Controls.Grid LayoutRoot;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\Window1.xaml"
        internal System.Windows.Controls.Border FrameOutline;
        
        #line default
        #line hidden
        
        
        #line 38 "..\..\Window1.xaml"
        internal System.Windows.Controls.Border InnerFrameOutline;
        
        #line default
        #line hidden
        
        
        #line 48 "..\..\Window1.xaml"
        internal System.Windows.Controls.Border InnerFrame;
        
        #line default
        #line hidden
        
        
        #line 71 "..\..\Window1.xaml"
        internal System.Windows.Controls.UserControl Header;
        
        #line default
        #line hidden
        
        
        #line 75 "..\..\Window1.xaml"
        internal System.Windows.Controls.Grid Header_Grid;
        
        #line default
        #line hidden
        
        
        #line 79 "..\..\Window1.xaml"
        internal System.Windows.Controls.TextBlock Caption;
        
        #line default
        #line hidden
        
        
        #line 82 "..\..\Window1.xaml"
        internal System.Windows.Controls.StackPanel Button_StackPanel;
        
        #line default
        #line hidden
        
        
        #line 86 "..\..\Window1.xaml"
        internal System.Windows.Controls.Button MinButton;
        
        #line default
        #line hidden
        
        
        #line 90 "..\..\Window1.xaml"
        internal System.Windows.Controls.Button MaxButton;
        
        #line default
        #line hidden
        
        
        #line 93 "..\..\Window1.xaml"
        internal System.Windows.Controls.Button CloseButton;
        
        #line default
        #line hidden
        
        
        #line 113 "..\..\Window1.xaml"
        internal System.Windows.Shapes.Path DeactiveIconback;
        
        #line default
        #line hidden
        
        
        #line 126 "..\..\Window1.xaml"
        internal System.Windows.Controls.Grid ContentArea;
        
        #line default
        #line hidden
        
        
        #line 141 "..\..\Window1.xaml"
        internal System.Windows.Controls.Button HelpButton;
        
        #line default
        #line hidden
        
        
        #line 147 "..\..\Window1.xaml"
        internal System.Windows.Controls.ContextMenu HelpButtonContextMemu;
        
        #line default
        #line hidden
        
        
        #line 151 "..\..\Window1.xaml"
        internal System.Windows.Controls.MenuItem ContextMenuHelpText;
        
        #line default
        #line hidden
        
        
        #line 156 "..\..\Window1.xaml"
        internal System.Windows.Controls.MenuItem ContextMenuAboutText;
        
        #line default
        #line hidden
        
        
        #line 168 "..\..\Window1.xaml"
        internal System.Windows.Controls.TabControl MainTabControl;
        
        #line default
        #line hidden
        
        
        #line 171 "..\..\Window1.xaml"
        internal System.Windows.Controls.TabItem TabCameraSettings;
        
        #line default
        #line hidden
        
        
        #line 175 "..\..\Window1.xaml"
        internal System.Windows.Controls.Frame FrameCameraSettingsTab;
        
        #line default
        #line hidden
        
        
        #line 179 "..\..\Window1.xaml"
        internal System.Windows.Controls.TabItem TabAudioSettings;
        
        #line default
        #line hidden
        
        
        #line 183 "..\..\Window1.xaml"
        internal System.Windows.Controls.Frame FrameAudioSettingsTab;
        
        #line default
        #line hidden
        
        
        #line 195 "..\..\Window1.xaml"
        internal System.Windows.Controls.UserControl Footer;
        
        #line default
        #line hidden
        
        
        #line 198 "..\..\Window1.xaml"
        internal System.Windows.Controls.Button FnF6SettingButton;
        
        #line default
        #line hidden
        
        
        #line 204 "..\..\Window1.xaml"
        internal System.Windows.Controls.Button FnF5SettingButton;
        
        #line default
        #line hidden
        
        
        #line 208 "..\..\Window1.xaml"
        internal System.Windows.Controls.Button FotterCloseButton;
        
        #line default
        #line hidden
        
        
        #line 210 "..\..\Window1.xaml"
        internal System.Windows.Controls.Border DeactiveInnerFrame;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.MainFrame = ((Communications_Utility.Window1)(target));
            
            #line 26 "..\..\Window1.xaml"
            this.MainFrame.MouseLeave += new System.Windows.Input.MouseEventHandler(this.MainFrame_MouseLeave);
            
            #line default
            #line hidden
            
            #line 26 "..\..\Window1.xaml"
            this.MainFrame.Deactivated += new System.EventHandler(this.MainFrame_Deactivated);
            
            #line default
            #line hidden
            
            #line 26 "..\..\Window1.xaml"
            this.MainFrame.Activated += new System.EventHandler(this.MainFrame_Activated);
            
            #line default
            #line hidden
            
            #line 26 "..\..\Window1.xaml"
            this.MainFrame.MouseEnter += new System.Windows.Input.MouseEventHandler(this.MainFrame_MouseEnter);
            
            #line default
            #line hidden
            
            #line 26 "..\..\Window1.xaml"
            this.MainFrame.Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
            
            #line default
            #line hidden
            
            #line 26 "..\..\Window1.xaml"
            this.MainFrame.Closed += new System.EventHandler(this.MainFrame_Closed);
            
            #line default
            #line hidden
            
            #line 26 "..\..\Window1.xaml"
            this.MainFrame.KeyUp += new System.Windows.Input.KeyEventHandler(this.MainFrame_KeyUp);
            
            #line default
            #line hidden
            return;
            case 2:
            this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.FrameOutline = ((System.Windows.Controls.Border)(target));
            return;
            case 4:
            this.InnerFrameOutline = ((System.Windows.Controls.Border)(target));
            return;
            case 5:
            this.InnerFrame = ((System.Windows.Controls.Border)(target));
            return;
            case 6:
            this.Header = ((System.Windows.Controls.UserControl)(target));
            
            #line 71 "..\..\Window1.xaml"
            this.Header.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.Header_MouseDoubleClick);
            
            #line default
            #line hidden
            
            #line 71 "..\..\Window1.xaml"
            this.Header.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Header_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 7:
            this.Header_Grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 8:
            this.Caption = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 9:
            this.Button_StackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 10:
            this.MinButton = ((System.Windows.Controls.Button)(target));
            
            #line 89 "..\..\Window1.xaml"
            this.MinButton.Click += new System.Windows.RoutedEventHandler(this.MinButton_Click);
            
            #line default
            #line hidden
            return;
            case 11:
            this.MaxButton = ((System.Windows.Controls.Button)(target));
            
            #line 92 "..\..\Window1.xaml"
            this.MaxButton.Click += new System.Windows.RoutedEventHandler(this.MaxButton_Click);
            
            #line default
            #line hidden
            return;
            case 12:
            this.CloseButton = ((System.Windows.Controls.Button)(target));
            
            #line 96 "..\..\Window1.xaml"
            this.CloseButton.Click += new System.Windows.RoutedEventHandler(this.CloseButton_Click);
            
            #line default
            #line hidden
            return;
            case 13:
            this.DeactiveIconback = ((System.Windows.Shapes.Path)(target));
            return;
            case 14:
            this.ContentArea = ((System.Windows.Controls.Grid)(target));
            return;
            case 15:
            this.HelpButton = ((System.Windows.Controls.Button)(target));
            
            #line 144 "..\..\Window1.xaml"
            this.HelpButton.Click += new System.Windows.RoutedEventHandler(this.HelpButton_Click);
            
            #line default
            #line hidden
            return;
            case 16:
            this.HelpButtonContextMemu = ((System.Windows.Controls.ContextMenu)(target));
            
            #line 149 "..\..\Window1.xaml"
            this.HelpButtonContextMemu.AddHandler(System.Windows.Controls.MenuItem.ClickEvent, new System.Windows.RoutedEventHandler(this.HelpButtonContextMemu_Click));
            
            #line default
            #line hidden
            return;
            case 17:
            this.ContextMenuHelpText = ((System.Windows.Controls.MenuItem)(target));
            return;
            case 18:
            this.ContextMenuAboutText = ((System.Windows.Controls.MenuItem)(target));
            return;
            case 19:
            this.MainTabControl = ((System.Windows.Controls.TabControl)(target));
            return;
            case 20:
            this.TabCameraSettings = ((System.Windows.Controls.TabItem)(target));
            
            #line 173 "..\..\Window1.xaml"
            this.TabCameraSettings.Loaded += new System.Windows.RoutedEventHandler(this.TabCameraSettings_Loaded);
            
            #line default
            #line hidden
            return;
            case 21:
            this.FrameCameraSettingsTab = ((System.Windows.Controls.Frame)(target));
            return;
            case 22:
            this.TabAudioSettings = ((System.Windows.Controls.TabItem)(target));
            
            #line 181 "..\..\Window1.xaml"
            this.TabAudioSettings.Loaded += new System.Windows.RoutedEventHandler(this.TabAudioSettings_Loaded);
            
            #line default
            #line hidden
            return;
            case 23:
            this.FrameAudioSettingsTab = ((System.Windows.Controls.Frame)(target));
            return;
            case 24:
            this.Footer = ((System.Windows.Controls.UserControl)(target));
            return;
            case 25:
            this.FnF6SettingButton = ((System.Windows.Controls.Button)(target));
            
            #line 200 "..\..\Window1.xaml"
            this.FnF6SettingButton.Click += new System.Windows.RoutedEventHandler(this.fnF6settingBtn_Click);
            
            #line default
            #line hidden
            
            #line 200 "..\..\Window1.xaml"
            this.FnF6SettingButton.Loaded += new System.Windows.RoutedEventHandler(this.FnF6SettingBtn_Loaded);
            
            #line default
            #line hidden
            return;
            case 26:
            this.FnF5SettingButton = ((System.Windows.Controls.Button)(target));
            
            #line 206 "..\..\Window1.xaml"
            this.FnF5SettingButton.Click += new System.Windows.RoutedEventHandler(this.fnF5settingBtn_Click);
            
            #line default
            #line hidden
            return;
            case 27:
            this.FotterCloseButton = ((System.Windows.Controls.Button)(target));
            
            #line 210 "..\..\Window1.xaml"
            this.FotterCloseButton.Click += new System.Windows.RoutedEventHandler(this.FotterCloseButton_Click);
            
            #line default
            #line hidden
            return;
            case 28:
            this.DeactiveInnerFrame = ((System.Windows.Controls.Border)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
