/*
 * Edits one text part of type 31, 32 or 33 through the shared design in mainWindow.parts, with
 * each setting kept in a numbered item of that part. SetInitial must run first to fix the window,
 * label, part and type. SetData then writes default items for a fresh part, fills the controls and
 * ends by raising ValueChanged. While SetData or SetLocation fills controls, interrupt is false,
 * so most change handlers do not write values back; otherwise a handler stores its control's value
 * in its item and raises ValueChanged, which bubbles up to the listeners. Position changes from
 * posBox are passed on as LocationChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// SetPanel31.xaml の相互作用ロジック（縦書き 31、横書き 32、横書き時計回り 33 のテキスト）
    /// </summary>
    public partial class SetPanel31 : UserControl, SetPanelInterface
    {
        public MainWindow mainWindow;

        public int PartsNo { get; set; }
        public int LabelNo { get; set; }
        public int PartsType { get; set; }
        /// <summary>
        /// When true the change handlers write to the design. SetData and SetLocation set it false
        /// while loading controls and restore it afterwards.
        /// </summary>
        private bool interrupt = true;

        public SetPanel31()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="main">メインウィンドウオブジェクト</param>
        /// <param name="lable">ラベル番号</param>
        /// <param name="parts">部品番号</param>
        /// <param name="type">部品の種類 31, 32, 33</param>
        public void SetInitial(object main, int lable, int parts, int type)
        {
            // Only stores the addresses; nothing is read until SetData, and handlers that fire
            // before this find mainWindow null and return.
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
            , typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel31));

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private void EventSet()
        {
            // The old and new values are always 0, so listeners get no data from the event and
            // must read the part from the design.
            RoutedPropertyChangedEventArgs<int> newval = new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            RaiseEvent(newval);
        }

        /// <summary>
        /// 位置関係が変わったイベント
        /// </summary>
        public static readonly RoutedEvent LocationChangedEvent =
            EventManager.RegisterRoutedEvent("LocationChanged", RoutingStrategy.Bubble
            , typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel31));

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
            // The child controls are pointed at this part before interrupt is cleared, with the
            // three colour controls bound to items 3, 10 and 13.
            posBox.SetInitialData(mainWindow, LabelNo, PartsNo);
            color1.SetInitial(mainWindow, LabelNo, PartsNo, 3);
            font.SetInitial(mainWindow);
            color2.SetInitial(mainWindow, LabelNo, PartsNo, 10);
            color3.SetInitial(mainWindow, LabelNo, PartsNo, 13);

            interrupt = false;

            // 項目 3 が空なら新しい部品なので初期値を書く
            if (mainWindow.parts.GetStringData(LabelNo, PartsNo, 3) == "") // 初期化
            {
                // Defaults: a 100 by 100 frame at 0,0, the text, a black text brush, auto size,
                // size 32, a plain style, zero outline with a gray outline brush, zero spacing and
                // shadow with a red shadow brush, one line, zero transparency values and no font
                // filter.
                mainWindow.parts.SetPartsLocation(LabelNo, PartsNo, 0, 0, 100, 100);
                mainWindow.parts.SetBase64Data(LabelNo, PartsNo, 2, "テキスト");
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
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 14, 1);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 15, 0, 0);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 16, 0, 0, 0, 0);
            }

            // テキスト
            textBox1.Text = mainWindow.parts.GetBase64Data(LabelNo, PartsNo, 2);

            color1.SetData();

            // 枠に合わせる
            int data4 = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            checkBox0.IsChecked = data4 != 0;
            SizeEnable(data4);

            // 文字サイズ
            slider1.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);

            // フォント
            font.SelectIndex(mainWindow.parts.GetStringData(LabelNo, PartsNo, 6));
            FontEnable();

            // スタイル
            string style = mainWindow.parts.GetStringData(LabelNo, PartsNo, 7) + "00000000";
            checkBox10.IsChecked = style[0] == '1';
            checkBox11.IsChecked = style[1] == '1';
            checkBox12.IsChecked = style[2] == '1';
            checkBox13.IsChecked = style[3] == '1';
            checkBox14.IsChecked = style[4] == '1';
            // 英文回転（vrt2）は縦書きだけ
            checkBox12.Visibility = PartsType == 31 ? Visibility.Visible : Visibility.Collapsed;

            // 縁取り
            slider2.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);
            color2.SetData();

            // 文字の間隔: 縦書きは行間・字間、横書きは字間・行間
            labelPitch1.Content = PartsType == 32 ? "字間" : "行間";
            labelPitch2.Content = PartsType == 32 ? "行間" : "字間";
            double data1, data2, data3;
            // Item 11 holds three spacing values, loaded into slider5 to slider7 in the order
            // slider3_ValueChanged writes them.
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 11, out data1, out data2, out data3);
            slider5.Value = data1;
            slider6.Value = data2;
            slider7.Value = data3;

            // 影
            double d1, d2;
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 12, out d1, out d2);
            slider10.Value = d1;
            slider11.Value = d2;
            color3.SetData();

            // 透明度
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 15, out d1, out d2);
            slider8.Value = d1;
            slider9.Value = d2;

            // フォントの絞り込み
            int prn1, prn2, prn3, prn4;
            // Item 16 holds four flags. The first three set checkBox1 to checkBox3 and filter the
            // font list; the fourth is not shown.
            mainWindow.parts.GetIntData(LabelNo, PartsNo, 16, out prn1, out prn2, out prn3, out prn4);
            checkBox1.IsChecked = prn1 == 1;
            checkBox2.IsChecked = prn2 == 1;
            checkBox3.IsChecked = prn3 == 1;
            font.Filter(prn1, prn2, prn3, 0);

            // Handlers are re-enabled only after every control is loaded, and then one
            // ValueChanged tells listeners to read the part.
            interrupt = true;

            EventSet();
        }

        /// <summary>
        /// 座標の再表示
        /// </summary>
        public void SetLocationMax()
        {
            posBox.SetLocationMax();

            // Lowering Maximum makes WPF coerce a larger slider value down to it, so comparing
            // with the old value shows whether the size was cut.
            double oldData = slider1.Value;
            // The limit is the canvas width plus 60, truncated to an integer. A 200-wide canvas
            // caps the size at 260, and a stored 300 is saved as 260.
            slider1.Maximum = (int)(mainWindow.panel.canvas1.Width + 60);

            // 最大値で切り詰められたら、その大きさを保存する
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
            // 自動サイズのときは、枠の変更で文字サイズが変わる
            if (mainWindow.parts.GetIntData(LabelNo, PartsNo, 4) == 0)
            {
                interrupt = false;
                slider1.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);
                interrupt = true;
            }
        }

        // 自動サイズは文字サイズ、枠に合わせるときは幅と高さで決める
        private void SizeEnable(int data4)
        {
            // With 0 the font size slider is active and sizeBox3 and sizeBox4 of posBox are
            // disabled; any other value reverses this and greys label1.
            slider1.IsEnabled = data4 == 0;
            label1.Foreground = data4 == 0 ? System.Windows.Media.Brushes.Black : System.Windows.Media.Brushes.DarkGray;
            posBox.sizeBox3.IsEnabled = data4 != 0;
            posBox.sizeBox4.IsEnabled = data4 != 0;
        }

        // フォントにある機能だけ選べる（縦書きは vrt2, vhal, vpal、横書きは halt, palt）
        private void FontEnable()
        {
            // Type 31 tests the vertical feature sets and the other types the horizontal ones. A
            // box is enabled only when the selected font's set is present and non-empty; for vrt2
            // it needs more than 1024 entries.
            if (PartsType == 31)
            {
                checkBox12.IsEnabled = font.vrt2 != null && font.vrt2.Count > 1024;
                checkBox13.IsEnabled = font.vhal != null && font.vhal.Count != 0;
                checkBox14.IsEnabled = font.vpal != null && font.vpal.Count != 0;
            }
            else
            {
                checkBox13.IsEnabled = font.halt != null && font.halt.Count != 0;
                checkBox14.IsEnabled = font.palt != null && font.palt.Count != 0;
            }
        }

        private void PosBox_LocationChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            RoutedPropertyChangedEventArgs<int> newval = new RoutedPropertyChangedEventArgs<int>(0, 0, LocationChangedEvent);
            RaiseEvent(newval);
        }

        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            string text = textBox1.Text;
            mainWindow.parts.SetBase64Data(LabelNo, PartsNo, 2, text);
            // Item 14 gets the line count on every edit, so it always matches the stored text.
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 14, CheckLineSuu(text));
            EventSet();
        }

        private void Color_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            EventSet();
        }

        private void CheckBox0_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;

            // Writes 1 or 0 into item 4, the flag that SizeEnable and SetLocation test.
            int data1 = checkBox0.IsChecked == true ? 1 : 0;
            SizeEnable(data1);
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, data1);

            EventSet();
        }

        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, e.NewValue);
            EventSet();
        }

        private void Font_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // SetData の SelectIndex からも来るので、保存は interrupt に関係なく行う
            mainWindow.parts.SetStringData(LabelNo, PartsNo, 6, font.fontName);
            // The enabled style boxes are refreshed for the new font every time, including during
            // SetData.
            FontEnable();

            if (!interrupt) return;
            EventSet();
        }

        private void checkBox1_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            int p1 = checkBox1.IsChecked == true ? 1 : 0;
            int p2 = checkBox2.IsChecked == true ? 1 : 0;
            int p3 = checkBox3.IsChecked == true ? 1 : 0;
            font.Filter(p1, p2, p3, 0);
            // The three flags are stored with a fixed 0 as the fourth, matching the four values
            // SetData reads from item 16; no ValueChanged is raised here.
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 16, p1, p2, p3, 0);
        }

        private void CheckBox10_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;

            // 太字, 斜体, 英文回転, 半角, プロポ の順に 8 文字
            string value = "";
            foreach (CheckBox box in new[] { checkBox10, checkBox11, checkBox12, checkBox13, checkBox14 })
            {
                value += box.IsChecked == true ? "1" : "0";
            }
            // Five flags plus "000" give the eight characters of the default style; bold with
            // proportional gives 10001000.
            mainWindow.parts.SetStringData(LabelNo, PartsNo, 7, value + "000");

            EventSet();
        }

        private void slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 9, e.NewValue);
            EventSet();
        }

        // 文字の間隔 3 つをまとめて項目 11 に
        private void slider3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            // Reading all three sliders keeps item 11 at three fields in SetData's order,
            // whichever slider changed.
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 11, slider5.Value, slider6.Value, slider7.Value);
            EventSet();
        }

        // 影の位置 2 つをまとめて項目 12 に
        private void slider4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            // Writes both values in the order SetData loads them into slider10 and slider11.
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 12, slider10.Value, slider11.Value);
            EventSet();
        }

        // 文字と影の透明度をまとめて項目 15 に
        private void slider8_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (!interrupt) return;
            // The first value is for the text and the second for the shadow, matching slider8 and
            // slider9 in SetData.
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 15, slider8.Value, slider9.Value);
            EventSet();
        }

        /// <summary>
        /// 行数の計算
        /// </summary>
        private int CheckLineSuu(string text)
        {
            // Counts line feeds plus one: "" gives 1, "a\nb" gives 2, and a CR LF pair counts once
            // because only '\n' is tested.
            int suu = 1;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n') suu++;
            }
            return suu;
        }
    }
}
