/*
 * Configures the QR code control bcr from numbered fields of the parts data: quiet zone,
 * error-correction level, dark and light colours, and the Base64-decoded text. Each colour string
 * is split on commas, and its second element is parsed as a colour only when there are at least
 * six parts; otherwise black or white is used. Setting values outside the mapped ranges leave
 * bcr's previous setting in place.
 */
using Gma.QrCodeNet.Encoding.Windows.Render;
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace チケットクリエーター
{
    /// <summary>
    /// PartsUnit43　qr.xaml の相互作用ロジック
    /// </summary>
    public partial class PartsUnit43 : UserControl, IPartsUnitInterface
    {
        public MainWindow mainWindow;

        CustomBrush cBrush1;
        /// <summary>
        /// Last raw colour strings for the dark and light modules, so each colour is parsed again
        /// only when its text changes.
        /// </summary>
        string brush1String, brush2String;

        public int LabelNo { get; set; } = 0;
        public int PartsNo { get; set; } = 0;
        public int PartsType { get; set; } = 0;

        public PartsUnit43()
        {
            InitializeComponent();
            cBrush1 = new CustomBrush();
        }

        public void SetInitial(Object main, int lable, int parts, int type)
        {
            // メインウィンドウクラスからコントロールが動的生成されているか
            mainWindow = (MainWindow)main;
            LabelNo = lable;
            PartsNo = parts;
            PartsType = type;
        }

        public void Paint()
        {
            if (mainWindow == null) { return; }

            //Code
            string text = mainWindow.parts.GetBase64Data(LabelNo, PartsNo, 3);

            //Quiet zone
            int quietZone = mainWindow.parts.GetIntData(LabelNo, PartsNo, 2);
            // Field 2 maps 0, 1 and 2 to quiet zones of zero, two and four modules.
            if (quietZone == 0) { bcr.QuietZoneModule = QuietZoneModules.Zero; }
            if (quietZone == 1) { bcr.QuietZoneModule = QuietZoneModules.Two; }
            if (quietZone == 2) { bcr.QuietZoneModule = QuietZoneModules.Four; }

            //Error correction level
            int eccLevel = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            // Field 4 maps 0 to 3 onto error-correction levels L, M, Q and H, in rising order of
            // redundancy.
            if (eccLevel == 0) { bcr.ErrorCorrectLevel = Gma.QrCodeNet.Encoding.ErrorCorrectionLevel.L; }
            if (eccLevel == 1) { bcr.ErrorCorrectLevel = Gma.QrCodeNet.Encoding.ErrorCorrectionLevel.M; }
            if (eccLevel == 2) { bcr.ErrorCorrectLevel = Gma.QrCodeNet.Encoding.ErrorCorrectionLevel.Q; }
            if (eccLevel == 3) { bcr.ErrorCorrectLevel = Gma.QrCodeNet.Encoding.ErrorCorrectionLevel.H; }

            var brushString = mainWindow.parts.GetStringData(LabelNo, PartsNo, 5);
            if (brushString != brush1String)
            {
                brush1String = brushString;
                var dark = Colors.Black;
                // For example, a six-part string such as "x,#FF000080,…" takes "#FF000080" as the
                // dark colour.
                var stringList = brushString.Split(',');
                if (stringList.Length >= 6)
                {
                    dark = (Color)ColorConverter.ConvertFromString(stringList[1]);
                }
                bcr.DarkColor = dark;
            }

            brushString = mainWindow.parts.GetStringData(LabelNo, PartsNo, 6);
            if (brushString != brush2String)
            {
                brush2String = brushString;
                var light = Colors.White;
                var stringList = brushString.Split(',');
                if (stringList.Length >= 6)
                {
                    // The light colour defaults to white when the string is short, so the code
                    // keeps its contrast.
                    light = (Color)ColorConverter.ConvertFromString(stringList[1]);
                }
                bcr.LightColor = light;
            }

            // The text is assigned after all the settings, so the code is encoded with the current
            // quiet zone, level and colours.
            bcr.Text = text;
        }

    }
}
