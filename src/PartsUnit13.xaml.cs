/*
 * Renders an ellipse part. After SetInitial sets the main window and keys, Paint pulls the stroke
 * thickness, stroke and fill brush texts and opacity from the parts store. It reapplies only the
 * values that changed since the previous call.
 */
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// partsunit13_円.xaml の相互作用ロジック
    /// </summary>
    public partial class PartsUnit13 : UserControl, IPartsUnitInterface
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
        private double opacity = -1;
        /// <summary>
        /// Separate converters keep the values parsed for the stroke apart from those for the fill.
        /// </summary>
        private CustomBrush cBrush1;
        private CustomBrush cBrush2;
        private string brush1String;
        private string brush2String;

        public PartsUnit13()
        {
            InitializeComponent();
            thickness = -1;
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
                ellipse.StrokeThickness = t;
            }
            // The brush strings start null, so the first Paint builds both brushes unless the
            // stored text is also null.
            string s = this.mainWindow.parts.GetStringData(this.labelNo, this.partsNo, 3);
            if (s != brush1String)
            {
                brush1String = s;
                ellipse.Stroke = cBrush1.SetData(brush1String);
            }

            s = this.mainWindow.parts.GetStringData(this.labelNo, this.partsNo, 4);
            if (s != brush2String)
            {
                brush2String = s;
                ellipse.Fill = cBrush2.SetData(brush2String);
            }


            // Only slot 5 sets Opacity here, and the t values parsed into the brushes are not
            // read. A slot value of 0 gives full opacity.
            t = this.mainWindow.parts.GetDoubleData(this.labelNo, this.partsNo, 5);
            if(t != opacity)
            {
                opacity = t;
                ellipse.Opacity = 1 - opacity;
            }
        }
    }
}
