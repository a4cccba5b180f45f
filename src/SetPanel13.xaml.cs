/*
 * Edits one stored part, identified by labelNo and partsNo. Slider1 handles slot 2 and slider3
 * slot 5, two colour controls are bound to brush slots 3 and 4, and a position box handles
 * placement. SetInitial must run before SetData, which uses the window stored there. SetData
 * writes defaults when the part's slot 2 is empty, then loads the controls with interrupt cleared
 * so the slider handlers skip writing and announcing. Afterwards user edits are saved to
 * mainWindow.parts and signalled upward as a bubbling ValueChanged, and position-box changes as
 * LocationChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// SetPanel13.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPanel13 : UserControl,SetPanelInterface
    {
        public MainWindow mainWindow;

        public int partsNo { get;set; }
        public int labelNo { get; set; }
        public int PartsType { get; set; }
        /// <summary>
        /// While false, the slider handlers ignore changes; SetData clears it so that loading
        /// stored values into the sliders is not echoed back into the store.
        /// </summary>
        bool interrupt = true;

        /// <summary>
        /// Registered with Bubble routing, so a containing element can handle it from XAML or code
        /// without a reference to this control.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent =
         EventManager.RegisterRoutedEvent("ValueChanged",
         RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel13));

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }
        /// <summary>
        /// Raised only by PosBox_LocationChanged, keeping position edits apart from value edits.
        /// </summary>
        public static readonly RoutedEvent LocationChangedEvent =
        EventManager.RegisterRoutedEvent("LocationChanged",
        RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel13));

        public event RoutedPropertyChangedEventHandler<int> LocationChanged
        {
            add { AddHandler(LocationChangedEvent, value); }
            remove { RemoveHandler(LocationChangedEvent, value); }
        }

        public SetPanel13()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Keeps the window, label and part numbers for later calls; an argument that is not a
        /// MainWindow makes the cast throw.
        /// </summary>
        public void SetInitial(object main, int lable, int parts, int type)
        {
            this.mainWindow = (MainWindow)main;
            this.labelNo = lable;
            this.partsNo = parts;
            this.PartsType = type;

        }

        public void SetData()
        {
            posBox.SetInitialData(mainWindow, labelNo, partsNo);
            color1.SetInitial(mainWindow, labelNo, partsNo,3);
            color2.SetInitial(mainWindow, labelNo, partsNo,4);
            interrupt = false;
            // An empty slot 2 marks a part not yet set up, so it is placed at 0,0 with size 100 by
            // 100 and given starting values for slots 2 to 5.
            if (mainWindow.parts.GetStringData(labelNo, partsNo, 2) == "")
            {
                mainWindow.parts.SetPartsLocation(labelNo, partsNo, 0, 0, 100, 100);
                mainWindow.parts.SetDoubleData(labelNo, partsNo, 2, 5);  //枠
                mainWindow.parts.SetBrushData(labelNo, partsNo, 3, 1,"Red","Red",0.5,0.5,0.0);
                mainWindow.parts.SetBrushData(labelNo, partsNo, 4, 1, "Green","Red", 0.5, 0.5, 0.0);
                mainWindow.parts.SetDoubleData(labelNo, partsNo, 5, 0);  //ぼかし

            }
            // Assigning slider values here triggers their handlers, which exit early because
            // interrupt is false.
            double s = mainWindow.parts.GetDoubleData(labelNo, partsNo, 2);
            slider1.Value =s;
            color1.SetData();
            color2.SetData();
            s = mainWindow.parts.GetDoubleData(labelNo, partsNo, 5);
            slider3.Value = s;
           
            // Set back only on normal completion; if a call above throws, the slider handlers stay
            // disabled.
            interrupt = true;

        }
        public void SetLocationMax()
        {
            posBox.SetLocationMax();
        }
        public void SetLocation()
        {
            posBox.SetLocation();
        }
        /// <summary>
        /// Forwards the position box's notification as this panel's LocationChanged, carrying 0 as
        /// both old and new value.
        /// </summary>
        private void PosBox_LocationChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            RoutedPropertyChangedEventArgs<int> args =
           new RoutedPropertyChangedEventArgs<int>(0, 0, LocationChangedEvent);
            RaiseEvent(args);

        }


        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Returns when a slider fires before SetInitial has stored the window.
            if (mainWindow == null) return;
            if (interrupt == false) return;

            double s = e.NewValue;
            mainWindow.parts.SetDoubleData(labelNo, partsNo, 2, s);
            EventSet();

        }

        private void slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (interrupt == false) return;

            double s = e.NewValue;
            mainWindow.parts.SetDoubleData(labelNo, partsNo, 3, s);
            EventSet();

        }


        private void Color_ValueChanged(object sender,RoutedPropertyChangedEventArgs<int> e)
        {
            EventSet();
        }

        private void color2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            EventSet();
        }

        private void slider3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mainWindow == null) return;
            if (interrupt == false) return;

            double s = e.NewValue;
            mainWindow.parts.SetDoubleData(labelNo, partsNo, 5, s);
            EventSet();
        }


        /// <summary>
        /// Carries no real value (0 and 0); listeners only learn that an edit happened and must
        /// read the store themselves.
        /// </summary>
        private void EventSet()
        {
            RoutedPropertyChangedEventArgs<int> args =
                    new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            RaiseEvent(args);
        }
    }
}
