/*
 * Edits a straight-line part's settings held in mainWindow.parts. SetData copies slots 2 to 6 into
 * the radio buttons, sliders and child controls, writing defaults the first time, and each user
 * change writes its slot back and raises ValueChanged. The interrupt flag is false while SetData
 * runs, so the handlers ignore the control events its own assignments fire. Position changes from
 * posBox are passed on as LocationChanged, and SetInitial must run before SetData since every
 * store call uses mainWindow and the label and part numbers.
 */
using System.Windows;
using System.Windows.Controls;


/// 線・直線
namespace チケットクリエーター
{
    public partial class SetPanel11 : UserControl, SetPanelInterface
    {
        /// <summary>
        /// Both routed events bubble, so an ancestor can handle them; the int old and new values
        /// raised here are 0, so handlers must read the new settings from mainWindow.parts.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel11));

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }
        public static readonly RoutedEvent LocationChangedEvent = EventManager.RegisterRoutedEvent("LocationChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel11));

        public event RoutedPropertyChangedEventHandler<int> LocationChanged
        {
            add { AddHandler(LocationChangedEvent, value); }
            remove { RemoveHandler(LocationChangedEvent, value); }
        }
        public MainWindow mainWindow;
        /// <summary>
        /// When true, handlers may write to the store; SetData sets it false while it fills the
        /// controls.
        /// </summary>
        bool interrupt = true;

        public int labelNo { get; set; }    // 0..n
        public int partsNo { get; set; }    // 0..n
        public int PartsType { get; set; }

        public SetPanel11()
        {
            InitializeComponent();
        }

        // 初期化
        public void SetInitial(object main, int lable, int parts, int type)
        {
            mainWindow = (MainWindow)main;
            labelNo = lable;
            partsNo = parts;
            PartsType = type;
        }

        // データストアからデータをセット
        public void SetData()
        {
            // posBox and color are pointed at this part before any defaults are written; color
            // works on slot 5.
            posBox.SetInitialData(mainWindow, labelNo, partsNo);
            color.SetInitial(mainWindow, labelNo, partsNo, 5);

            interrupt = false;

            // 初回設定
            if (mainWindow.parts.GetStringData(labelNo, partsNo, 2) == "")
            {
                mainWindow.parts.SetPartsLocation(labelNo, partsNo, 0, 0, 100, 100);
                mainWindow.parts.SetIntData(labelNo, partsNo, 2, 2);
                mainWindow.parts.SetDoubleData(labelNo, partsNo, 3, 5);
                mainWindow.parts.SetIntData(labelNo, partsNo, 4, 0);
                mainWindow.parts.SetBrushData(labelNo, partsNo, 5, 1, "Green", "Red", 0.5, 0.5, 0);
                mainWindow.parts.SetDoubleData(labelNo, partsNo, 6, 0);
            }

            // A direction from 0 to 3 checks one radio. Any other value leaves all four
            // unchecked.
            int i = mainWindow.parts.GetIntData(labelNo, partsNo, 2);
            if (i == 0)
            {
                radio1.IsChecked = true;
            }
            else
            {
                radio1.IsChecked = false;
            }
            if (i == 1)
            {
                radio2.IsChecked = true;
            }
            else
            {
                radio2.IsChecked = false;
            }
            if (i == 2)
            {
                radio3.IsChecked = true;
            }
            else
            {
                radio3.IsChecked = false;
            }
            if (i == 3)
            {
                radio4.IsChecked = true;
            }
            else
            {
                radio4.IsChecked = false;
            }

            double j = mainWindow.parts.GetDoubleData(labelNo, partsNo, 3);
            slider1.Value = j;

            // The dash pattern follows the same rule, 0 to 3.
            i = mainWindow.parts.GetIntData(labelNo, partsNo, 4);
            if (i == 0)
            {
                radio5.IsChecked = true;
            }
            else
            {
                radio5.IsChecked = false;
            }
            if (i == 1)
            {
                radio6.IsChecked = true;
            }
            else
            {
                radio6.IsChecked = false;
            }
            if (i == 2)
            {
                radio7.IsChecked = true;
            }
            else
            {
                radio7.IsChecked = false;
            }
            if (i == 3)
            {
                radio8.IsChecked = true;
            }
            else
            {
                radio8.IsChecked = false;
            }

            // The color control loads its own display from slot 5 while interrupt is still false.
            color.SetData();

            double r = mainWindow.parts.GetDoubleData(labelNo, partsNo, 6);
            slider2.Value = r;

            interrupt = true;
        }

        // 位置の最大値をセットする
        public void SetLocationMax()
        {
            posBox.SetLocationMax();
        }

        // 位置をセットする
        public void SetLocation()
        {
            posBox.SetLocation();
        }

        private void PosBox_LocationChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // Re-raises posBox's change from this panel; the arguments carry no position, so
            // listeners read it from the store.
            var routedEvent = new RoutedPropertyChangedEventArgs<int>(0, 0, SetPanel11.LocationChangedEvent);
            this.RaiseEvent(routedEvent);
        }

        private void radioDirection_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null)
            {
                return;
            }
            if (interrupt == false)
            {
                return;
            }

            // If no radio is checked, the direction stays 0.
            int direction = 0;
            // The checks run in order, so if more than one radio reports checked, the last one
            // wins.
            if (radio1.IsChecked == true)
            {
                direction = 0;
            }
            if (radio2.IsChecked == true)
            {
                direction = 1;
            }
            if (radio3.IsChecked == true)
            {
                direction = 2;
            }
            if (radio4.IsChecked == true)
            {
                direction = 3;
            }

            // Slot 2 holds the direction, slot 4 the dash pattern, slot 3 the width and slot 6 the
            // transparency, matching SetData.
            mainWindow.parts.SetIntData(labelNo, partsNo, 2, direction);
            EventSet();
        }

        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null)
            {
                return;
            }
            if (interrupt == false)
            {
                return;
            }

            double size = e.NewValue;
            // The slider value goes straight into slot 3 as the line width, with no range check
            // here.
            mainWindow.parts.SetDoubleData(labelNo, partsNo, 3, size);
            EventSet();


        }

        private void radioDash_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow == null)
            {
                return;
            }
            if (interrupt == false)
            {
                return;
            }

            // The dash pattern is chosen the same way as the direction, with no checked radio
            // giving 0 and the last checked radio winning.
            int dash = 0;
            if (radio5.IsChecked == true)
            {
                dash = 0;
            }
            if (radio6.IsChecked == true)
            {
                dash = 1;
            }
            if (radio7.IsChecked == true)
            {
                dash = 2;
            }
            if (radio8.IsChecked == true)
            {
                dash = 3;
            }

            mainWindow.parts.SetIntData(labelNo, partsNo, 4, dash);
            EventSet();
        }

        private void Color_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // Unlike the other handlers, this skips the mainWindow and interrupt checks, so a
            // ValueChanged from color is forwarded even while interrupt is false.
            EventSet();
        }

        private void slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null)
            {
                return;
            }
            if (interrupt == false)
            {
                return;
            }

            double transparency = e.NewValue;
            mainWindow.parts.SetDoubleData(labelNo, partsNo, 6, transparency);	// 透明度
            EventSet();	// イベント設定
        }

        // イベント設定
        private void EventSet()
        {
            // Each accepted store write in this panel ends here, so one ValueChanged follows every
            // change the user makes.
            var routedEvent = new RoutedPropertyChangedEventArgs<int>(0, 0, SetPanel11.ValueChangedEvent);
            this.RaiseEvent(routedEvent);
        }
    }
}
