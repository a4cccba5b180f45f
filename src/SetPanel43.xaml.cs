/*
 * Edits one part record in mainWindow.parts through a text box, two color pickers and two radio
 * button groups. SetInitial binds the window and indices. SetData writes defaults when slot 2 is
 * empty, copies the slots into the controls with the interrupt flag cleared, then raises
 * ValueChanged once. Handlers write changes back to slots 2, 3 and 4 and raise ValueChanged;
 * posBox changes come out as LocationChanged.
 */
using System.Windows;
using System.Windows.Controls;


namespace チケットクリエーター
{
    /// <summary>
    /// SetPanel43.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPanel43 : UserControl, SetPanelInterface
    {
        /// <summary>
        /// Set only by SetInitial. Textbox_TextChanged returns while it is null, but the radio
        /// handlers use it without a check.
        /// </summary>
        public MainWindow mainWindow;
      
        public int PartsNo { get; set; }
        public int LabelNo { get; set; }
        public int PartsType { get; set; }

        public SetPanel43()
        {
            InitializeComponent();
        }
        public void SetInitial(object main, int lable, int parts, int type)
        {
            mainWindow = (MainWindow)main;
            LabelNo = lable;
            PartsNo = parts;
            PartsType = type;
        }
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel43));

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
        private void EventSet()
        {
            // Both values are 0; the event only signals that the record changed.
            RoutedPropertyChangedEventArgs<int> arg = new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            this.RaiseEvent(arg);

        }

        /// <summary>
        /// Cleared only inside SetData, so filling the text box there does not write back.
        /// Radio_Click and Radio10_Click do not test it.
        /// </summary>
        private bool interrupt = true;

        public static readonly RoutedEvent LocationChangedEvent = EventManager.RegisterRoutedEvent("LocationChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel43));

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
            color2.SetInitial(mainWindow, LabelNo, PartsNo, 6);

            // A new record gets location 0,0,100,100, value 0 in slot 2, text "123456" in slot 3
            // and 1 in slot 4. It also gets a black brush in slot 5 and a white brush in slot 6,
            // the slots given to color1 and color2.
            if (mainWindow.parts.GetStringData(LabelNo, PartsNo, 2) == "")
            {
                //新規挿入
                mainWindow.parts.SetPartsLocation(LabelNo, PartsNo, 0, 0, 100, 100);
                mainWindow.parts.SetIntData(LabelNo, PartsNo, 2, 0);

                mainWindow.parts.SetBase64Data(LabelNo, PartsNo, 3, "123456");

                mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, 1);

                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 5, 1, "Black", "Black", 0.5, 0.5, 0);
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, 6, 1, "White", "White", 0.5, 0.5, 0);
            }

            string text = mainWindow.parts.GetBase64Data(LabelNo, PartsNo, 3);
            textbox.Text = text;

            int a = mainWindow.parts.GetIntData(LabelNo, PartsNo, 2);
            // Stored values outside 0 to 2 fall back to 0, so a stored 7 checks only Radio10.
            if (a < 0 || a > 2) a = 0;
            Radio10.IsChecked = a == 0;
            Radio11.IsChecked = a == 1;
            Radio12.IsChecked = a == 2;

            a = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            // Slot 4 chooses among Radio0 to Radio3; values below 0 or above 4 are reset to 0.
            if (a < 0 || a > 4) a = 0;
            Radio0.IsChecked = a == 0;
            Radio1.IsChecked = a == 1;
            Radio2.IsChecked = a == 2;
            Radio3.IsChecked = a == 3;

            color1.SetData();

            color2.SetData();

            // Re-enabled before the single ValueChanged, so one notification covers the whole
            // load.
            interrupt = true;
            EventSet();

        }
        
        public void SetLocationMax()
        {
            posBox.SetLocationMax();
            EventSet();
        }
        /// <summary>
        /// Delegates to posBox without raising ValueChanged, unlike SetLocationMax.
        /// </summary>
        public void SetLocation()
        {
            posBox.SetLocation();
        }

        //以下コントロールイベント --------------------------------------------------------


        private void PosBox_LocationChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // Re-raises posBox's change as this panel's bubbling LocationChanged with 0 for both
            // values.
            RoutedPropertyChangedEventArgs<int> arg = new RoutedPropertyChangedEventArgs<int>(0, 0, LocationChangedEvent);
            this.RaiseEvent(arg);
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
            // Stored unchanged in slot 3 on each text change, the slot SetData reads back into
            // textbox.
            mainWindow.parts.SetBase64Data(LabelNo, PartsNo, 3, text);

            EventSet();
        }

        private void Color_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            EventSet();
        }

        /// <summary>
        /// The buttons are tested in order and the last checked one wins. If none of Radio1 to
        /// Radio3 is checked, the result is 0, the Radio0 value, which is stored in slot 4.
        /// </summary>
        private void Radio_Click(object sender, RoutedEventArgs e)
        {
            //ラジオボタンの設定
            int d = 0;

            if (Radio1.IsChecked == true)
            {
                d = 1;
            }
            if (Radio2.IsChecked == true)
            {
                d = 2;
            }
            if (Radio3.IsChecked == true)
            {
                d = 3;
            }

            mainWindow.parts.SetIntData(LabelNo, PartsNo, 4, d);

            EventSet();
        }

        /// <summary>
        /// Same scheme for the second group, stored in slot 2: Radio11 gives 1, Radio12 gives 2,
        /// and anything else gives 0.
        /// </summary>
        private void Radio10_Click(object sender, RoutedEventArgs e)
        {
            //ラジオボタンの設定
            int d = 0;

            if (Radio11.IsChecked == true)
            {
                d = 1;
            }
            if (Radio12.IsChecked == true)
            {
                d = 2;
            }

            mainWindow.parts.SetIntData(LabelNo, PartsNo, 2, d);

            EventSet();
        }

    }
}
