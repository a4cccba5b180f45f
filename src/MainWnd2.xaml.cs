/*
 * WPF user control whose constructor builds its XAML-declared content.
 */
using System.Windows.Controls;

namespace チケットクリエーター
{
public partial class MainWnd2 : UserControl
      {
        public MainWnd2()
        {
            // Skipping this leaves the markup's elements uncreated.
            InitializeComponent();
        }

    }
}
