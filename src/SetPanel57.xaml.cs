/*
 * Edits the stored settings of one numbered part. SetInitial records the main window and the label
 * and part indices, and it must run first because every handler uses them. SetData writes default
 * slots for a part whose slot 3 string is empty. It then loads each stored slot into the controls
 * and raises ValueChanged. Each control handler writes its value back to the matching
 * mainWindow.parts slot and usually raises ValueChanged. The interrupt flag, set false while
 * stored values are pushed into controls, stops those assignments from being written back.
 * Position changes from posBox are passed on as LocationChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// SetPanel57.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPanel57 : UserControl, SetPanelInterface
    {
        /// <summary>
        /// Stays null until SetInitial runs, and handlers that test it return early until then,
        /// because WPF may raise control events while InitializeComponent applies the XAML values.
        /// </summary>
        public MainWindow mainWindow;
        /// <summary>
        /// Canvas width cached by SetLocationMax; the font-size slider maximum is this value plus
        /// 60.
        /// </summary>
        private double LabelWidth;
        /// <summary>
        /// Line count of textBox1, computed in SetData and stored in int slot 14.
        /// </summary>
        private int lineCount;

        public int PartsNo { get; set; }
        public int LabelNo { get; set; }
        public int PartsType { get; set; }
        /// <summary>
        /// Starts true. SetData and SetLocation set it to false around their control assignments,
        /// so the guarded handlers skip the store and the event.
        /// </summary>
        private bool interrupt = true;

        public SetPanel57()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="main">メインウィンドウオブジェクト</param>
        /// <param name="lable">ラベル番号</param>
        /// <param name="parts">部品番号</param>
        /// <param name="type">呼び出し分</param>
        public void SetInitial(object main, int lable, int parts, int type)
        {
            // The cast throws if main is not a MainWindow.
            mainWindow = (MainWindow)main;
            LabelNo = lable;
            PartsNo = parts;
            PartsType = type;
        }

        /// <summary>
        ///  値が変わったイベント
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent =
EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble
, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel57));

        /// <summary>
        /// Raised through EventSet after an edit. Its arguments always carry 0 and 0, so listeners
        /// must re-read the part data rather than rely on the arguments.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private void EventSet()
        {
            RoutedPropertyChangedEventArgs<int> newval = new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            RaiseEvent(newval);
        }

        /// <summary>
        /// 位置関係が変わったイベント
        /// </summary>
        public static readonly RoutedEvent LocationChangedEvent =
        EventManager.RegisterRoutedEvent("LocationChanged", RoutingStrategy.Bubble
        , typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel57));

        /// <summary>
        /// Raised only from PosBox_LocationChanged.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<int> LocationChanged
        {
            add { AddHandler(LocationChangedEvent, value); }
            remove { RemoveHandler(LocationChangedEvent, value); }
        }

        /// <summary>
        /// 部品選択時の画面初期
        /// </summary>
        public void SetData()
        {
            // The three colour editors receive slot numbers 3, 10 and 13, the same slots that
            // receive brush defaults below.
            posBox.SetInitialData(mainWindow, LabelNo, PartsNo);
            color1.SetInitial(mainWindow, LabelNo, PartsNo, 3);
            font.SetInitial(mainWindow);
            color2.SetInitial(mainWindow, LabelNo, PartsNo, 10);
            color3.SetInitial(mainWindow, LabelNo, PartsNo, 13);

            interrupt = false;

            // An empty slot 3 string marks a part that has not been set up. Every slot this panel
            // reads then gets a default, for example font size 32 in slot 5, style "00000000" in
            // slot 7, and 3 digits, start 1 and format 0 in slot 17.
            if (mainWindow.parts.GetStringData(LabelNo, PartsNo, 3) == "") // 初期化
            {
                mainWindow.parts.SetPartsLocation(LabelNo, PartsNo, 0, 0, 0, 100);
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 3, 1, "Black", "Black", 0.5, 0.5, 0);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, 0);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, 32);
                mainWindow.parts.SetStringData(LabelNo, PartsNo, 6, "ＭＳ Ｐゴシック");
                mainWindow.parts.SetStringData(LabelNo, PartsNo, 7, "00000000"); // スタイル
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 9, 0);
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 10, 1, "Gray", "Gray", 0.5, 0.5, 0);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 11, 0, 0, 0);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 12, 0, 0);
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 13, 1, "Red", "Red", 0.5, 0.5, 0);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 15, 0, 0);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 16, 0, 0, 0, 0);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 17, 3, 1, 0);

            }

            // 一行
            int mojiSuu = 3;
            int startNo = 1;
            int format = 0;
            mainWindow.parts.GetIntData(LabelNo, PartsNo, 17, out mojiSuu, out startNo, out format);
            // Slot 17 holds digit count, start number and format; a digit count outside 2..5 is
            // shown as 5, matching setText.
            if (mojiSuu < 2 || mojiSuu > 5) mojiSuu = 5;
            // With interrupt false, the handlers fired by these assignments return without storing
            // anything.
            slider12.Value = mojiSuu;
            this.startNo.Value = startNo;
            comboBox1.SelectedIndex = format;


            // カウント
            lineCount = CheckLineSuu(textBox1.Text);
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 14, lineCount);

            color1.SetData();

            // 自動
            int data5 = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            // A nonzero slot 4 checks the box, disables and greys the size slider, and enables
            // posBox's size boxes 3 and 4. Zero does the reverse, the same switch CheckBox0_Click
            // makes.
            checkBox0.IsChecked = data5 != 0;
            if (data5 == 0)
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
            // 文字サイズ
            slider1.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);

            // フォント
            string fontName = mainWindow.parts.GetStringData(LabelNo, PartsNo, 6);

            font.SelectIndex(fontName);

            // スタイル
            string style = mainWindow.parts.GetStringData(LabelNo, PartsNo, 7) + "00000000";
            checkBox10.IsChecked = style[0] == '1';
            checkBox11.IsChecked = style[1] == '1';
            // checkBox12 is hidden, and bit 2 of the stored style is not loaded into it.
            checkBox12.Visibility = Visibility.Collapsed;
            checkBox13.IsChecked = style[3] == '1';
            checkBox14.IsChecked = style[4] == '1';

            // These two boxes are usable only when the selected font's halt or palt collection is
            // non-empty.
            checkBox13.IsEnabled = font.halt.Count != 0;
            checkBox14.IsEnabled = font.palt.Count != 0;

            // 行間スライダー
            slider2.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);

            // シャドー
            color2.SetData();
            double data1, data2, data3;
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 11, out data1, out data2, out data3);
            slider5.Value = data1;
            slider6.Value = data2;
            slider7.Value = data3;

            // 2重線
            double d1, d2;
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 12, out d1, out d2);
            slider10.Value = d1;
            slider11.Value = d2;
            color3.SetData();

            // 立体表示
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 15, out d1, out d2);
            slider8.Value = d1;
            slider9.Value = d2;

            // 連番&印刷制御
            int prn1, prn2, prn3, prn4;
            mainWindow.parts.GetIntData(LabelNo, PartsNo, 16, out prn1, out prn2, out prn3, out prn4);
            checkBox1.IsChecked = prn1 == 1;
            checkBox2.IsChecked = prn2 == 1;
            checkBox3.IsChecked = prn3 == 1;
            // The font list is filtered by the three stored flags, and the fourth argument is
            // always 0.
            font.Filter(prn1, prn2, prn3, 0);


            // Handlers are re-enabled before setText and EventSet, neither of which depends on the
            // flag.
            interrupt = true;

            setText();

            EventSet();
        }

        /// <summary>
        /// 座標の再表示
        /// </summary>
        public void SetLocationMax()
        {
            // posBox refreshes its own limits before the size slider's maximum is recomputed.
            posBox.SetLocationMax();

            LabelWidth = mainWindow.panel.canvas1.Width;
            double oldData = slider1.Value;
            // The maximum is truncated to an integer, so a canvas width of 400.7 gives 460.
            slider1.Maximum = (int)(LabelWidth + 60);

            // Setting Maximum below the current value makes the WPF Slider coerce Value down. This
            // comparison detects the coercion, stores the clamped size in slot 5 and notifies
            // listeners.
            if (oldData > slider1.Value)
            {
                oldData = slider1.Value;
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, oldData);
                EventSet();
            }
        }

        public void SetLocation()
        {
            posBox.SetLocation();
            // The slider shows the stored size only when slot 4 is zero. The flag is toggled so
            // this assignment is not written back.
            if (mainWindow.parts.GetIntData(LabelNo, PartsNo, 4) == 0)
            {
                interrupt = false;
                slider1.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);
                interrupt = true;
            }
        }

        private void PosBox_LocationChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // Passes the posBox change outward as this control's own LocationChanged, again with
            // zero arguments.
            RoutedPropertyChangedEventArgs<int> newval = new RoutedPropertyChangedEventArgs<int>(0, 0, LocationChangedEvent);
            RaiseEvent(newval);
        }

        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
        }

        private void Color_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // Any change in the three colour editors only triggers a refresh, because those
            // editors were given their slot numbers in SetData.
            EventSet();
        }

        private void CheckBox0_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;

            int data1 = 0;
            if (checkBox0.IsChecked == true) data1 = 1;
            // The same enable and disable switch as in SetData, applied before slot 4 is stored.
            if (data1 == 0)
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
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, data1);

            EventSet();
        }

        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            double size = e.NewValue;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, size);
            EventSet();
        }

        private void Font_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // The font name is stored in slot 6 before the interrupt check, so a selection made
            // during SetData also writes slot 6. Only the event is suppressed at that point.
            string size = font.fontName;
            mainWindow.parts.SetStringData(LabelNo, PartsNo, 6, size);

            // Recomputed for each font change, because halt and palt support depends on the chosen
            // font.
            checkBox13.IsEnabled = font.halt.Count != 0;
            checkBox14.IsEnabled = font.palt.Count != 0;

            if (!interrupt) return;
            EventSet();
        }

        private void checkBox1_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            int p1 = 0;
            int p2 = 0;
            int p3 = 0;
            int p4 = 0;
            if (checkBox1.IsChecked == true) p1 = 1;
            if (checkBox2.IsChecked == true) p2 = 1;
            if (checkBox3.IsChecked == true) p3 = 1;
            p4 = 0;
            // The font list is filtered again and slot 16 is stored, but no ValueChanged is raised
            // here.
            font.Filter(p1, p2, p3, p4);
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 16, p1, p2, p3, p4);
        }

        private void CheckBox10_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;

            string value1 = "0";
            string value2 = "0";
            string value3 = "0";
            string value4 = "0";
            string value5 = "0";
            string value;

            if (checkBox10.IsChecked == true) value1 = "1";
            if (checkBox11.IsChecked == true) value2 = "1";
            if (checkBox12.IsChecked == true) value3 = "1";
            if (checkBox13.IsChecked == true) value4 = "1";
            if (checkBox14.IsChecked == true) value5 = "1";

            // Five flag characters plus "000" give eight characters, the same length as the
            // default. With only checkBox10 checked the value is "10000000".
            value = value1 + value2 + value3 + value4 + value5 + "000";

            mainWindow.parts.SetStringData(LabelNo, PartsNo, 7, value);

            EventSet();
        }

        private void slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            double size = e.NewValue;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 9, size);
            EventSet();
        }

        private void slider3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            // All three shadow sliders are read instead of e.NewValue, so the whole triple in slot
            // 11 is stored whichever slider moved.
            double v1 = slider5.Value;
            double v2 = slider6.Value;
            double v3 = slider7.Value;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 11, v1, v2, v3);
            EventSet();
        }

        private void slider4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            // The two double-line sliders are stored together as a pair in slot 12.
            double v1 = slider10.Value;
            double v2 = slider11.Value;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 12, v1, v2);
            EventSet();
        }

        private void slider8_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            // Both values go to slot 15 together, read from the sliders rather than from e.
            double v1 = slider8.Value;
            double v2 = slider9.Value;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 15, v1, v2);
            EventSet();
        }

        /// <summary>
        /// 改行の数の計算
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private int CheckLineSuu(string text)
        {
            // The count starts at 1 and each '\n' adds one, so "" gives 1 and "a\nb\n" gives 3. A
            // "\r\n" pair counts once.
            int suu = 1;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n') suu++;
            }

            return suu;
        }

        private void slider12_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;

            int mojiSuu = (int)slider12.Value;
            // A slider value outside 2 to 5 is stored as 3.
            if (mojiSuu < 2 || mojiSuu > 5) mojiSuu = 3;

            int mSuu = 3;
            int sNo = 1;
            int format = 0;
            mainWindow.parts.GetIntData(LabelNo, PartsNo, 17, out mSuu, out sNo, out format);
            // The start number is cut down to the new digit count by taking the remainder. With 4
            // digits, 12345 becomes 2345, and with 2 digits, 150 becomes 50.
            if (mojiSuu == 2) sNo %= 100; else if (mojiSuu == 3) sNo %= 1000; else if (mojiSuu == 4) sNo %= 10000; else if (mojiSuu == 5) sNo %= 100000;
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 17, mojiSuu, sNo, format);

            // The digit count sets the length of the displayed text, so the text is rebuilt before
            // listeners are notified.
            setText();

            EventSet();
        }

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;


            int format = comboBox1.SelectedIndex;
            // An index outside 0 to 4, including -1 when nothing is selected, is stored as 0.
            if (format < 0 || format > 4) format = 0;

            int mSuu = 3;
            int sNo = 1;
            int p = 0;
            mainWindow.parts.GetIntData(LabelNo, PartsNo, 17, out mSuu, out sNo, out p);
            // The digit count and start number are kept, and only the format is replaced.
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 17, mSuu, sNo, format);

            EventSet();
        }

        private void setText()
        {
            int mSuu = 3;
            int p = 1;
            int format = 0;
            mainWindow.parts.GetIntData(LabelNo, PartsNo, 17, out mSuu, out p, out format);
            // An out-of-range count becomes 5, matching the slider clamp in SetData.
            if (mSuu < 2 || mSuu > 5) mSuu = 5;
            // Takes the first mSuu characters of "99999", so 3 gives "999". This string is both
            // shown in textBox1 and stored as string slot 2.
            string NoBaansu = "99999".Substring(0, mSuu);
            textBox1.Text = NoBaansu;
            mainWindow.parts.SetStringData(LabelNo, PartsNo, 2, NoBaansu);
        }

        private void Integer3UpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            int val = 0;
            try
            {
                // A null value is first set to 0. If the cast throws, the empty catch leaves val
                // at 0.
                if (this.startNo.Value == null) this.startNo.Value = 0;
                val = (int)(this.startNo.Value);
            }
            catch { }
            int mSuu = 3, p = 1, format = 0;
            mainWindow.parts.GetIntData(LabelNo, PartsNo, 17, out mSuu, out p, out format);
            // Only the start number in slot 17 is replaced, and no ValueChanged is raised.
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 17, mSuu, val, format);
        }
    }
}
