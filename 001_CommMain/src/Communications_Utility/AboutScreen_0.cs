#pragma warning disable 1591

namespace Communications_Utility {
    
    
    /// <summary>
    /// AboutScreen
    /// </summary>
    public partial class AboutScreen : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #line 8 "..\..\AboutScreen.xaml"
        internal Communications_Utility.AboutScreen aboutWindow;
        
        #line default
        #line hidden
        
        
        #line 14 "..\..\AboutScreen.xaml"
        internal System.Windows.Controls.Grid LayoutRoot;
        
        #line default
        #line hidden
        
        
        #line 22 "..\..\AboutScreen.xaml"
        internal System.Windows.Shapes.Path Outline;
        
        #line default
        #line hidden
        
        
        #line 25 "..\..\AboutScreen.xaml"
        internal System.Windows.Shapes.Path OuterOutline;
        
        #line default
        #line hidden
        
        
        #line 27 "..\..\AboutScreen.xaml"
        internal System.Windows.Shapes.Path InnerOutline;
        
        #line default
        #line hidden
        
        
        #line 45 "..\..\AboutScreen.xaml"
        internal System.Windows.Controls.Viewbox BumpedRedCircle;
        
        #line default
        #line hidden
        
        
        #line 120 "..\..\AboutScreen.xaml"
        internal System.Windows.Controls.TextBlock Version;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/CommMain;component/aboutscreen.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\AboutScreen.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.aboutWindow = ((Communications_Utility.AboutScreen)(target));
            
            #line 9 "..\..\AboutScreen.xaml"
            this.aboutWindow.Loaded += new System.Windows.RoutedEventHandler(this.AboutWindow_Loaded);
            
            #line default
            #line hidden
            return;
            case 2:
            this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
            
            #line 14 "..\..\AboutScreen.xaml"
            this.LayoutRoot.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnAboutScreenLBtnDown);
            
            #line default
            #line hidden
            return;
            case 3:
            this.Outline = ((System.Windows.Shapes.Path)(target));
            
            #line 23 "..\..\AboutScreen.xaml"
            this.Outline.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnAboutScreenLBtnDown);
            
            #line default
            #line hidden
            return;
            case 4:
            this.OuterOutline = ((System.Windows.Shapes.Path)(target));
            
            #line 25 "..\..\AboutScreen.xaml"
            this.OuterOutline.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnAboutScreenLBtnDown);
            
            #line default
            #line hidden
            return;
            case 5:
            this.InnerOutline = ((System.Windows.Shapes.Path)(target));
            
            #line 27 "..\..\AboutScreen.xaml"
            this.InnerOutline.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnAboutScreenLBtnDown);
            
            #line default
            #line hidden
            return;
            case 6:
            this.BumpedRedCircle = ((System.Windows.Controls.Viewbox)(target));
            
            #line 45 "..\..\AboutScreen.xaml"
            this.BumpedRedCircle.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnAboutScreenLBtnDown);
            
            #line default
            #line hidden
            return;
            case 7:
            
            #line 47 "..\..\AboutScreen.xaml"
            ((System.Windows.Controls.TextBlock)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnAboutScreenLBtnDown);
            
            #line default
            #line hidden
            return;
            case 8:
            
            #line 120 "..\..\AboutScreen.xaml"
            ((System.Windows.Controls.TextBlock)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnAboutScreenLBtnDown);
            
            #line default
            #line hidden
            return;
            case 9:
            this.Version = ((System.Windows.Controls.TextBlock)(target));
            
            #line 121 "..\..\AboutScreen.xaml"
            this.Version.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnAboutScreenLBtnDown);
            
            #line default
            #line hidden
            return;
            case 10:
            
            #line 138 "..\..\AboutScreen.xaml"
            ((System.Windows.Controls.TextBlock)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.OnAboutScreenLBtnDown);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}
