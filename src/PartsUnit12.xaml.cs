/*
 * Renders a rectangle part from the main window's parts store once SetInitial has supplied the
 * label and part numbers. Paint applies the stroke thickness, corner radius, stroke and fill
 * brushes and opacity. Each is applied only when its slot differs from the cached value.
 */
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// partsunit12_長方形.xaml の相互作用ロジック
    /// </summary>
    public partial class PartsUnit12 : UserControl, IPartsUnitInterface
    {
        public MainWindow mainWindow = null;
        public int labelNo
        {
            get;
            set;
        }
        public int partsNo
        {
            get;
            set;
        }
        public int partsType
        {
            get;
            set;
        }

        private double thickness = -1;
        private double radius = -1;
        private double opacity = -1;
        /// <summary>
        /// Each brush has its own CustomBrush, so the values parsed for the stroke and for the fill
        /// stay separate.
        /// </summary>
        private CustomBrush cBrush1;
        private CustomBrush cBrush2;
        private string brush1String;
        private string brush2String;

        public PartsUnit12()
        {
            InitializeComponent();
            thickness = -1;
            radius = -1;
            opacity = -1;
            cBrush1 = new CustomBrush();
            cBrush2 = new CustomBrush();
        }

        public void SetInitial(object main, int lable, int parts, int type)
        {
            this.mainWindow = (MainWindow)main;
            this.labelNo = lable;
            this.partsNo = parts;
            this.partsType = type;
        }

        public void Paint()
        {
            if (this.mainWindow == null) return;
            double t = this.mainWindow.parts.GetDoubleData(this.labelNo, this.partsNo, 2);
            if (t != thickness)
            {
                thickness = t;
                rectangle.StrokeThickness = t;
            }
            t = this.mainWindow.parts.GetDoubleData(this.labelNo, this.partsNo, 3);
            // One value sets both corner radii, so the corners are always circular arcs.
            if (t != radius)
            {
                radius = t;
                rectangle.RadiusX = radius;
                rectangle.RadiusY = radius;
            }

            // Set when either brush text changed. This forces the opacity slot to be applied again
            // below.
            int flag = 0;
            string s = this.mainWindow.parts.GetStringData(this.labelNo, this.partsNo, 4);
            if (s != brush1String)
            {
                brush1String = s;
                rectangle.Stroke = cBrush1.SetData(brush1String);
                rectangle.Opacity = 1 - cBrush1.GetOpacity();
                flag = 1;
            }
            s = this.mainWindow.parts.GetStringData(this.labelNo, this.partsNo, 5);
            if (s != brush2String)
            {
                brush2String = s;
                rectangle.Fill = cBrush2.SetData(brush2String);
                rectangle.Opacity = 1 - cBrush2.GetOpacity();
                flag = 1;
            }

            // Whenever flag is 1 or the slot changed, Opacity becomes 1 minus slot 6 and replaces
            // any value taken from the brushes above. For example, a slot value of 0.4 gives
            // Opacity 0.6.
            t = this.mainWindow.parts.GetDoubleData(this.labelNo, this.partsNo, 6);
            if(t != opacity ||flag==1)
            {
                opacity = t;
                rectangle.Opacity = 1 - opacity;
            }
        }
    }
}
