/*
 * Edits the settings of one 「分冊」 part. It loads each numbered data slot of mainWindow.parts for
 * the record picked by LabelNo and PartsNo into sliders, check boxes, up-downs and the child
 * color, font and position controls, and writes each edit back to the same slot. SetInitial must
 * run first to fix the owner and record. SetData then seeds defaults on a record with no stored
 * data, fills the controls and raises ValueChanged. The interrupt flag is shared by all handlers:
 * while it is false they skip their writes, so programmatic loads do not echo back into the store.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace チケットクリエーター
{
    /// <summary>
    /// SetPanel56.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPanel56 : UserControl, SetPanelInterface
    {
        /// <summary>
        /// Owner whose parts store holds every setting this panel reads and writes; it stays null
        /// until SetInitial runs, and each handler returns early while it is null.
        /// </summary>
        public MainWindow mainWindow;
        /// <summary>
        /// Together with LabelNo, selects which record in mainWindow.parts every Get and Set call
        /// in this class addresses.
        /// </summary>
        public int PartsNo { get; set; }
        public int LabelNo { get; set; }
        public int PartsType { get; set; }

        /// <summary>
        /// Canvas width cached by SetLocationMax and used to size the range of slider1.
        /// </summary>
        double LabelWidth;

        /// <summary>
        /// True lets control handlers write to the store and raise events. SetData and SetLocation
        /// clear it around programmatic assignments so those assignments are not stored back as
        /// user edits.
        /// </summary>
        private bool interrupt = true;

        //-------------------------------------
        //
        // 「分冊」設定パネル
        //
        //-------------------------------------
        public SetPanel56()
        {
            // Handlers wired in XAML may fire during InitializeComponent, before SetInitial sets
            // mainWindow; their null checks cover that window.
            InitializeComponent();
        }
        /// <summary>
        /// Must be called before SetData. The cast throws if main is not a MainWindow.
        /// </summary>
        public void SetInitial(object main, int lable, int parts, int type)
        {
            // ---------------------初期設定---------------------
            mainWindow = (MainWindow)main;
            LabelNo = lable;
            PartsNo = parts;
            PartsType = type;
        }
        //--------------------------------------------
        // 変更されたイベント、直後
        //--------------------------------------------
        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
                                             typeof(RoutedPropertyChangedEventHandler<int>),
                                             typeof(SetPanel56));
        /// <summary>
        /// Bubbling event raised with old and new values of 0 after any committed setting change;
        /// listeners learn only that something changed, not what.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }
        private void EventSet()
        {
            // The 0, 0 values carry no meaning; the event itself is the signal.
            RoutedPropertyChangedEventArgs<int> myChangeEventArgs = new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            RaiseEvent(myChangeEventArgs);
        }
        //--------------------------------------------
        // 変更されたイベント、ドラッグ中
        //--------------------------------------------
        public static readonly RoutedEvent LocationChangedEvent =
            EventManager.RegisterRoutedEvent("LocationChanged", RoutingStrategy.Bubble,
                                             typeof(RoutedPropertyChangedEventHandler<int>),
                                             typeof(SetPanel56));
        /// <summary>
        /// Bubbling event raised while the position box is being dragged, forwarded from
        /// PosBox_LocationChanged.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<int> LocationChanged
        {
            add { AddHandler(LocationChangedEvent, value); }
            remove { RemoveHandler(LocationChangedEvent, value); }
        }
        /// <summary>
        /// Loads the record into the controls. Child controls are initialised first with the brush
        /// slot numbers they own (3, 10, 13), then defaults are written if needed, then each slot
        /// is read into its control.
        /// </summary>
        public void SetData()
        {
            posBox.SetInitialData(mainWindow, LabelNo, PartsNo);
            color1.SetInitial(mainWindow, LabelNo, PartsNo, 3);
            font.SetInitial(mainWindow);
            color2.SetInitial(mainWindow, LabelNo, PartsNo, 10);
            color3.SetInitial(mainWindow, LabelNo, PartsNo, 13);

            // Suppresses the handlers for the whole load; every control assignment below would
            // otherwise write back to the store and raise ValueChanged.
            this.interrupt = false;

            // A record with no string data in slot 3 is treated as new, and every slot this panel
            // uses is given a default, so the reads below have values.
            if (mainWindow.parts.GetStringData(LabelNo, PartsNo, 3) == "")
            {
                // 設定の初期化を行う
                mainWindow.parts.SetPartsLocation(LabelNo, PartsNo, 0, 0, 60, 100);
                mainWindow.parts.SetStringData(LabelNo, PartsNo, 2, "1/2");
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 3, 1, "Black", "Black", 0.5, 0.5, 0d);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, 0);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, 100);
                mainWindow.parts.SetStringData(LabelNo, PartsNo, 6, "ＭＳ Ｐゴシック");
                mainWindow.parts.SetStringData(LabelNo, PartsNo, 7, "00000000");
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 9, 0d);
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 10, 1, "Gray", "Gray", 0.5, 0.5, 0d);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 12, 0, 0);
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 13, 1, "Red", "Red", 0.5, 0.5, 0d);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 15, 0, 0);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 16, 0, 0, 0);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 17, 4, 0.5, 0.5, 0);
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 18, 4, 0.5, 0.5, 0);
            }

            //----編集テキスト
            string rowStr = mainWindow.parts.GetStringData(LabelNo, PartsNo, 2);
            // Slot 2 holds "a/b". For example, "1/2" gives row1 = 1 and row2 = 2, while "150/x"
            // gives 99 and 0, because a failed TryParse leaves 0. Text with no '/' leaves both at
            // 0.
            int row1 = 0;
            int row2 = 0;
            if (rowStr != "")
            {
                string[] array1 = rowStr.Split('/');
                if (array1.Length > 1)
                {
                    int.TryParse(array1[0], out row1);
                    if (row1 < 0) row1 = 0;
                    if (row1 > 99) row1 = 99;
                    int.TryParse(array1[1], out row2);
                    if (row2 < 0) row2 = 0;
                    if (row2 > 99) row2 = 99;
                }
            }
            // The clamp to 0..99 keeps the byte cast from wrapping.
            this.iUpDown1.Value = (byte)row1;
            this.iUpDown2.Value = (byte)row2;

            //----線の色
            this.color1.SetData();

            //----縦棒の表示
            int norowtitle = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            // Slot 4 is 0 or nonzero. A nonzero value checks checkBox0, disables slider1, greys
            // label1 and enables posBox size boxes 3 and 4; 0 does the reverse. CheckBox0_Click
            // repeats the same mapping.
            if (norowtitle == 0)
            {
                this.checkBox0.IsChecked = false;
            }
            else
            {
                this.checkBox0.IsChecked = true;
            }
            if (norowtitle == 0)
            {
                this.slider1.IsEnabled = true;
                this.label1.Foreground = Brushes.Black;
                posBox.sizeBox3.IsEnabled = false;
                posBox.sizeBox4.IsEnabled = false;

            }
            else
            {
                this.slider1.IsEnabled = false;
                this.label1.Foreground = Brushes.DarkGray;
                posBox.sizeBox3.IsEnabled = true;
                posBox.sizeBox4.IsEnabled = true;
            }

            //----縦棒の右上位置
            this.slider1.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);

            //---フォント
            string fontfamily = mainWindow.parts.GetStringData(LabelNo, PartsNo, 6);
            this.font.SelectIndex(fontfamily);

            // Padding with eight '0' characters keeps the index reads below in range even when
            // slot 7 is short or empty. A stored "1" becomes "100000000", which checks only
            // checkBox10.
            string text = mainWindow.parts.GetStringData(LabelNo, PartsNo, 7) + "00000000";
            if (text[0] == '1')
            {
                checkBox10.IsChecked = true;
            }
            else
            {
                checkBox10.IsChecked = false;
            }
            if (text[1] == '1')
            {
                checkBox11.IsChecked = true;
            }
            else
            {
                checkBox11.IsChecked = false;
            }

            //---HALT付、PALT付
            if (text[3] == '1')
            {
                checkBox13.IsChecked = true;
            }
            else
            {
                checkBox13.IsChecked = false;
            }
            if (text[4] == '1')
            {
                checkBox14.IsChecked = true;
            }
            else
            {
                checkBox14.IsChecked = false;
            }
            //---HALT付、PALT付ボックス有効判定
            if (font.halt.Count == 0)
            {
                checkBox13.IsEnabled = false;
            }
            else
            {
                checkBox13.IsEnabled = true;
            }
            if (font.palt.Count == 0)
            {
                checkBox14.IsEnabled = false;
            }
            else
            {
                checkBox14.IsEnabled = true;
            }
            slider2.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);

            //---行タイトルの色
            this.color2.SetData();

            double vx, vy;
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 12, out vx, out vy);
            slider10.Value = vx;
            slider11.Value = vy;

            //---枠線の色
            this.color3.SetData();
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 15, out vx, out vy);
            slider8.Value = vx;
            slider9.Value = vy;

            int bold, italic, underline;
            mainWindow.parts.GetIntData(LabelNo, PartsNo, 16, out bold, out italic, out underline);
            // Slot 16 holds bold, italic and underline as 1 or 0. Underline is passed to the font
            // filter but has no box of its own, so checkBox3 is always cleared.
            if (bold == 1) { this.checkBox1.IsChecked = true; }
            else { this.checkBox1.IsChecked = false; }
            if (italic == 1) { this.checkBox2.IsChecked = true; }
            else { this.checkBox2.IsChecked = false; }
            this.checkBox3.IsChecked = false;
            this.font.Filter(bold, italic, underline, 0);

            //--------------------------
            //---座標
            //--------------------------
            double row1x, row1y, row2x, row2y;
            // Slots 17 and 18 each hold two x, y points, bound to sliders 20–23 and 30–33 in that
            // order.
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 17, out row1x, out row1y, out row2x, out row2y);
            this.slider20.Value = row1x;
            this.slider21.Value = row1y;
            this.slider22.Value = row2x;
            this.slider23.Value = row2y;

            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 18, out row1x, out row1y, out row2x, out row2y);
            this.slider30.Value = row1x;
            this.slider31.Value = row1y;
            this.slider32.Value = row2x;
            this.slider33.Value = row2y;

            // Handlers resume only after every control holds the loaded value; then one
            // ValueChanged tells listeners the part is ready.
            this.interrupt = true;
            EventSet();
            return;
        }
        /// <summary>
        /// Call after the label canvas changes size. It limits slider1 to the canvas width plus 60,
        /// so a width of 200 gives a maximum of 260.
        /// </summary>
        public void SetLocationMax()
        {
            posBox.SetLocationMax();

            this.LabelWidth = mainWindow.panel.canvas1.Width;

            double rightX = this.slider1.Value;
            this.slider1.Maximum = (int)(this.LabelWidth + 60);

            // If the old value exceeded the new maximum, WPF has already coerced slider1.Value
            // down to it. That coerced value is stored in slot 5 so the store matches the slider,
            // for example 300 becomes 260.
            if (rightX > this.slider1.Value)
            {
                rightX = this.slider1.Value;
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, rightX);
                EventSet();
            }
        }
        public void SetLocation()
        {
            posBox.SetLocation();
            // Slider1 is only refreshed while slot 4 is 0, the state in which it is enabled. The
            // refresh is bracketed by interrupt so reloading it does not write slot 5 back.
            if (mainWindow.parts.GetIntData(LabelNo, PartsNo, 4) == 0)
            {
                this.interrupt = false;
                this.slider1.Value = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);
                this.interrupt = true;
            }
        }
        public void PosBox_LocationChanged(Object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            //----座標変更イベント、ドラッグ中
            RoutedPropertyChangedEventArgs<int> myChangeEventArgs = new RoutedPropertyChangedEventArgs<int>(0, 0, LocationChangedEvent);
            RaiseEvent(myChangeEventArgs);
        }
        /// <summary>
        /// Any change in a child color control is stored by that control itself; this panel only
        /// relays it as ValueChanged.
        /// </summary>
        public void Color_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            EventSet();
        }
        private void CheckBox0_Click(object sender, EventArgs e)
        {
            if (mainWindow == null) { return; }
            if (interrupt == false) { return; }

            //---縦棒の有無
            int type = 0;
            // The checked state is stored as 1 and unchecked as 0 in slot 4.
            if (checkBox0.IsChecked == true) { type = 1; }
            if (type == 0)
            {
                this.slider1.IsEnabled = true;
                this.label1.Foreground = Brushes.Black;
                posBox.sizeBox3.IsEnabled = false;
                posBox.sizeBox4.IsEnabled = false;
            }
            else
            {
                this.slider1.IsEnabled = false;
                this.label1.Foreground = Brushes.DarkGray;
                posBox.sizeBox3.IsEnabled = true;
                posBox.sizeBox4.IsEnabled = true;
            }
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, type);
            EventSet();
        }

        //---縦棒の右上位置
        private void Slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) { return; }
            if (interrupt == false) { return; }

            // Stores the right-top position of the vertical bar in slot 5 as soon as the slider
            // moves.
            double rightX = e.NewValue;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, rightX);
            EventSet();
        }

        /// <summary>
        /// Unlike the other handlers, this one has no null or interrupt guard before storing. It
        /// saves the font and updates the two box states even during SetData; only the ValueChanged
        /// raise waits for interrupt.
        /// </summary>
        private void Font_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            string fontfamily = font.fontName;
            mainWindow.parts.SetStringData(LabelNo, PartsNo, 6, fontfamily);

            //---HALT付、PALT付ボックス 有効判定
            if (font.halt.Count == 0)
            {
                checkBox13.IsEnabled = false;
            }
            else
            {
                checkBox13.IsEnabled = true;
            }
            if (font.palt.Count == 0)
            {
                checkBox14.IsEnabled = false;
            }
            else
            {
                checkBox14.IsEnabled = true;
            }

            if (interrupt == false) { return; }
            EventSet();
        }

        //---太字、斜体、アンダーライン
        private void CheckBox1_Click(object sender, EventArgs e)
        {
            if (mainWindow == null) { return; }
            if (interrupt == false) { return; }

            // Underline is always stored as 0, since no control here sets it. The font list is
            // re-filtered to match the new bold and italic choice.
            int bold = 0;
            int italic = 0;
            int underline = 0;
            if (checkBox1.IsChecked == true) { bold = 1; }
            if (checkBox2.IsChecked == true) { italic = 1; }
            this.font.Filter(bold, italic, underline, 0);
            mainWindow.parts.SetIntData(LabelNo, PartsNo, 16, bold, italic, underline);
        }

        //---HALT付、PALT付
        private void CheckBox10_Click(object sender, EventArgs e)
        {
            if (mainWindow == null) { return; }
            if (interrupt == false) { return; }

            // Rebuilds the whole slot 7 flag string from the boxes. Position 2 is always written
            // as '0' and three more '0' characters pad it to eight. For example, checkBox10 and
            // checkBox14 checked give "10001000".
            string wk1 = "0";
            string wk2 = "0";
            string wk3 = "0";
            string wk4 = "0";
            string wk5 = "0";

            if (checkBox10.IsChecked == true) { wk1 = "1"; }
            if (checkBox11.IsChecked == true) { wk2 = "1"; }
            if (checkBox13.IsChecked == true) { wk4 = "1"; }
            if (checkBox14.IsChecked == true) { wk5 = "1"; }
            string text = wk1 + wk2 + wk3 + wk4 + wk5 + "000";

            mainWindow.parts.SetStringData(LabelNo, PartsNo, 7, text);
            EventSet();
        }
        //---文字の間隔
        private void Slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) { return; }
            if (interrupt == false) { return; }

            double wk2 = e.NewValue;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 9, wk2);
            EventSet();
        }

        //---斜線の座標
        private void Slider4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) { return; }
            if (interrupt == false) { return; }

            // Writes the slider10 and slider11 pair into slot 12. Either slider's change rewrites
            // both values.
            double row1x = slider10.Value;
            double row1y = slider11.Value;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 12, row1x, row1y);
            EventSet();
        }

        //---枠内の座標
        private void Slider8_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) { return; }
            if (interrupt == false) { return; }

            // Both slider8 and slider9 are read, so either one's change stores the full pair into
            // slot 15.
            double row1x = slider8.Value;
            double row1y = slider9.Value;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 15, row1x, row1y);
            EventSet();
        }

        //---編集テキスト
        private void ByteUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (mainWindow == null) { return; }
            if (interrupt == false) { return; }

            // An empty up-down gives null, which is stored as 0. Values are clamped to 0..99 and
            // pushed back into the control so the display matches what is stored.
            int? row1 = this.iUpDown1.Value;
            if (row1 == null) { row1 = 0; }
            if (row1 < 0) { row1 = 0; }
            if (row1 > 99) { row1 = 99; }
            this.iUpDown1.Value = (byte)row1;

            int? row2 = this.iUpDown2.Value;
            if (row2 == null) { row2 = 0; }
            if (row2 < 0) { row2 = 0; }
            if (row2 > 99) { row2 = 99; }
            this.iUpDown2.Value = (byte)row2;

            // Stored in the same "a/b" form that SetData parses, for example "3/5".
            string value = row1.ToString() + "/" + row2.ToString();
            mainWindow.parts.SetStringData(LabelNo, PartsNo, 2, value);
            EventSet();
        }

        //--- 行タイトルの枠の座標
        private void Slider20_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) { return; }
            if (interrupt == false) { return; }

            // All four values are re-read so that moving any one of sliders 20–23 stores the
            // complete box into slot 17.
            double row1x1 = this.slider20.Value;
            double row1y1 = this.slider21.Value;
            double row1x2 = this.slider22.Value;
            double row1y2 = this.slider23.Value;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 17, row1x1, row1y1, row1x2, row1y2);
            EventSet();
        }
        //--- 行タイトルの枠の座標
        private void Slider30_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) { return; }
            if (interrupt == false) { return; }

            // Same as Slider20_ValueChanged, but for sliders 30–33 and slot 18.
            double row1x1 = this.slider30.Value;
            double row1y1 = this.slider31.Value;
            double row1x2 = this.slider32.Value;
            double row1y2 = this.slider33.Value;
            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 18, row1x1, row1y1, row1x2, row1y2);
            EventSet();
        }
    }
}
