// Stand-in for the BarcodeBlock of BarcodeWpf and the BarcodeSymbology of Zen.Barcode, which NuGet
// does not serve here. It draws the bars only (the part draws its own caption), with ZXing.Net's
// writers; Code 11 and standard 2 of 5, which ZXing lacks, come from their public tables.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZXing;
using ZXing.Common;
using ZXing.OneD;
using ZXing.QrCode;
using Zen.Barcode;

namespace Zen.Barcode
{
    /// <summary>The numbers are those the barcode panel stores; any other number draws nothing.</summary>
    public enum BarcodeSymbology
    {
        Unknown = 0,
        Code39 = 1,
        Code93 = 3,
        Code128 = 4,
        Code11 = 5,
        CodeEan13 = 7,
        CodeEan8 = 8,
        Code25Standard = 9,
        Code25Interleaved = 11,
        CodeQr = 14,
    }
}

namespace BarcodeWpf
{
    public class BarcodeBlock : Control
    {
        BarcodeSymbology symbology;
        int scale = 1;
        string code = "";

        public BarcodeSymbology Symbology
        {
            get { return symbology; }
            set { symbology = value; InvalidateVisual(); }
        }

        /// <summary>Width of one module in device-independent pixels.</summary>
        public int Scale
        {
            get { return scale; }
            set { scale = value; InvalidateVisual(); }
        }

        public string Code
        {
            get { return code; }
            set { code = value ?? ""; InvalidateVisual(); }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ForegroundProperty || e.Property == BackgroundProperty) InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRectangle(Background, null, new Rect(RenderSize));
            double m = Math.Max(scale, 1);
            if (symbology == BarcodeSymbology.CodeQr)
            {
                BitMatrix matrix = Bars.Qr(code);
                if (matrix == null) return;
                for (int y = 0; y < matrix.Height; y++)
                    for (int x = 0; x < matrix.Width; x++)
                        if (matrix[x, y]) dc.DrawRectangle(Foreground, null, new Rect(x * m, y * m, m, m));
                return;
            }
            bool[] bars = Bars.Linear(symbology, code);
            if (bars == null) return;
            for (int i = 0; i < bars.Length; i++)
                if (bars[i]) dc.DrawRectangle(Foreground, null, new Rect(i * m, 0, m, ActualHeight));
        }
    }

    /// <summary>Modules of each code: true is a bar. Null when the code can't be drawn.</summary>
    static class Bars
    {
        // Code 11: bar, space, bar, space, bar; 1 is wide. The last entry is the start/stop.
        const string Code11Chars = "0123456789-*";
        static readonly string[] Code11Table =
        {
            "00001", "10001", "01001", "11000", "00101", "10100", "01100", "00011", "10010", "10000", "00100", "00110",
        };
        // Standard (industrial) 2 of 5: five bars a digit, two of them wide, narrow spaces between.
        static readonly string[] Code25Table =
        {
            "00110", "10001", "01001", "11000", "00101", "10100", "01100", "00011", "10010", "01010",
        };
        const int Wide = 3;

        public static bool[] Linear(BarcodeSymbology symbology, string code)
        {
            try
            {
                switch (symbology)
                {
                    case BarcodeSymbology.Code39: return new Code39Writer().encode(code);
                    case BarcodeSymbology.Code93: return new Code93Writer().encode(code);
                    case BarcodeSymbology.Code128: return new Code128Writer().encode(code);
                    case BarcodeSymbology.CodeEan13: return new EAN13Writer().encode(code);
                    case BarcodeSymbology.CodeEan8: return new EAN8Writer().encode(code);
                    case BarcodeSymbology.Code25Interleaved: return new ITFWriter().encode(code);
                    case BarcodeSymbology.Code11: return Code11(code);
                    case BarcodeSymbology.Code25Standard: return Code25(code);
                }
            }
            catch (ArgumentException)
            {
            }
            return null;
        }

        public static BitMatrix Qr(string code)
        {
            if (code.Length == 0) return null;
            var hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.MARGIN, 0 },
                { EncodeHintType.CHARACTER_SET, "UTF-8" },
            };
            try
            {
                return new QRCodeWriter().encode(code, BarcodeFormat.QR_CODE, 0, 0, hints);
            }
            catch (Exception e) when (e is ArgumentException || e is WriterException)
            {
                return null;
            }
        }

        static bool[] Code11(string code)
        {
            if (code.Length == 0 || code.IndexOf('*') >= 0) return null;
            var bars = new List<bool>();
            foreach (char c in "*" + code + "*")
            {
                int n = Code11Chars.IndexOf(c);
                if (n < 0) return null;
                if (bars.Count > 0) bars.Add(false);
                for (int i = 0; i < 5; i++) Add(bars, i % 2 == 0, Code11Table[n][i] == '1' ? Wide : 1);
            }
            return bars.ToArray();
        }

        static bool[] Code25(string code)
        {
            if (code.Length == 0) return null;
            var bars = new List<bool>();
            foreach (char b in "110") Bar(bars, b);
            foreach (char c in code)
            {
                if (c < '0' || c > '9') return null;
                foreach (char b in Code25Table[c - '0']) Bar(bars, b);
            }
            foreach (char b in "101") Bar(bars, b);
            bars.RemoveAt(bars.Count - 1);
            return bars.ToArray();
        }

        static void Bar(List<bool> bars, char width)
        {
            Add(bars, true, width == '1' ? Wide : 1);
            bars.Add(false);
        }

        static void Add(List<bool> bars, bool bar, int count)
        {
            for (int i = 0; i < count; i++) bars.Add(bar);
        }
    }
}
