/*
 * Edits one part record held in mainWindow.parts, chosen by LabelNo and PartsNo, through a combo
 * box, a text box, sliders, a color picker, a font picker and check boxes. SetInitial must run
 * first to bind the window and indices. SetData then writes defaults for a new record, copies each
 * numbered slot into its control and raises ValueChanged once. Most handlers write their control's
 * value back to the matching slot and raise ValueChanged, and the interrupt flag stops most of
 * that write-back while SetData fills the controls. Position edits go through posBox, whose
 * changes come out as LocationChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// SetPanel42.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPanel42 : UserControl, SetPanelInterface
    {
        /// <summary>
        /// Set only by SetInitial. The handlers that test it for null return early, so a control
        /// event before SetInitial stores nothing.
        /// </summary>
        public MainWindow mainWindow;

        public int PartsNo { get; set; }
        public int LabelNo { get; set; }
        public int PartsType { get; set; }

        public SetPanel42()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The direct cast throws InvalidCastException if main is some other type. This must run
        /// before SetData, which uses mainWindow without a null check.
        /// </summary>
        public void SetInitial(object main, int lable, int parts,int type)
        {
            mainWindow = (MainWindow)main;
            LabelNo = lable;
            PartsNo = parts;
            PartsType = type;
        }

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel42));

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add
            {
                this.AddHandler(ValueChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(ValueChangedEvent, value);
            }
        }
        /// <summary>
        /// Raises ValueChanged with both the old and new value set to 0, so listeners learn only
        /// that some setting changed, not which one or its value.
        /// </summary>
        private void EventSet()
        {
            RoutedPropertyChangedEventArgs<int> arg = new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            this.RaiseEvent(arg);

        }     

        /// <summary>
        /// When false, the handlers that test it return without storing anything. SetData clears it
        /// while filling the controls, so setting their values does not echo back into the stored
        /// data, then sets it again.
        /// </summary>
        private bool interrupt = true;

        public static readonly RoutedEvent LocationChangedEvent = EventManager.RegisterRoutedEvent("LocationChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel42));

        public event RoutedPropertyChangedEventHandler<int> LocationChanged
        {
            add
            {
                this.AddHandler(LocationChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(LocationChangedEvent, value);
            }
        }

        public void SetData()
        {
            interrupt = false;

            posBox.SetInitialData(mainWindow, LabelNo, PartsNo);
            color1.SetInitial(mainWindow, LabelNo, PartsNo, 5);
            font.SetInitial(mainWindow);

            // An empty slot 2 string marks a record that has never been set up, so the defaults
            // below are written before anything is read back. For an existing record this block is
            // skipped.
            if (mainWindow.parts.GetStringData(LabelNo, PartsNo, 2) == "")
            {
                //新規挿入
                mainWindow.parts.SetPartsLocation(LabelNo, PartsNo, 0, 0, 150, 100);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 2, 1);
                mainWindow.parts.SetBase64Data(LabelNo, PartsNo, 3, "1234");

                mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, 1);
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 5, 1, "Black", "Black", 0.5, 0.5, 0);

                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 6, 32);
                mainWindow.parts.SetStringData(LabelNo, PartsNo, 7, "ＭＳ Ｐゴシック");
                mainWindow.parts.SetStringData(LabelNo, PartsNo, 8, "00000000");
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 9, 0);
            }

            // From here each slot is copied into its control. The combo box is matched by the
            // code's string form, so code 1 selects the item whose value is "1".
            int code_Int = mainWindow.parts.GetIntData(LabelNo, PartsNo, 2);
            comboBox1.SelectedValue = code_Int.ToString();

            string text = mainWindow.parts.GetBase64Data(LabelNo, PartsNo, 3);
            textbox.Text = text;

            slider1.Value = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            color1.SetData();
            // Code_description on SetPanel41 gets the code and textBlock1; the same call runs
            // again whenever the combo box changes.
            SetPanel41.Code_description(code_Int, textBlock1);

            slider2.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 6);
            string fontName = mainWindow.parts.GetStringData(LabelNo, PartsNo, 7);
            font.SelectIndex(fontName);

            // Padding with eight '0' characters keeps s8[0] to s8[4] in range even when slot 8
            // holds a shorter or empty string.
            string s8 = mainWindow.parts.GetStringData(LabelNo, PartsNo, 8) + "00000000";

            // Each of the first five characters drives one check box: '1' checks it and anything
            // else clears it. For example, "10100000" checks checkBox10 and checkBox12.
            checkBox10.IsChecked = s8[0] == '1';
            checkBox11.IsChecked = s8[1] == '1';
            checkBox12.IsChecked = s8[2] == '1';
            checkBox13.IsChecked = s8[3] == '1';
            checkBox14.IsChecked = s8[4] == '1';

            int i0;
            int i1;
            int i2;
            int i3;

            // Slot 10 holds four ints. The first three drive checkBox1 to checkBox3 and, with 0 in
            // the fourth place, the font list filter, in the same layout CheckBox1_Click writes.
            mainWindow.parts.GetIntData(LabelNo, PartsNo, 10, out i0, out i1, out i2, out i3);

            checkBox1.IsChecked = i0 == 1;
            checkBox2.IsChecked = i1 == 1;
            checkBox3.IsChecked = i2 == 1;

            font.Filter(i0, i1, i2,0);

            double d = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);
            slider23.Value = d;

            // Handlers are re-enabled just before the single ValueChanged below, so one
            // notification covers the whole load.
            interrupt = true;
            EventSet();

        }

        /// <summary>
        /// This raises ValueChanged after posBox updates, while SetLocation below does not.
        /// </summary>
        public void SetLocationMax()
        {
            posBox.SetLocationMax();
            EventSet();
        }
        public void SetLocation()
        {
            posBox.SetLocation();
        }
        
        //以下コントロールイベント --------------------------------------------------------


        private void PosBox_LocationChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // Re-raises posBox's location change as this panel's own bubbling LocationChanged,
            // with 0 for the old and new values.
            RoutedPropertyChangedEventArgs<int> arg = new RoutedPropertyChangedEventArgs<int>(0, 0, LocationChangedEvent);
            this.RaiseEvent(arg);
        }

        private void ComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainWindow == null)
            {
                return;
            }
            if (!interrupt)
            {
                return;
            }
            if (comboBox1.SelectedIndex < 0)
            {
                return;
            }
            // SelectedValue is cast straight to string. If the text does not parse, TryParse
            // leaves code_Int at 0, and 0 is what gets stored in slot 2.
            string text = (string)comboBox1.SelectedValue;
            if (text == null)
            {
                return;
            }

            int code_Int;
            int.TryParse(text,out code_Int);
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 2, code_Int);
            SetPanel41.Code_description(code_Int, textBlock1);

            EventSet();
        }

        private void Textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (mainWindow == null)
            {
                return;
            }
            if (!interrupt)
            {
                return;
            }

            string text = textbox.Text;
            // The text box content is stored unchanged in slot 3 on each text change, followed by
            // ValueChanged.
            mainWindow.parts.SetBase64Data(LabelNo, PartsNo, 3, text);

            EventSet();
        }

        private void Color_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // Only forwards the color control's change as ValueChanged; this panel stores nothing
            // itself here.
            EventSet();
        }

        private void Slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            if (mainWindow == null)
            {
                return;
            }
            if (!interrupt)
            {
                return;
            }
            // The cast truncates toward zero, so a slider value of 2.7 is stored as 2 in slot 4.
            int pixel = (int)e.NewValue;
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, pixel);

            EventSet();

        }

        private void Slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            if (mainWindow == null)
            {
                return;
            }
            if (!interrupt)
            {
                return;
            }
            double fontSize = e.NewValue;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 6, fontSize);

            EventSet();

        }
        private void Font_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {

            // Slot 7 is written before the interrupt check, so a font selection made during
            // SetData is stored too; only the ValueChanged notification is held back.
            string fontName = font.fontName;
            mainWindow.parts.SetStringData(LabelNo, PartsNo, 7, fontName);

            // For PartsType 31, checkBox12 to checkBox14 are enabled from the counts of font.vrt2,
            // vhal and vpal. Otherwise checkBox13 and checkBox14 follow halt and palt, and
            // checkBox12 keeps its current enabled state.
            if (PartsType == 31)
            {
                checkBox12.IsEnabled = font.vrt2.Count > 1024;
                checkBox13.IsEnabled = font.vhal.Count != 0;
                checkBox14.IsEnabled = font.vpal.Count != 0;
            }
            else
            {
                checkBox13.IsEnabled = font.halt.Count != 0;
                checkBox14.IsEnabled = font.palt.Count != 0;
            }

            if (!interrupt)
            {
                return;
            }

            EventSet();

        }

        private void CheckBox1_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null)
            {
                return;
            }
            if (!interrupt)
            {
                return;
            }

            int i0 = 0;
            int i1 = 0;
            int i2 = 0;
            int i3 = 0;

            if (checkBox1.IsChecked == true)
            {
                i0 = 1;
            }
            if (checkBox2.IsChecked == true)
            {
                i1 = 1;
            }
            if (checkBox3.IsChecked == true)
            {
                i2 = 1;
            }
            // The fourth value is always stored as 0. Here only the font filter and slot 10
            // change; no ValueChanged is raised.
            i3 = 0;

            font.Filter(i0, i1, i2,0);

            mainWindow.parts.SetIntData(LabelNo, PartsNo, 10, i0, i1, i2, i3);
        }

        private void CheckBox10_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null)
            {
                return;
            }
            if (!interrupt)
            {
                return;
            }

            string s0 = "0";
            string s1 = "0";
            string s2 = "0";
            string s3 = "0";
            string s4 = "0";

            if (checkBox10.IsChecked == true)
            {
                s0 = "1";
            }
            if (checkBox11.IsChecked == true)
            {
                s1 = "1";
            }
            if (checkBox12.IsChecked == true)
            {
                s2 = "1";
            }
            if (checkBox13.IsChecked == true)
            {
                s3 = "1";
            }
            if (checkBox14.IsChecked == true)
            {
                s4 = "1";
            }

            // Five flags plus three '0' characters give the eight-character form SetData reads.
            // For example, only checkBox11 and checkBox14 checked gives "01001000".
            string s8 = s0 + s1 + s2 + s3 + s4 + "000";

            mainWindow.parts.SetStringData(LabelNo, PartsNo, 8, s8);

            EventSet();

        }

        private void Slider20_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            if (mainWindow == null)
            {
                return;
            }
            if (!interrupt)
            {
                return;
            }
            // The value comes from slot23's control, slider23, which SetData fills from slot 9,
            // and it is stored back in slot 9.
            double delta = slider23.Value;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 9, delta);

            EventSet();

        }      
        

    }
}
