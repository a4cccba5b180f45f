/*
 * Edits one stored part, identified by labelNo and partsNo, through controls on this panel.
 * Slider1 handles slot 2, slider2 slot 3 and slider3 slot 6, two colour controls are bound to
 * brush slots 4 and 5, and there is a position box. Callers must run SetInitial before SetData,
 * since SetData reads and writes through the window passed in there. SetData seeds defaults for a
 * part whose slot 2 is empty, then copies stored values into the controls while interrupt is false
 * so the sliders do not write back. Later user edits go to mainWindow.parts and are announced by a
 * bubbling ValueChanged, while position changes are relayed as LocationChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// SetPanel12.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPanel12 : UserControl,SetPanelInterface
    {
        public MainWindow mainWindow;

        public int partsNo { get;set; }
        public int labelNo { get; set; }
        public int PartsType { get; set; }
        /// <summary>
        /// Gate for the slider handlers: SetData clears it while it pushes stored values into the
        /// sliders, so those programmatic changes are neither written back nor announced.
        /// </summary>
        bool interrupt = true;

        /// <summary>
        /// Bubbling event, so any ancestor element can listen for edits without holding a reference
        /// to this panel; it carries no payload beyond the fact of a change.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent =
         EventManager.RegisterRoutedEvent("ValueChanged",
         RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel12));

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }
        /// <summary>
        /// Separate bubbling event for position edits, raised only when posBox reports one.
        /// </summary>
        public static readonly RoutedEvent LocationChangedEvent =
        EventManager.RegisterRoutedEvent("LocationChanged",
        RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel12));

        public event RoutedPropertyChangedEventHandler<int> LocationChanged
        {
            add { AddHandler(LocationChangedEvent, value); }
            remove { RemoveHandler(LocationChangedEvent, value); }
        }


        public SetPanel12()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only stores the references; the cast throws InvalidCastException if main is not a
        /// MainWindow, and nothing is read from the store until SetData.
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
            color1.SetInitial(mainWindow, labelNo, partsNo,4);
            color2.SetInitial(mainWindow, labelNo, partsNo,5);
            interrupt = false;
            // A part whose slot 2 reads back as an empty string is treated as new: it gets a 100
            // by 100 location at 0,0 and starting values for slots 2 through 6.
            if (mainWindow.parts.GetStringData(labelNo, partsNo, 2) == "")
            {
                mainWindow.parts.SetPartsLocation(labelNo, partsNo, 0, 0, 100, 100);
                mainWindow.parts.SetDoubleData(labelNo, partsNo, 2, 5);  //枠
                mainWindow.parts.SetDoubleData(labelNo, partsNo, 3, 20);　//角丸
                mainWindow.parts.SetBrushData(labelNo, partsNo, 4, 1,"Red","Black",0.5,0.5,0.0);
                mainWindow.parts.SetBrushData(labelNo, partsNo, 5, 0, "Blue","Red", 0.5, 0.5, 0.0);
                mainWindow.parts.SetDoubleData(labelNo, partsNo, 6, 0);  //ぼかし

            }
            // Each assignment below fires the matching slider handler, which returns at once
            // because interrupt is false here.
            double s = mainWindow.parts.GetDoubleData(labelNo, partsNo, 2);
            slider1.Value =s;
            s = mainWindow.parts.GetDoubleData(labelNo, partsNo, 3);
            slider2.Value = s;
            color1.SetData();
            color2.SetData();
            s = mainWindow.parts.GetDoubleData(labelNo, partsNo, 6);
            slider3.Value = s;
           
            // Restored only after every control is loaded; an exception above would leave it false
            // and keep the three sliders from saving.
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
        /// Relays the position box's change outward under this panel's own event, with both values
        /// 0.
        /// </summary>
        private void PosBox_LocationChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            RoutedPropertyChangedEventArgs<int> args =
           new RoutedPropertyChangedEventArgs<int>(0, 0, LocationChangedEvent);
            RaiseEvent(args);

        }


        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Guards calls that arrive before SetInitial has supplied the window.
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
            mainWindow.parts.SetDoubleData(labelNo, partsNo, 6, s);
            EventSet();
        }


        /// <summary>
        /// Both old and new values are 0, so listeners learn only that something changed and must
        /// reread the store.
        /// </summary>
        private void EventSet()
        {
            RoutedPropertyChangedEventArgs<int> args =
                    new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            RaiseEvent(args);

        }

    }
}
