using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;

namespace チケットクリエーター
{
public partial class MainWnd2 : UserControl
      {
        public MainWnd2()
        {
            // Builds the tab control and its three page controls declared in XAML.
            InitializeComponent();
        }

    }
}
