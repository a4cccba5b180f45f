/*
 * A WPF panel that edits one barcode part, stored in mainWindow.parts under the pair (LabelNo,
 * PartsNo) and spread over numbered data slots 2 to 10. SetInitial must run before SetData,
 * because SetData and every handler read mainWindow and those two numbers. SetData fills in
 * default slot values for a new part, then copies the stored values into the controls while the
 * interrupt flag blocks the change handlers. After that, each control handler writes its new value
 * back to its slot and raises ValueChanged. Location changes from the position box are passed on
 * as LocationChanged instead.
 */
using System.Windows.Controls;
using System.Windows;

namespace チケットクリエーター
{
    /// <summary>
    /// SetPanel41.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPanel41 : UserControl , SetPanelInterface
    {
        /// <summary>
        /// Set only through SetInitial; while it is null the control handlers return early, so
        /// changes made before setup are never stored.
        /// </summary>
        public MainWindow mainWindow;
        /// <summary>
        /// Both routed events bubble and carry old and new values of 0, so a listener learns only
        /// that something changed, not what or by how much.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            name: "ValueChanged", routingStrategy: RoutingStrategy.Bubble,
            handlerType: typeof(RoutedPropertyChangedEventHandler<int>), ownerType: typeof(SetPanel41));
        public static readonly RoutedEvent LocationChangedEvent = EventManager.RegisterRoutedEvent(
            name: "LocationChanged", routingStrategy: RoutingStrategy.Bubble,
            handlerType: typeof(RoutedPropertyChangedEventHandler<int>), ownerType: typeof(SetPanel41));

        public int PartsNo { get; set; }
        public int LabelNo { get; set; }
        public int PartsType { get; set; }
        /// <summary>
        /// When false, the handlers ignore control changes. SetData clears it while loading so that
        /// assigning stored values to the controls is not written back to the slots and does not
        /// raise ValueChanged once per control.
        /// </summary>
        private bool interrupt = true;

        public SetPanel41()
        {
            InitializeComponent();
        }
        public void SetInitial(object main, int lable, int parts, int type)
        {
            this.mainWindow = (MainWindow)main;
            this.LabelNo = lable;
            this.PartsNo = parts;
            this.PartsType = type;
        }
        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { this.AddHandler(ValueChangedEvent, value); }
            remove { this.RemoveHandler(ValueChangedEvent, value); }
        }
        /// <summary>
        /// Raises ValueChanged with dummy 0/0 values. Callers use it after they store a value, so
        /// listeners see the updated slots.
        /// </summary>
        private void EventSet()
        {
            RoutedPropertyChangedEventArgs<int> arg = new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            this.RaiseEvent(arg);
        }
        public event RoutedPropertyChangedEventHandler<int> LocationChanged
        {
            add { this.AddHandler(LocationChangedEvent, value); }
            remove { this.RemoveHandler(LocationChangedEvent, value); }
        }
        public void SetData()
        {
            interrupt = false;
            this.posBox.SetInitialData(this.mainWindow, this.LabelNo, this.PartsNo);
            this.color1.SetInitial(this.mainWindow, this.LabelNo, this.PartsNo, 5);
            font.SetInitial(this.mainWindow);

            // An empty string in slot 2 marks a part that has never been set up. All slots this
            // panel reads are then seeded before any are read: location (0, 0, 170, 100), type 1,
            // text "1234", and the listed brush, size, font, flag and slider values.
            if (this.mainWindow.parts.GetStringData(LabelNo, PartsNo, 2) == "")
            {
                this.mainWindow.parts.SetPartsLocation(LabelNo, PartsNo, 0, 0, 170, 100);
                this.mainWindow.parts.SetIntData(LabelNo, PartsNo, 2, 1);
                this.mainWindow.parts.SetBase64Data(LabelNo, PartsNo, 3, "1234");
                this.mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, 1);
                this.mainWindow.parts.SetBrushData(LabelNo, PartsNo, 5, 1,
                    "Black", "Black", 0.5, 0.5, 0);
                this.mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 6, 32);
                this.mainWindow.parts.SetStringData(LabelNo, PartsNo, 7, "ＭＳ Ｐゴシック");
                this.mainWindow.parts.SetStringData(LabelNo, PartsNo, 8, "00000000");
                this.mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 9, 0);
            }
            int bar = this.mainWindow.parts.GetIntData(LabelNo, PartsNo, 2);
            // The value is assigned as a string because ComboBox1_SelectionChanged casts
            // SelectedValue back to string before parsing it.
            this.comboBox1.SelectedValue = bar.ToString();
            string text = this.mainWindow.parts.GetBase64Data(LabelNo, PartsNo, 3);
            this.textbox.Text = text;
            this.slider1.Value = this.mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            this.color1.SetData();
            Code_description(bar, this.textBlock1);
            this.slider2.Value = this.mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 6);
            string fontName = this.mainWindow.parts.GetStringData(LabelNo, PartsNo, 7);
            this.font.SelectIndex(fontName);

            // Slot 8 can be shorter than the fields read here, so eight zeros are appended to make
            // st[0] to st[4] always indexable; an empty or short value reads as unchecked.
            string st = this.mainWindow.parts.GetStringData(LabelNo, PartsNo, 8) + "00000000";
            this.checkBox10.IsChecked = st[0] == '1';
            this.checkBox11.IsChecked = st[1] == '1';
            this.checkBox12.IsChecked = st[2] == '1';
            this.checkBox13.IsChecked = st[3] == '1';
            this.checkBox14.IsChecked = st[4] == '1';
            int t1, t2, t3, t4;
            this.mainWindow.parts.GetIntData(LabelNo, PartsNo, 10, out t1, out t2, out t3, out t4);
            this.checkBox1.IsChecked = t1 == 1;
            this.checkBox2.IsChecked = t2 == 1;
            this.checkBox3.IsChecked = t3 == 1;
            // The fourth stored flag is overwritten with 0 before filtering, matching
            // CheckBox1_Click, which also always passes 0 in that position.
            t4 = 0;
            this.font.Filter(t1, t2, t3, t4);
            double m = this.mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);
            this.slider23.Value = m;

            // The flag is restored before EventSet, so the single event after loading reaches
            // listeners, and later user edits are stored again.
            interrupt = true;
            EventSet();
        }
        /// <summary>
        /// Lets the position box apply its maximum location, then raises ValueChanged. SetLocation
        /// below raises nothing itself.
        /// </summary>
        public void SetLocationMax()
        {
            this.posBox.SetLocationMax();
            EventSet();
        }
        public void SetLocation()
        {
            this.posBox.SetLocation();
        }
        /// <summary>
        /// Forwards the position box's location change as this panel's own LocationChanged event.
        /// </summary>
        private void PosBox_LocationChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            RoutedPropertyChangedEventArgs<int> arg = new RoutedPropertyChangedEventArgs<int>(0, 0, LocationChangedEvent);
            this.RaiseEvent(arg);
        }

        private void ComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.mainWindow == null) { return; }
            if (!interrupt) { return; }
            if (this.comboBox1.SelectedIndex < 0) { return; }

            string str = (string)this.comboBox1.SelectedValue;
            if (str == null) { return; }
            int value;
            // If the text does not parse, TryParse leaves value at 0, and 0 is stored. Example:
            // "7" stores 7 in slot 2 and shows the JAN-13 description.
            int.TryParse(str, out value);

            this.mainWindow.parts.SetIntData(LabelNo, PartsNo, 2, value);
            Code_description(value, this.textBlock1);
            EventSet();
        }
        private void Textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.mainWindow == null) { return; }
            if (!interrupt) { return; }
            string value = this.textbox.Text;
            this.mainWindow.parts.SetBase64Data(LabelNo, PartsNo, 3, value);
            EventSet();
        }
        private void Color_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            EventSet();
        }
        private void Slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.mainWindow == null) { return; }
            if (!interrupt) { return; }
            // The cast truncates toward zero, so a slider value of 2.9 is stored as 2.
            int size = (int)e.NewValue;
            this.mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, size);
            EventSet();
        }
        /// <summary>
        /// Clears the text first, so any type not listed, such as 13 or 15, leaves the block empty.
        /// Some pairs of type numbers, such as 1 and 2, show the same text. Static, so it depends
        /// on nothing but its arguments.
        /// </summary>
        public static void Code_description(int type, TextBlock textBlock1)
        {

            textBlock1.Text = "";
            if ((type == 1) || (type == 2))
            {
                textBlock1.Text = "CODE39 : 数字とアルファベット（A～Z)、記号（一,＋,／,％,＄,.,スペース) ";
            }
            if (type == 3)
            {
                textBlock1.Text = "CODE93 : 数字とアルファベット（A～Z)、記号（一,＋,／,％,＄,.,スペース) ";
            }
            if (type == 4)
            {
                textBlock1.Text = "CODE128 : アスキーコード128文字全てをバーコード化することができます";
            }
            if ((type == 5) || (type == 6))
            {
                textBlock1.Text = "CODE11 : 数字、ー（ハイフン） ";
            }
            if (type == 7)
            {
                textBlock1.Text = "JAN-13 数字（0 ～ 9）のみ 12桁 ";
            }
            if (type == 8)
            {
                textBlock1.Text = "JAN-8 : 数字（0 ～ 9）のみ 7桁 ";
            }
            if ((type == 9) || (type == 10))
            {
                textBlock1.Text = "Code25Standard : 数字、ー（ハイフン） ";
            }
            if ((type == 11) || (type == 12))
            {
                textBlock1.Text = "ITF : 数字（0 ～ 9） ";
            }
            if (type == 14)
            {
                textBlock1.Text = "QRコード: 2D";
            }
            if ((type == 20) || (type == 21))
            {
                textBlock1.Text = "NW-7 : 数字と記号（－,＄,：,／,．,＋）、スタート・ストップコード(A～D) ";
            }
        }

        private void Slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.mainWindow == null) { return; }
            if (!interrupt) { return; }
            double size = e.NewValue;
            this.mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 6, size);
            EventSet();
        }
        /// <summary>
        /// The font name is stored and the checkbox states updated before the interrupt check, so
        /// this also runs during SetData.
        /// </summary>
        private void Font_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            string name = this.font.fontName;
            this.mainWindow.parts.SetStringData(LabelNo, PartsNo, 7, name);
            // For parts of type 31 the three checkboxes depend on the vrt2, vhal and vpal lists.
            // For other types only checkBox13 and checkBox14 change, based on halt and palt, and
            // checkBox12 keeps its current state.
            if (PartsType == 31)
            {
                this.checkBox12.IsEnabled = (this.font.vrt2.Count > 1024);
                this.checkBox13.IsEnabled = (this.font.vhal.Count != 0);
                this.checkBox14.IsEnabled = (this.font.vpal.Count != 0);
            }
            else
            {
                this.checkBox13.IsEnabled = (this.font.halt.Count != 0);
                this.checkBox14.IsEnabled = (this.font.palt.Count != 0);
            }
            if (!interrupt) { return; }
            EventSet();
        }

        /// <summary>
        /// Reads all three checkboxes, whichever was clicked, and turns each into 1 or 0. The font
        /// list is filtered with these flags, and they are stored in slot 10 with the fourth flag
        /// fixed at 0. No ValueChanged is raised here.
        /// </summary>
        private void CheckBox1_Click(object sender, RoutedEventArgs e)
        {
            if (this.mainWindow == null) { return; }
            if (!interrupt) { return; }
            int value1 = 0;
            int value2 = 0;
            int value3 = 0;
            int value4 = 0;
            if (this.checkBox1.IsChecked == true)
            {
                value1 = 1;
            }
            if (this.checkBox2.IsChecked == true)
            {
                value2 = 1;
            }
            if (this.checkBox3.IsChecked == true)
            {
                value3 = 1;
            }
            value4 = 0;
            this.font.Filter(value1, value2, value3, 0);
            this.mainWindow.parts.SetIntData(LabelNo, PartsNo, 10, value1, value2, value3, value4);
        }

        /// <summary>
        /// Rebuilds the whole eight-character slot 8 string from the five checkboxes, in the order
        /// SetData reads it, and pads it with "000". Example: only checkBox10 and checkBox12
        /// checked gives "10100000".
        /// </summary>
        private void CheckBox10_Click(object sender, RoutedEventArgs e)
        {
            if (this.mainWindow == null) { return; }
            if (!interrupt) { return; }

            string st1 = "0";
            string st2 = "0";
            string st3 = "0";
            string st4 = "0";
            string st5 = "0";
            if (this.checkBox10.IsChecked == true)
            {
                st1 = "1";
            }
            if (this.checkBox11.IsChecked == true)
            {
                st2 = "1";
            }
            if (this.checkBox12.IsChecked == true)
            {
                st3 = "1";
            }
            if (this.checkBox13.IsChecked == true)
            {
                st4 = "1";
            }
            if (this.checkBox14.IsChecked == true)
            {
                st5 = "1";
            }
            string str = st1 + st2 + st3 + st4 + st5 + "000";
            this.mainWindow.parts.SetStringData(LabelNo, PartsNo, 8, str);
            EventSet();
        }

        private void Slider20_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.mainWindow == null) { return; }
            if (!interrupt) { return; }
            // The value comes from slider23 rather than from the event arguments, and it is stored
            // in slot 9, the slot SetData loads into slider23.
            double size = slider23.Value;
            this.mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 9, size);
            EventSet();
        }
    }
}
