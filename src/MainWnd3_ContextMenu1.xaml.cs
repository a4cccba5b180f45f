/*
 * Dialog that asks how many consecutive parts, starting at partsNo, to save, and previews their
 * names in up to five labels. The caller sets mainWindow, labelNo, partsNo and mx before
 * ShowDialog and reads n個数 after a true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace チケットクリエーター
{
	/// <summary>
	/// MainWnd3_ContextMenu1.xaml の相互作用ロジック
	/// </summary>
	public partial class MainWnd3_ContextMenu1 : Window
	{
		public MainWindow mainWindow;
        
        private LinearGradientBrush lgBrush;
        /// <summary>
        /// Confirmed count; set to 1 on load and overwritten only when OK passes validation.
        /// </summary>
        public int n個数;
        public int labelNo;
        /// <summary>
        /// Upper bound for the count; 5 unless the caller sets it before the window loads.
        /// </summary>
        public int mx = 5;

        public int partsNo;
        

        public MainWnd3_ContextMenu1()
		{
			InitializeComponent();
            lgBrush = new LinearGradientBrush();
            lgBrush.StartPoint = new Point(0.5, 0.0);
            lgBrush.EndPoint = new Point(0.5, 1.0);
            lgBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            lgBrush.GradientStops.Add(new GradientStop(Colors.BurlyWood, 1.0));

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            intUpDown.Maximum = mx;
            n個数 = 1;
            intUpDown.Value = n個数;
        }

        /// <summary>
        /// Rejects an empty or out-of-range count with a message; a valid one is stored, and
        /// setting DialogResult closes the window with a true result.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            int? n = intUpDown.Value;
            if (n == null || n < 1 || n > mx)
            {
                System.Windows.MessageBox.Show("個数エラー", "個数", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            n個数 = (int)n;
            DialogResult = true;
        }

        private void intUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Label[] lb = new Label[5];
            try
            {
                lb[0] = label1;
                lb[1] = label2;
                lb[2] = label3;
                lb[3] = label4;
                lb[4] = label5;
                for (int i = 0; i < 5; i++)
                {
                    // Clears all five labels first, so lowering the count leaves no stale names.
                    lb[i].Content = "";
                    lb[i].Background = Brushes.White;
                }
                int? n = intUpDown.Value;
                if (n == null || n < 1 || n > mx)
                {
                    return;
                }
                // One label per counted part, at most five, stopping at the first non-positive
                // type: with partsNo 2 and a count of 3, labels 1 to 3 show parts 2, 3 and 4.
                for (int i = 0; i < (int)n && i < lb.Length; i++)
                {
                    int n区分 = mainWindow.parts.GetPartsType(labelNo, partsNo + i);
                    if (n区分 <= 0)
                    {
                        break;
                    }
                    lb[i].Content = mainWindow.parts.GetPartName(n区分);
                    lb[i].Background = lgBrush;
                }
            }
            catch (Exception exp)
            {
                System.Windows.MessageBox.Show(" [FF80] " + exp.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

    }
}
