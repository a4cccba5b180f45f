/*
 * Lets the user edit one registered label's name, width, height, four margins and two list choices
 * in a dialog. A caller loads values with SetData, shows the window, and reads them back with
 * GetData once the OK button has set DialogResult. A change to any size or margin spinner
 * recomputes the inner size shown in two labels through viewSize. GetUpDown clamps each spinner
 * into range before its value is used.
 */
using System.Windows;
using Xceed.Wpf.Toolkit;

namespace チケットクリエーター
{
    public partial class MainWnd2_2_2 : Window
    {
        public MainWnd2_2_2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills every control from the caller's values, then refreshes the inner-size labels and
        /// focuses the name box so typing starts there.
        /// </summary>
        public void SetData(string name, int ww, int hh, int xl, int xr, int yt, int yb, int c1, int c2)
        {
            textBox.Text = name;
            width1.Value = ww;
            width2.Value = hh;
            intUpDown5.Value = xl;
            intUpDown6.Value = xr;
            intUpDown7.Value = yt;
            intUpDown8.Value = yb;
            comboBox1.SelectedIndex = c1;
            comboBox2.SelectedIndex = c2;
            viewSize(ww, hh, xl, xr, yt, yb);
            textBox.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // An empty name keeps the dialog open; only a non-empty name sets DialogResult, which
            // closes a window shown with ShowDialog.
            if (textBox.Text == "")
            {
                System.Windows.MessageBox.Show("ラベル名を入力してください", "登録", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            DialogResult = true;
        }

        /// <summary>
        /// Sizes are clamped to 0–500 and margins to 0–99; a combo box with nothing selected yields
        /// -1.
        /// </summary>
        public void GetData(out string name, out int ww, out int hh, out int xl, out int xr, out int yt, out int yb, out int c1, out int c2)
        {
            name = textBox.Text;
            ww = GetUpDown(width1, 0, 500);
            hh = GetUpDown(width2, 0, 500);
            xl = GetUpDown(intUpDown5, 0, 99);
            xr = GetUpDown(intUpDown6, 0, 99);
            yt = GetUpDown(intUpDown7, 0, 99);
            yb = GetUpDown(intUpDown8, 0, 99);
            c1 = comboBox1.SelectedIndex;
            c2 = comboBox2.SelectedIndex;
        }

        private void width_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            int ww = GetUpDown(width1, 0, 500);
            int hh = GetUpDown(width2, 0, 500);
            int xl = GetUpDown(intUpDown5, 0, 99);
            int xr = GetUpDown(intUpDown6, 0, 99);
            int yt = GetUpDown(intUpDown7, 0, 99);
            int yb = GetUpDown(intUpDown8, 0, 99);
            viewSize(ww, hh, xl, xr, yt, yb);
        }

        /// <summary>
        /// An empty spinner becomes 0 before clamping, and the corrected value is written back so
        /// the control shows the number returned; for example, 120 with a maximum of 99 leaves the
        /// spinner at 99 and returns 99.
        /// </summary>
        private int GetUpDown(IntegerUpDown iUpDown, int iMin, int iMax)
        {
            if (!iUpDown.Value.HasValue)
            {
                iUpDown.Value = 0;
            }
            if (iUpDown.Value < iMin)
            {
                iUpDown.Value = iMin;
            }
            if (iUpDown.Value > iMax)
            {
                iUpDown.Value = iMax;
            }
            return iUpDown.Value.Value;
        }

        /// <summary>
        /// Shows width minus both side margins and height minus top and bottom margins, in
        /// parentheses, and leaves a label blank when both margins on its axis are zero; for
        /// example, ww=100, xl=10, xr=5 gives "(85)".
        /// </summary>
        private void viewSize(int ww, int hh, int xl, int xr, int yt, int yb)
        {
            if (xl + xr != 0)
            {
                label1.Content = "(" + (ww - (xl + xr)).ToString() + ")";
            }
            else
            {
                label1.Content = "";
            }
            if (yt + yb != 0)
            {
                label2.Content = "(" + (hh - (yt + yb)).ToString() + ")";
                return;
            }
            label2.Content = "";
        }
    }
}
