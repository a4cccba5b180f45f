/*
 * Edits the size and cut settings of one label in mainWindow.parts, chosen by labelNo, which the
 * owner must set before calling DataSet. It uses the same pattern as the sheet control: DataSet
 * loads values with interrupt false, and the handlers compare with cached fields before writing.
 * The cut settings are the combo index c1, the check box as 0 or 1 in c2 and the length c3, and
 * every SetLabelCutData call passes all three. Ticking or clearing the check box also asks
 * mainWindow to add or remove a tab.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// MainWnd2_2 ラベルサイズ.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWnd2_2 : UserControl
    {
        public MainWindow mainWindow;
        /// <summary>
        /// Index of the label that every read and write in this control targets.
        /// </summary>
        public Int32 labelNo;

        private Int32 ww;
        private Int32 hh;

        /// <summary>
        /// Cached cut settings; each handler updates one and writes the full trio.
        /// </summary>
        private Int32 c1;
        private Int32 c2;
        private Int32 c3;

        bool interrupt = true;

        public MainWnd2_2()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.comboBox1.Focus();
        }

        public void DataSet()
        {
            if (mainWindow == null) return;

            interrupt = false; 

            Int32 x, y;
            mainWindow.parts.GetLabelSize(labelNo, out x, out y);
            width1.Value = x;
            width2.Value = y;
            // The loaded size is what Integer1UpDown_ValueChanged compares an edit with.
            ww = x;
            hh = y;

            mainWindow.parts.GetLabelCutData(labelNo, out c1, out c2, out c3);
            // The stored c1 is used directly as the combo index.
            comboBox1.SelectedIndex = c1;
            checkBox1.IsChecked = (c2 == 1);

            // A stored length outside 0..500 is shown as 50; Integer3UpDown_ValueChanged does not
            // check interrupt, so a change of length.Value here runs it during loading.
            if ( c3 < 0 || c3 > 500) c3 = 50;
            length.Value = c3;

    
            interrupt = true;
        }


        private void Integer1UpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (mainWindow == null) return;

            if (interrupt == false) return;

            Int32 x = GetUpDown(width1, 0, 500);
            Int32 y = GetUpDown(width2, 0, 500);
            if (ww == x && hh == y) return;
            ww = x;
            hh = y;
            mainWindow.parts.SetLabelSize(labelNo, ww, hh);
            mainWindow.LabelValueChanged();
        }

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainWindow == null) return;

            if (interrupt == false) return;

            Int32 x1 = comboBox1.SelectedIndex;
            Int32 x2 = 0;
            if (checkBox1.IsChecked == true) x2 = 1;
            // Also reads the check box, so its state is compared along with the selection.
            if (c1 == x1 && c2 == x2) return;
            c1 = x1;
            c2 = x2;
            mainWindow.parts.SetLabelCutData(labelNo, c1, c2, c3);

            mainWindow.LabelValueChanged();
        }

        private int GetUpDown(Xceed.Wpf.Toolkit.IntegerUpDown iUpDown, int iMin, int iMax)
        {
            if (iUpDown.Value == null) iUpDown.Value = 0;
            if (iUpDown.Value < iMin && iUpDown.Value != null) iUpDown.Value = iMin;
            if (iUpDown.Value > iMax && iUpDown.Value != null) iUpDown.Value = iMax;
            return iUpDown.Value.Value;
        }

        /// <summary>
        /// Click is raised by user clicks, not by setting IsChecked in code, so DataSet and the
        /// re-check below do not re-enter this handler. When TabDel1(1) returns 1, unchecking is
        /// undone: c2 goes back to 1 and the box is ticked again.
        /// </summary>
        private void checkBox1_Click(object sender, RoutedEventArgs e)
        {
            c2 = 0;
            if (checkBox1.IsChecked == true) c2 = 1;
            mainWindow.parts.SetLabelCutData(labelNo, c1, c2, c3);
            if (checkBox1.IsChecked == true)
            {
                mainWindow.TabAdd(-1);
            }
            else
            {
                c2 = 0;
                if (mainWindow.TabDel1(1) == 1)
                {
                    c2 = 1;
                    mainWindow.parts.SetLabelCutData(labelNo, c1, c2, c3);
                    checkBox1.IsChecked = true;
                    e.Handled = true;
                }
            }
        }

        private void Integer3UpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Unlike GetUpDown, a value outside 1..500 is reset to 50 rather than clamped, so both
            // 0 and 501 become 50, and the cut data is written on every call without comparing.
            c3 = 0;
            try
            {
                if (length.Value == null)
                     length.Value = 0;
                c3 = length.Value.Value;
            }
            catch { }

            if (c3 < 1 || c3 > 500)
            {
                c3 = 50;
                length.Value = c3;
            }
            mainWindow.parts.SetLabelCutData(labelNo, c1, c2, c3);
        }

    }
}
