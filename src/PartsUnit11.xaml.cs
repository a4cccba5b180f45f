/*
 * Draws a straight line part whose settings come from the main window's parts store, keyed by the
 * label and part numbers given to SetInitial. Paint returns early until SetInitial has run. It
 * reads the direction, thickness, dash style, brush text and opacity slots and applies each only
 * when it differs from the cached value. It then recomputes the end points from the control's
 * current size.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace チケットクリエーター
{
    /// <summary>
    /// partsunit11_直線.xaml の相互作用ロジック
    /// </summary>
    public partial class PartsUnit11 : UserControl, IPartsUnitInterface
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

        /// <summary>
        /// The cached last-applied values start at -1, so the first Paint sees a change and applies
        /// the stored settings.
        /// </summary>
        private int direction = -1;
        private double thickness = -1;
        private double opacity = -1;
        private int attr = -1;
        private CustomBrush cBrush;
        private string brushString;

        public PartsUnit11()
        {
            InitializeComponent();
            direction = -1;
            thickness = -1;
            attr = -1;
            opacity = -1;
            cBrush = new CustomBrush();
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
            int d = this.mainWindow.parts.GetIntData(this.labelNo, this.partsNo, 2);
            if (d != direction)
            {
                direction = d;
            }
            double t = this.mainWindow.parts.GetDoubleData(this.labelNo, this.partsNo, 3);
            if (t != thickness)
            {
                thickness = t;
                line.StrokeThickness = t;
            }
            d = this.mainWindow.parts.GetIntData(this.labelNo, this.partsNo, 4);
            // Codes other than 0 to 3 keep the previous dash pattern. Dash lengths are multiples
            // of StrokeThickness, so a thickness of 2 with {4,4} draws 8-unit dashes and gaps.
            if (d != attr)
            {
                attr = d;
                if(d==0) line.StrokeDashArray=null;
                if (d == 1) line.StrokeDashArray = new DoubleCollection(new double[] { 2, 2 }); // 点線
                if (d == 2) line.StrokeDashArray = new DoubleCollection(new double[] { 4, 4 }); // 破線
                if (d == 3) line.StrokeDashArray = new DoubleCollection(new double[] { 1, 2, 1 }); // 一点鎖線
            }

            string s = this.mainWindow.parts.GetStringData(this.labelNo, this.partsNo, 5);
            t = this.mainWindow.parts.GetDoubleData(this.labelNo, this.partsNo, 6);
            // The brush is rebuilt when either the brush text or the opacity slot changes. The
            // slot value is inverted, so 0.25 gives Opacity 0.75.
            if (s != brushString || t != opacity)
            {
                brushString = s;
                line.Stroke = cBrush.SetData(brushString);
                opacity = t;
                line.Opacity = 1 - opacity;
            }

            // Unlike the cached settings, the end points are set on every call, so a resized
            // control gets a matching line. Code 0 runs across the middle, 1 runs down the middle,
            // 2 goes from bottom-left to top-right and 3 from top-left to bottom-right. Any other
            // code leaves the old coordinates.
            if (direction == 0)
            { 
                line.X1 = 0;
                line.X2 = this.Width;
                line.Y1 = this.Height/2;
                line.Y2 = this.Height/2;
            }
            else if (direction == 1)
            {
                line.X1 = this.Width / 2;
                line.X2 = this.Width / 2;
                line.Y1 = 0;
                line.Y2 = this.Height;
            }
            else if (direction == 2)
            {
                line.X1 = 0;
                line.X2 = this.Width;
                line.Y1 = this.Height;
                line.Y2 = 0;
            }
            else if (direction == 3)
            {
                line.X1 = 0;
                line.X2 = this.Width;
                line.Y1 = 0;
                line.Y2 = this.Height;
            }
        }
    }
}
