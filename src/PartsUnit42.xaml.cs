/*
 * Renders a barcode and caption from the same numbered fields and in the same order as
 * PartsUnit41, calling its static CheckFormat and Modulus16 for the 0x14 and 0x15 text
 * symbologies. Symbol values up to 0x0E go to the barcode control bcr, and other unknown symbols
 * return before the caption is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zen.Barcode;

namespace チケットクリエーター
{
    /// <summary>
    /// PartsUnit42 バーコード縦.xaml の相互作用ロジック
    /// </summary>
    public partial class PartsUnit42 : UserControl, IPartsUnitInterface
    {
        public MainWindow mainWindow;

        public double wd;
        public double hi;

        readonly CustomBrush cBrush1;
        string brush1String;
        /// <summary>
        /// Rebuilt from field 5 only when brush1String changes, and used for the bars, the
        /// text-font code and the caption.
        /// </summary>
        Brush brush1;

        double fontSize;
        string fontName;
        string fontAttribute;

        public int LabelNo { get; set; } = 0;
        public int PartsNo { get; set; } = 0;
        public int PartsType { get; set; } = 0;

        public PartsUnit42()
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

            int symbol = mainWindow.parts.GetIntData(LabelNo, PartsNo, 2);
            // Field 3 is stored as Base64; the decoded text is used for both the code and the
            // caption.
            string text = mainWindow.parts.GetBase64Data(LabelNo, PartsNo, 3);
            int scale = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            string brushString = mainWindow.parts.GetStringData(LabelNo, PartsNo, 5);
            if (brushString != brush1String)
            {
                brush1String = brushString;
                brush1 = cBrush1.SetData(brush1String);
            }

            // Values up to 0x0E are cast straight to BarcodeSymbology, so the stored number is the
            // enumeration's underlying value.
            if (symbol <= 0x0E)
            {
                bcr.Visibility = Visibility.Visible;
                CodeTx.Visibility = Visibility.Hidden;
                bcr.Foreground = brush1;
                bcr.Background = Brushes.White;
                bcr.Symbology = (BarcodeSymbology)symbol;
                bcr.Scale = scale;
                bcr.Code = text;
            }
            else if (symbol == 0x14 || symbol == 0x15)
            {
                bcr.Visibility = Visibility.Hidden;
                CodeTx.Visibility = Visibility.Visible;

                // Invalid text shows a red placeholder instead of the NW-7 code.
                if (PartsUnit41.CheckFormat(text) == false)
                {
                    CodeTx.FontFamily = new FontFamily("MSゴシック");
                    CodeTx.FontSize = 8;
                    CodeTx.Foreground = Brushes.Red;
                    CodeTx.Background = Brushes.White; CodeTx.Content = "  Invalid code  ";
                }
                else
                {
                    CodeTx.Foreground = brush1;
                    CodeTx.Background = Brushes.White;
                    CodeTx.FontSize = 32;
                    string str = text;
                    CodeTx.FontFamily = new FontFamily("NW-7");

                    // For 0x15 a check character is inserted before the stop character.
                    if (symbol == 0x15) { str = PartsUnit41.Modulus16(text); }
                    CodeTx.Content = str;
                }
            }
            else { return; }

            fontSize = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 6);
            // A size of 0 collapses the caption row before the early return.
            rowDefinition.Height = new GridLength(fontSize);
            if (fontSize == 0) { return; }
            textBlock.FontSize = fontSize;
            textBlock.Foreground = brush1;

            string name = mainWindow.parts.GetStringData(LabelNo, PartsNo, 7);
            if (name != fontName)
            {
                fontName = name;
                textBlock.FontFamily = new FontFamily(fontName);
            }
            string att = mainWindow.parts.GetStringData(LabelNo, PartsNo, 8);
            if (att != fontAttribute)
            {
                // Padding keeps indexes 0 and 1 valid: '1' at index 0 means bold and '1' at index
                // 1 means italic.
                fontAttribute = att + "00000000";
                textBlock.FontWeight = FontWeights.Normal;
                if (fontAttribute[0] == '1') { textBlock.FontWeight = FontWeights.Bold; }

                textBlock.FontStyle = FontStyles.Normal;
                if (fontAttribute[1] == '1') { textBlock.FontStyle = FontStyles.Italic; }
            }
            double margin = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);
            // As in PartsUnit41, a margin of 0 puts the caption back in its normal position.
            textBlock.Margin = new Thickness(0, margin, 0, -margin);
            textBlock.Text = text;
        }

    }
}
