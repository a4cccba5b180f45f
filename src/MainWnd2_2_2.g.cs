#pragma warning disable 1591

namespace チケットクリエーター {
    
    
    /// <summary>
    /// MainWnd2_2_2
    /// </summary>
    public partial class MainWnd2_2_2 : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #line 17 "..\..\MainWnd2_2_2 登録.xaml"
        internal System.Windows.Controls.TextBox textBox;
        
        #line default
        #line hidden
        
        
        #line 24 "..\..\MainWnd2_2_2 登録.xaml"
        internal Xceed.Wpf.Toolkit.IntegerUpDown width1;
        
        #line default
        #line hidden
        
        
        #line 26 "..\..\MainWnd2_2_2 登録.xaml"
        internal Xceed.Wpf.Toolkit.IntegerUpDown width2;
        
        #line default
        #line hidden
        
        
        #line 28 "..\..\MainWnd2_2_2 登録.xaml"
        internal System.Windows.Controls.Label label1;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\MainWnd2_2_2 登録.xaml"
        internal System.Windows.Controls.Label label2;
        
        #line default
        #line hidden
        
        
        #line 41 "..\..\MainWnd2_2_2 登録.xaml"
        internal Xceed.Wpf.Toolkit.IntegerUpDown intUpDown5;
        
        #line default
        #line hidden
        
        
        #line 44 "..\..\MainWnd2_2_2 登録.xaml"
        internal Xceed.Wpf.Toolkit.IntegerUpDown intUpDown6;
        
        #line default
        #line hidden
        
        
        #line 47 "..\..\MainWnd2_2_2 登録.xaml"
        internal Xceed.Wpf.Toolkit.IntegerUpDown intUpDown7;
        
        #line default
        #line hidden
        
        
        #line 50 "..\..\MainWnd2_2_2 登録.xaml"
        internal Xceed.Wpf.Toolkit.IntegerUpDown intUpDown8;
        
        #line default
        #line hidden
        
        
        #line 58 "..\..\MainWnd2_2_2 登録.xaml"
        internal System.Windows.Controls.ComboBox comboBox1;
        
        #line default
        #line hidden
        
        
        #line 60 "..\..\MainWnd2_2_2 登録.xaml"
        internal System.Windows.Controls.ComboBox comboBox2;
        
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
            System.Uri resourceLocater = new System.Uri("/チケットクリエーター;component/mainwnd2_2_2%20%e7%99%bb%e9%8c%b2.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\MainWnd2_2_2 登録.xaml"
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
            this.textBox = ((System.Windows.Controls.TextBox)(target));
            return;
            case 2:
            this.width1 = ((Xceed.Wpf.Toolkit.IntegerUpDown)(target));
            
            #line 24 "..\..\MainWnd2_2_2 登録.xaml"
            this.width1.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.width_ValueChanged);
            
            #line default
            #line hidden
            return;
            case 3:
            this.width2 = ((Xceed.Wpf.Toolkit.IntegerUpDown)(target));
            
            #line 26 "..\..\MainWnd2_2_2 登録.xaml"
            this.width2.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.width_ValueChanged);
            
            #line default
            #line hidden
            return;
            case 4:
            this.label1 = ((System.Windows.Controls.Label)(target));
            return;
            case 5:
            this.label2 = ((System.Windows.Controls.Label)(target));
            return;
            case 6:
            this.intUpDown5 = ((Xceed.Wpf.Toolkit.IntegerUpDown)(target));
            
            #line 41 "..\..\MainWnd2_2_2 登録.xaml"
            this.intUpDown5.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.width_ValueChanged);
            
            #line default
            #line hidden
            return;
            case 7:
            this.intUpDown6 = ((Xceed.Wpf.Toolkit.IntegerUpDown)(target));
            
            #line 44 "..\..\MainWnd2_2_2 登録.xaml"
            this.intUpDown6.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.width_ValueChanged);
            
            #line default
            #line hidden
            return;
            case 8:
            this.intUpDown7 = ((Xceed.Wpf.Toolkit.IntegerUpDown)(target));
            
            #line 47 "..\..\MainWnd2_2_2 登録.xaml"
            this.intUpDown7.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.width_ValueChanged);
            
            #line default
            #line hidden
            return;
            case 9:
            this.intUpDown8 = ((Xceed.Wpf.Toolkit.IntegerUpDown)(target));
            
            #line 50 "..\..\MainWnd2_2_2 登録.xaml"
            this.intUpDown8.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.width_ValueChanged);
            
            #line default
            #line hidden
            return;
            case 10:
            this.comboBox1 = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 11:
            this.comboBox2 = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 12:
            
            #line 73 "..\..\MainWnd2_2_2 登録.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
