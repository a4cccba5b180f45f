/*
 * Shows an image part. Paint, usable after SetInitial, reloads the bitmap from the path slot on
 * every call. It then sets the stretch mode and, when the slot has changed, the opacity.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace チケットクリエーター
{
    /// <summary>
    /// partsunit16_イメージ.xaml の相互作用ロジック
    /// </summary>
    public partial class PartsUnit16 : UserControl, IPartsUnitInterface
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

        private BitmapImage m_bitmap;

        private double opacity = -1;

        public PartsUnit16()
        {
            InitializeComponent();
            opacity = -1;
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

            string path = this.mainWindow.parts.GetStringData(this.labelNo, this.partsNo, 3);
            if (m_bitmap != null)
            {
                m_bitmap = null;   // 前のデータを削除
            }
            // The path must form an absolute URI. A null, relative or malformed path throws inside
            // the try, which leaves the image empty rather than stopping Paint.
            try
            {
                m_bitmap = new BitmapImage();
                m_bitmap.BeginInit();
                m_bitmap.UriSource = new System.Uri(path);
                m_bitmap.EndInit();
                image.Source = m_bitmap;
            }
            catch
            {
                image.Source = null;
            }

            int d = this.mainWindow.parts.GetIntData(this.labelNo, this.partsNo, 4);
            // A slot 4 value of 0 stretches the image to fill the control and ignores its aspect
            // ratio. Any other value scales it uniformly.
            if(d==0) image.Stretch = Stretch.Fill;
            else image.Stretch = Stretch.Uniform;

            double t = this.mainWindow.parts.GetDoubleData(this.labelNo, this.partsNo, 6);
            // Opacity is the slot value inverted, so 0.2 gives 0.8, and it is reapplied only when
            // the slot changes.
            if (t != opacity)
            {
                opacity = t;
                image.Opacity = 1-opacity;
            }
        }
    }
}
