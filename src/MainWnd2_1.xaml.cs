/*
 * Mirrors the sheet settings held in mainWindow.parts (size preset, width and height, four
 * margins, sheet and guide-line colours) in this control and writes user edits back. DataSet loads
 * the stored values into the controls while interrupt is false, so the change events those
 * assignments raise are ignored. Each handler then clamps the control values, compares them with
 * the cached fields DataSet filled, and writes to parts and calls LabelValueChanged only when
 * something differs. The owner must set mainWindow first; until then DataSet and every handler
 * return at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// MainWnd2_1 用紙サイズ.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWnd2_1 : UserControl
    {
        /// <summary>
        /// Assigned by the owner after construction.
        /// </summary>
        public MainWindow mainWindow;
        private SheetClass sheet;

        /// <summary>
        /// Cached copies of what was last read from or written to parts; the handlers compare fresh
        /// control values with these to skip writes that change nothing.
        /// </summary>
        private Int32 sheetNo;
        private Int32 sheetW;
        private Int32 sheetH;

        private Int32 margin1;
        private Int32 margin2;
        private Int32 margin3;
        private Int32 margin4;

        string colorName1;
        string colorName2;

        /// <summary>
        /// True lets the change handlers act; it is cleared while code, not the user, sets control
        /// values.
        /// </summary>
        bool interrupt = true;


        public MainWnd2_1()
        {
            InitializeComponent();

            sheet = new SheetClass();
            // The combo box items exist from construction, before any DataSet call can select one.
            this.sheet.SetComboBox(comboBox1);
        }


        public void DataSet()
        {
            if (mainWindow == null) return;

            // Assigning Value and SelectedItem below raises the change events; with interrupt
            // false those handlers return instead of writing the values straight back.
            interrupt = false;
            try
            {

                mainWindow.parts.GetSheetSize(out sheetNo, out sheetW, out sheetH);
                this.sheet.SelectComboBox(sheetNo, comboBox1);
                intUpDown1.Value = sheetW;
                intUpDown2.Value = sheetH;
                // SelectedItem is null if SelectComboBox matched no item; the updowns then keep
                // their current enabled state.
                SheetType comboItem = (SheetType)comboBox1.SelectedItem;
                if (comboItem!=null)
                    {
                        if (comboItem.ID != 99)
                        {
                            intUpDown1.IsEnabled = false;
                            intUpDown2.IsEnabled = false;
                        }
                        else
                        {
                            intUpDown1.IsEnabled = true;
                            intUpDown2.IsEnabled = true;
                        }
                    }

                mainWindow.parts.GetSheetMarginSize(out margin1, out margin2, out margin3, out margin4);
                intUpDown5.Value = margin1;
                intUpDown6.Value = margin2;
                intUpDown7.Value = margin3;
                intUpDown8.Value = margin4;

                string name1 = mainWindow.parts.GetSheetColor();
                color1.SelectColor(name1);
                string name2 = mainWindow.parts.GetGuidLineColor();
                color2.SelectColor(name2);
                // The loaded pair is what color_SelectionChanged compares a new choice with.
                colorName1 = name1;
                colorName2 = name2;

            }
            catch (Exception err)
            {
                MessageBox.Show(" [FF30] " + err.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Placed after the catch so the handlers are re-enabled even when loading threw.
            interrupt = true;
        }


        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainWindow == null) return;

            if (interrupt == false) return;
    

            SheetType comboItem = (SheetType)comboBox1.SelectedItem;
            // Choosing the preset that is already active does nothing.
            if (sheetNo == comboItem.ID) return;

            // Setting the updowns here would otherwise run intUpDown_ValueChanged, which would
            // store the new size under the old sheetNo.
            interrupt = false;
            try
            {
                // A fixed preset copies its own width and height and locks the updowns; ID 99 is
                // the only case that keeps the current values and unlocks them.
                if (comboItem.ID != 99)
                {
                    intUpDown1.Value = comboItem.Width;
                    intUpDown2.Value = comboItem.Hight;
                    intUpDown1.IsEnabled = false;
                    intUpDown2.IsEnabled = false;
                }
                else
                {
                    intUpDown1.IsEnabled = true;
                    intUpDown2.IsEnabled = true;
                }

                sheetNo = comboItem.ID;
                // Clamped to 0..500, so a preset 600 wide would be stored and shown as 500.
                sheetW = GetUpDown(intUpDown1, 0, 500);
                sheetH = GetUpDown(intUpDown2, 0, 500);
                mainWindow.parts.SetSheetSize(sheetNo, sheetW, sheetH);
                mainWindow.ZoomRefresh();
            }
            catch (Exception err)
            {
                MessageBox.Show(" [FF32] " + err.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            interrupt = true;

            // Runs even when the try block threw.
            mainWindow.LabelValueChanged();
        }


        /// <summary>
        /// Shared by both size updowns; it keeps the current sheetNo, so an edit never changes the
        /// preset.
        /// </summary>
        private void intUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (mainWindow == null) return;

            if (interrupt == false) return;

            try
            {
                Int32 x = GetUpDown(intUpDown1, 0, 500);
                Int32 y = GetUpDown(intUpDown2, 0, 500);
                if (sheetW == x && sheetH == y) return;
                sheetW = x;
                sheetH = y;
                mainWindow.parts.SetSheetSize(sheetNo, sheetW, sheetH);

                mainWindow.LabelValueChanged();
            }
            catch (Exception err)
            {
                MessageBox.Show(" [FF34] " + err.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// Shared by the four margin updowns, each clamped to 0..99; all four are written together
        /// when any one differs.
        /// </summary>
        private void intUpDown5_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (mainWindow == null) return;

            if (interrupt == false) return;

            try
            {
                Int32 x = GetUpDown(intUpDown5, 0, 99);
                Int32 y = GetUpDown(intUpDown6, 0, 99);
                Int32 z = GetUpDown(intUpDown7, 0, 99);
                Int32 z4 = GetUpDown(intUpDown8, 0, 99);
                if (x == margin1 && y == margin2 && z == margin3 && z4 == margin4) return;
                margin1 = x;
                margin2 = y;
                margin3 = z;
                margin4 = z4;
                mainWindow.parts.SetSheetMarginSize(margin1, margin2, margin3, margin4);

                mainWindow.LabelValueChanged();
            }
            catch (Exception err)
            {
                MessageBox.Show(" [FF33] " + err.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }



        /// <summary>
        /// Both colours are written together whenever either differs from the cached pair.
        /// </summary>
        private void color_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            if (mainWindow == null) return;

            if (interrupt == false) return;

            try
            {
                string name1 = color1.GetSelectColorName();
                string name2 = color2.GetSelectColorName();
                if (name1 == colorName1 && name2 == colorName2) return;
                colorName1 = name1;
                colorName2 = name2;
                mainWindow.parts.SetSheetColor(name1);
                mainWindow.parts.SetGuidLineColor(name2);
                mainWindow.LabelValueChanged();
            }
            catch (Exception err)
            {
                MessageBox.Show(" [FF35] " + err.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// A null Value becomes 0, then the value is clamped into iMin..iMax and written back into
        /// the control, so the display matches what is returned; for example, 620 with a maximum of
        /// 500 shows and returns 500.
        /// </summary>
        private Int32 GetUpDown(Xceed.Wpf.Toolkit.IntegerUpDown iUpDown, Int32 iMin, Int32 iMax)
        {
            if (iUpDown.Value == null) iUpDown.Value = 0;
            if (iUpDown.Value < iMin && iUpDown.Value != null) iUpDown.Value = iMin;
            if (iUpDown.Value > iMax && iUpDown.Value != null) iUpDown.Value = iMax;
            return iUpDown.Value.Value;
        }
    }
}
