/*
 * Turns clicks on a palette of part buttons into numeric part codes and passes each code to the
 * owning MainWindow's AddParts. Clicks are ignored until the owner assigns mainWindow. A
 * mouse-enter handler makes a list item's text fade from one color to another.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace チケットクリエーター
{
    public partial class MainWnd2_3 : UserControl
    {
        /// <summary>
        /// The owner sets this after construction; while it is null, Button_Click does nothing.
        /// </summary>
        public MainWindow mainWindow;

        public MainWnd2_3()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null)
            {
                return;
            }
            // Each button maps to the number in its own name; -1 marks a sender outside this set,
            // and that click is dropped rather than forwarded.
            int parts = -1;
            if (sender == button11) parts = 11;
            else if (sender == button12) parts = 12;
            else if (sender == button13) parts = 13;
            else if (sender == button16) parts = 16;
            else if (sender == button31) parts = 31;
            else if (sender == button32) parts = 32;
            else if (sender == button33) parts = 33;
            else if (sender == button36) parts = 36;
            else if (sender == button41) parts = 41;
            else if (sender == button42) parts = 42;
            else if (sender == button43) parts = 43;
            else if (sender == button57) parts = 57;
            if (parts < 0)
            {
                return;
            }
            mainWindow.AddParts(parts);
        }

        private void LvMouseEnter(object sender, MouseEventArgs e)
        {
            ListViewItem item = e.Source as ListViewItem;
            // Each item gets a new brush, so fades on different items run independently; the text
            // starts lawn green and fades to midnight blue over 0.8 seconds.
            SolidColorBrush brush = new SolidColorBrush(Colors.LawnGreen);
            item.Foreground = brush;
            ColorAnimation animation = new ColorAnimation(Colors.LawnGreen, Colors.MidnightBlue, new Duration(TimeSpan.FromSeconds(0.8)));
            brush.BeginAnimation(SolidColorBrush.ColorProperty, animation);
        }
    }
}
