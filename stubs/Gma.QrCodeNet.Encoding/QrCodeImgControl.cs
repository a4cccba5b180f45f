// Stand-in for the QrCodeImgControl of QrCode.Net (Gma.QrCodeNet.Encoding), which NuGet does not
// serve here. It draws the modules that ZXing.Net's QR encoder computes, as a vector image.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Gma.QrCodeNet.Encoding.Windows.Render;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel { L, M, Q, H }
}

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    /// <summary>Width of the light border, in modules.</summary>
    public enum QuietZoneModules { Zero = 0, Two = 2, Four = 4 }
}

namespace Gma.QrCodeNet.Encoding.Windows.WPF
{
    public class QrCodeImgControl : Image
    {
        string text = "";
        ErrorCorrectionLevel errorCorrectLevel = ErrorCorrectionLevel.M;
        QuietZoneModules quietZoneModule = QuietZoneModules.Two;
        Color darkColor = Colors.Black;
        Color lightColor = Colors.White;

        /// <summary>
        /// Text and the other settings are plain properties here, so a XAML binding can't target
        /// them, unlike QrCode.Net, where they are dependency properties.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value ?? ""; Redraw(); }
        }

        public ErrorCorrectionLevel ErrorCorrectLevel
        {
            get { return errorCorrectLevel; }
            set { errorCorrectLevel = value; Redraw(); }
        }

        public QuietZoneModules QuietZoneModule
        {
            get { return quietZoneModule; }
            set { quietZoneModule = value; Redraw(); }
        }

        public Color DarkColor
        {
            get { return darkColor; }
            set { darkColor = value; Redraw(); }
        }

        public Color LightColor
        {
            get { return lightColor; }
            set { lightColor = value; Redraw(); }
        }

        void Redraw()
        {
            Source = null;
            if (text.Length == 0) return;
            var levels = new[]
            {
                ZXing.QrCode.Internal.ErrorCorrectionLevel.L, ZXing.QrCode.Internal.ErrorCorrectionLevel.M,
                ZXing.QrCode.Internal.ErrorCorrectionLevel.Q, ZXing.QrCode.Internal.ErrorCorrectionLevel.H,
            };
            int quiet = (int)quietZoneModule;
            var hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.MARGIN, quiet },
                { EncodeHintType.ERROR_CORRECTION, levels[(int)errorCorrectLevel & 3] },
                { EncodeHintType.CHARACTER_SET, "UTF-8" },
            };
            BitMatrix matrix;
            try
            {
                matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, 0, 0, hints);
            }
            catch (Exception e) when (e is ArgumentException || e is WriterException)
            {
                return;
            }
            var modules = new GeometryGroup();
            for (int y = 0; y < matrix.Height; y++)
                for (int x = 0; x < matrix.Width; x++)
                    if (matrix[x, y]) modules.Children.Add(new RectangleGeometry(new Rect(x, y, 1, 1)));
            var drawing = new DrawingGroup();
            drawing.Children.Add(new GeometryDrawing(new SolidColorBrush(lightColor), null,
                new RectangleGeometry(new Rect(0, 0, matrix.Width, matrix.Height))));
            drawing.Children.Add(new GeometryDrawing(new SolidColorBrush(darkColor), null, modules));
            Source = new DrawingImage(drawing);
        }
    }
}
