#pragma warning disable 1591

namespace チケットクリエーター {
    
    
    /// <summary>
    /// MainWnd2_3
    /// </summary>
    public partial class MainWnd2_3 : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 23 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button11;
        
        #line default
        #line hidden
        
        
        #line 24 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button31;
        
        #line default
        #line hidden
        
        
        #line 25 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button36;
        
        #line default
        #line hidden
        
        
        #line 26 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button41;
        
        #line default
        #line hidden
        
        
        #line 28 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button12;
        
        #line default
        #line hidden
        
        
        #line 29 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button32;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button57;
        
        #line default
        #line hidden
        
        
        #line 31 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button42;
        
        #line default
        #line hidden
        
        
        #line 33 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button13;
        
        #line default
        #line hidden
        
        
        #line 34 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button33;
        
        #line default
        #line hidden
        
        
        #line 35 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button16;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\MainWnd2_3 部品.xaml"
        internal System.Windows.Controls.Button button43;
        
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
            System.Uri resourceLocater = new System.Uri("/チケットクリエーター;component/mainwnd2_3%20%e9%83%a8%e5%93%81.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\MainWnd2_3 部品.xaml"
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
            this.button11 = ((System.Windows.Controls.Button)(target));
            
            #line 23 "..\..\MainWnd2_3 部品.xaml"
            this.button11.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 2:
            this.button31 = ((System.Windows.Controls.Button)(target));
            
            #line 24 "..\..\MainWnd2_3 部品.xaml"
            this.button31.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            this.button36 = ((System.Windows.Controls.Button)(target));
            
            #line 25 "..\..\MainWnd2_3 部品.xaml"
            this.button36.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.button41 = ((System.Windows.Controls.Button)(target));
            
            #line 26 "..\..\MainWnd2_3 部品.xaml"
            this.button41.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            this.button12 = ((System.Windows.Controls.Button)(target));
            
            #line 28 "..\..\MainWnd2_3 部品.xaml"
            this.button12.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 6:
            this.button32 = ((System.Windows.Controls.Button)(target));
            
            #line 29 "..\..\MainWnd2_3 部品.xaml"
            this.button32.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 7:
            this.button57 = ((System.Windows.Controls.Button)(target));
            
            #line 30 "..\..\MainWnd2_3 部品.xaml"
            this.button57.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            this.button42 = ((System.Windows.Controls.Button)(target));
            
            #line 31 "..\..\MainWnd2_3 部品.xaml"
            this.button42.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 9:
            this.button13 = ((System.Windows.Controls.Button)(target));
            
            #line 33 "..\..\MainWnd2_3 部品.xaml"
            this.button13.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            this.button33 = ((System.Windows.Controls.Button)(target));
            
            #line 34 "..\..\MainWnd2_3 部品.xaml"
            this.button33.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 11:
            this.button16 = ((System.Windows.Controls.Button)(target));
            
            #line 35 "..\..\MainWnd2_3 部品.xaml"
            this.button16.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 12:
            this.button43 = ((System.Windows.Controls.Button)(target));
            
            #line 36 "..\..\MainWnd2_3 部品.xaml"
            this.button43.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
