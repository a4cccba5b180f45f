/*
 * A WPF settings panel for one part of a label: it loads that part's stored values from
 * mainWindow.parts into its controls and writes each user edit back into numbered slots of the
 * same part. SetInitial must run first to bind mainWindow, LabelNo and PartsNo. SetData then
 * writes defaults for an uninitialized part and fills the controls while interrupt is false, so
 * the handlers stay silent while it loads. Each handler stores its slot and raises the bubbling
 * ValueChanged event, and position edits from posBox are passed on as LocationChanged. The
 * character and font are chosen in a SetPanel36_1 dialog, and the result is stored as a hex string
 * and a font name.
 */
using System.Windows;
using System.Windows.Controls;


using System;

namespace チケットクリエーター
{
    /// <summary>
    /// SetPanel36.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPanel36 : UserControl , SetPanelInterface
    {
        /// <summary>
        /// Null until SetInitial runs; handlers return early on null so that events fired during
        /// InitializeComponent write nothing.
        /// </summary>
        public MainWindow mainWindow;
        /// <summary>
        /// True when user edits should be stored. It is set to false while values are pushed into
        /// the controls so that the handlers guarded by it neither write the same values back nor
        /// raise events.
        /// </summary>
        private bool interrupt = true;
        /// <summary>
        /// Canvas width read in SetLocationMax; it sets the upper bound of slider1.
        /// </summary>
        private double LabelWidth;
        public int PartsNo { get; set; }
        public int LabelNo { get; set; }
        public int PartsType { get; set; }
        public SetPanel36()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Binds the panel to its owner and to the part it edits; SetData and every handler read
        /// these values, so this call must come first.
        /// </summary>
        public void SetInitial(object main, int lable, int parts, int type)
        {
            mainWindow = (MainWindow)main;
            LabelNo = lable;
            PartsNo = parts;
            PartsType = type;
        }

        /// <summary>
        /// Raised with old and new values both 0, so listeners learn only that something changed
        /// and must re-read the part data themselves.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }
        public static readonly RoutedEvent ValueChangedEvent
            = EventManager.RegisterRoutedEvent(
                "ValueChanged",
                RoutingStrategy.Bubble,   // ルーティング方法
                typeof(RoutedPropertyChangedEventHandler<int>),   // ハンドラの型
                typeof(SetPanel36));   // このイベントを保持する型
        /// <summary>
        /// Shared by every handler after it has stored a value: it raises ValueChanged once with
        /// dummy arguments.
        /// </summary>
        private void EventSet()
        {
            var InitialValueChangedEvent = new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            this.RaiseEvent(InitialValueChangedEvent);
        }
        /// <summary>
        /// Raised only when posBox reports a position or size change, which lets listeners tell
        /// geometry edits apart from style edits.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<int> LocationChanged
        {
            add { AddHandler(LocationChangedEvent, value); }
            remove { RemoveHandler(LocationChangedEvent, value); }
        }
        public static readonly RoutedEvent LocationChangedEvent
            = EventManager.RegisterRoutedEvent(
                "LocationChanged",
                RoutingStrategy.Bubble,   // ルーティング方法
                typeof(RoutedPropertyChangedEventHandler<int>),   // ハンドラの型
                typeof(SetPanel36));   // このイベントを保持する型
        /// <summary>
        /// Loads the part into the controls. The child panels are bound first, then defaults are
        /// written if needed, then every control is filled, and one ValueChanged is raised at the
        /// end.
        /// </summary>
        public void SetData()
        {
            //---- 位置 サイズ ----
            posBox.SetInitialData(mainWindow, LabelNo, PartsNo);
            //---- 色1 ----
            color1.SetInitial(mainWindow, LabelNo, PartsNo, 3);
            //---- 色2 ----
            color2.SetInitial(mainWindow, LabelNo, PartsNo, 10);
            //---- 色3 ----
            color3.SetInitial(mainWindow, LabelNo, PartsNo, 13);
            // Held false until all controls are filled; otherwise each slider or check box update
            // would store its value and raise an event.
            interrupt = false;
            // An empty string in slot 3 is taken as a part that was never set up, so the full set
            // of defaults below is written before anything is read.
            if(mainWindow.parts.GetStringData(LabelNo, PartsNo, 3)=="")
            {
                mainWindow.parts.SetPartsLocation(LabelNo, PartsNo, 0, 0, 48, 48);
                mainWindow.parts.SetStringData(LabelNo, PartsNo,2,      "4A");
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 3, 1, "Black","Black",0.5,0.5,0);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, 0);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, 48);
                mainWindow.parts.SetStringData(LabelNo, PartsNo, 6, "Wingdings");
                mainWindow.parts.SetStringData(LabelNo, PartsNo, 7, "00000000");
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 9, 0);
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 10, 1, "Gray", "Gray", 0.5, 0.5, 0);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 12, 0,0);
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 13, 1, "Red", "Red", 0.5, 0.5, 0);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 14, 1);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 15, 0, 0);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 16, 0,0,0,0);

            }
            // Slot 2 holds the character's code point as a hex string; for example the default
            // "4A" parses to 74.
            string ccStr0 = mainWindow.parts.GetStringData(LabelNo, PartsNo, 2);
            int ccDt = 0x20;
            try
            {
                ccDt = Convert.ToInt32(ccStr0, 16);
            }catch
            {
                // Any parse failure (an empty or non-hex string) falls back to 0x20.
                ccDt = 0x20;
            }
            textBox1.Text = char.ConvertFromUtf32(ccDt);


            color1.SetData();
            // A nonzero slot 4 turns off the font-size slider and turns on the width and height
            // boxes of posBox; zero does the reverse. CheckBox0_Click applies the same rule and
            // must stay in step with this.
            int iDa = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            checkBox0.IsChecked = iDa != 0;
            if (iDa==0)
            {
                slider1.IsEnabled = true;
                label1.Foreground = System.Windows.Media.Brushes.Black;
                posBox.sizeBox3.IsEnabled = false;
                posBox.sizeBox4.IsEnabled = false;
            }
            else
            {
                slider1.IsEnabled = false;
                label1.Foreground = System.Windows.Media.Brushes.DarkGray;
                posBox.sizeBox3.IsEnabled = true;
                posBox.sizeBox4.IsEnabled = true;
            }
            slider1.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);
            string fName = mainWindow.parts.GetStringData(LabelNo, PartsNo, 6);
            textBox1.FontFamily= new System.Windows.Media.FontFamily(fName);
            slider2.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);
            // Padding keeps the five style flags readable from a short or empty slot 7.
            string style = mainWindow.parts.GetStringData(LabelNo, PartsNo, 7) + "00000000";
            checkBox10.IsChecked = style[0] == '1';
            checkBox11.IsChecked = style[1] == '1';
            checkBox12.IsChecked = style[2] == '1';
            checkBox13.IsChecked = style[3] == '1';
            checkBox14.IsChecked = style[4] == '1';

            color2.SetData();

            // Slot 12 stores a pair of doubles that drive slider10 and slider11; slot 15 below
            // stores a second pair for slider5 and slider6.
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 12,out double X, out double Y);
            slider10.Value = X;
            slider11.Value = Y;

            color3.SetData();
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 15, out X, out Y);
            slider5.Value = X;
            slider6.Value = Y;


            // Restored only after the last control is set; the single EventSet that follows stands
            // for the whole load.
            interrupt = true;
            EventSet();

        }
        /// <summary>
        /// Adjusts the font-size limit to the current canvas width. For example, a width of 300
        /// gives a maximum of 360. A slider at 400 is coerced down to 360, so term (400) is larger
        /// and 360 is stored; a slider at 200 is unchanged and the method returns early.
        /// </summary>
        public void SetLocationMax()
        {
            //---- 位置 サイズ ----
            posBox.SetLocationMax();
            //---- 文字グループ ----
            LabelWidth = mainWindow.panel.canvas1.Width;
            double term = slider1.Value;
            slider1.Maximum = (int)(LabelWidth + 60);
            if (term <= slider1.Value) return;
            term = slider1.Value;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, term);
            EventSet();


        }
        /// <summary>
        /// Only when slot 4 is zero (manual font size) does it refresh slider1 from slot 5.
        /// interrupt is cleared around the assignment so the value is not written back.
        /// </summary>
        public void SetLocation()
        {
            //---- 位置 サイズ ----
            posBox.SetLocation();
            //---- 文字グループ ----

            if (mainWindow.parts.GetIntData(LabelNo, PartsNo, 4) == 0)
            {
                interrupt = false;
                slider1.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);
                interrupt = true;
            }
        }
        //-----------------------
        //            位置 サイズ
        //-----------------------
        private void PosBox_LocationChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            var InitialValueChangedEvent = new RoutedPropertyChangedEventArgs<int>(0, 0, LocationChangedEvent);
            this.RaiseEvent(InitialValueChangedEvent);
        }
        /// <summary>
        /// Any selection change only raises ValueChanged; nothing is stored here.
        /// </summary>
        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EventSet();
        }

        private void Color_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            EventSet();
        }

        /// <summary>
        /// Stores 1 or 0 in slot 4 from the check state and switches which size controls are
        /// enabled, matching the rule used in SetData.
        /// </summary>
        private void CheckBox0_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null) return;
            if (interrupt == false) return;
            int iData = 0;
            if (checkBox0.IsChecked == true) iData = 1;
            if(iData==0)
            {
                slider1.IsEnabled = true;
                label1.Foreground = System.Windows.Media.Brushes.Black;
                posBox.sizeBox3.IsEnabled = false;
                posBox.sizeBox4.IsEnabled = false;
            }
            else
            {
                slider1.IsEnabled = false;
                label1.Foreground = System.Windows.Media.Brushes.DarkGray;
                posBox.sizeBox3.IsEnabled = true;
                posBox.sizeBox4.IsEnabled = true;
            }
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, iData);
            EventSet();
        }

        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (interrupt == false) return;
            double fSize = e.NewValue;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, fSize);
            EventSet();
        }

        /// <summary>
        /// Rebuilds the 8-character style string in slot 7 from all five check boxes, whichever one
        /// was clicked. For example, checkBox10 and checkBox12 checked give "10100000", which
        /// SetData reads back position by position.
        /// </summary>
        private void CheckBox10_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null) return;
            if (interrupt == false) return;
            string ckStr1="0";
            string ckStr2 = "0";
            string ckStr3 = "0";
            string ckStr4 = "0";
            string ckStr5 = "0";
            if (checkBox10.IsChecked == true) ckStr1 = "1";
            if (checkBox11.IsChecked == true) ckStr2 = "1";
            if (checkBox12.IsChecked == true) ckStr3 = "1";
            if (checkBox13.IsChecked == true) ckStr4 = "1";
            if (checkBox14.IsChecked == true) ckStr5 = "1";
            string ckStr = ckStr1 + ckStr2 + ckStr3 + ckStr4 + ckStr5+"000";
            mainWindow.parts.SetStringData(LabelNo, PartsNo, 7, ckStr);


            EventSet();

        }

        /// <summary>
        /// Stores the slider's new value in slot 9.
        /// </summary>
        private void slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (interrupt == false) return;
            double fSize = e.NewValue;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 9, fSize);
            EventSet();

        }

        /// <summary>
        /// Reads both slider10 and slider11 instead of using e.NewValue, so either slider can fire
        /// it and slot 12 always gets the current pair.
        /// </summary>
        private void slider4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (interrupt == false) return;
            double fSize = slider10.Value;
            double fSize1 = slider11.Value;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 12, fSize,fSize1);
            EventSet();
        }

        /// <summary>
        /// Likewise, it stores slider5 and slider6 together as the pair in slot 15.
        /// </summary>
        private void slider5_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (interrupt == false) return;
            double fSize = slider5.Value;
            double fSize1 = slider6.Value;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 15, fSize, fSize1);
            EventSet();
        }

        /// <summary>
        /// Opens the character picker with the current font, code point and four filter flags. Only
        /// if the dialog returns true are the font, the hex code and the flags written back and
        /// ValueChanged raised.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string fName = mainWindow.parts.GetStringData(LabelNo, PartsNo, 6);
            SetPanel36_1 window = new SetPanel36_1();
            window.Owner = mainWindow;
            window.mainWindow = mainWindow;
            mainWindow.parts.GetIntData(LabelNo, PartsNo, 16, out int ck1, out int ck2, out int ck3, out int ck4);
            window.ck1 = ck1;
            window.ck2 = ck2;
            window.ck3 = ck3;
            window.ck4 = ck4;
            string ccStr0 = mainWindow.parts.GetStringData(LabelNo, PartsNo, 2);
            int ccDt = 0x20;
            try
            {
                // If parsing throws, the assignment never happens and ccDt keeps its 0x20 start
                // value.
                ccDt = Convert.ToInt32(ccStr0, 16);
            }
            catch
            {

            }
            window.code=ccDt;
            window.fontName = fName;
            var result = window.ShowDialog();
            if(result == true)
            {
                fName = window.fontName ;
                mainWindow.parts.SetStringData(LabelNo, PartsNo, 6, fName);
                textBox1.FontFamily = new System.Windows.Media.FontFamily(fName);
                textBox1.Text = char.ConvertFromUtf32(window.code);
                // The format writes uppercase hex without padding; for example 74 becomes "4A",
                // which the hex parse above reads back to the same number.
                string output = string.Format("{0:X}", window.code);
                mainWindow.parts.SetStringData(LabelNo, PartsNo, 2, output);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 16, window.ck1, window.ck2, window.ck3, window.ck4);
                EventSet();
            }

        }
    }
}
