/*
 * Renders a barcode with a text caption from numbered fields of the parts data. Symbol values up
 * to 0x0E go to the barcode control bcr. Values 0x14 and 0x15 are shown as text in the "NW-7" font
 * in CodeTx after CheckFormat accepts them, and 0x15 also gets a check character from Modulus16.
 * Any other symbol returns before the caption is touched. The caption textBlock then shows the raw
 * code with the size, font, attributes and offset from fields 6 to 9. Both static helpers are
 * public and are also used by PartsUnit42.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zen.Barcode;

namespace チケットクリエーター
{
    /// <summary>
    /// PartsUnit41 バーコード.xaml の相互作用ロジック
    /// </summary>
    public partial class PartsUnit41 : UserControl, IPartsUnitInterface
    {
        public MainWindow mainWindow;

        readonly CustomBrush cBrush1;
        /// <summary>
        /// Last colour string from field 5; cBrush1 turns it into brush1 only when it changes.
        /// </summary>
        string brush1String;
        Brush brush1;

        double fontSize;
        string fontName;
        string fontAttribute;

        public int LabelNo { get; set; } = 0;
        public int PartsNo { get; set; } = 0;
        public int PartsType { get; set; } = 0;

        public PartsUnit41()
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
            // Field 3 holds the code text in Base64 form; the decoded text drives both the barcode
            // and the caption.
            string text = mainWindow.parts.GetBase64Data(LabelNo, PartsNo, 3);
            int scale = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            string brushString = mainWindow.parts.GetStringData(LabelNo, PartsNo, 5);
            if (brushString != brush1String)
            {
                brush1String = brushString;
                brush1 = cBrush1.SetData(brush1String);
            }

            // Values up to 0x0E are cast directly to BarcodeSymbology, so the stored number is the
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

                // Text that fails validation shows a small red placeholder instead of bars.
                if (CheckFormat(text) == false)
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

                    // For 0x15 the check character goes just before the final stop character.
                    if (symbol == 0x15) { str = Modulus16(text); }
                    CodeTx.Content = str;
                }
            }
            else { return; }

            fontSize = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 6);
            // The row height is set before the zero check, so a size of 0 collapses the caption
            // row and leaves the other caption settings unchanged.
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
                // Padded so that indexes 0 and 1 exist; '1' in the first position means bold and
                // in the second means italic.
                fontAttribute = att + "00000000";
                textBlock.FontWeight = FontWeights.Normal;
                if (fontAttribute[0] == '1') { textBlock.FontWeight = FontWeights.Bold; }

                textBlock.FontStyle = FontStyles.Normal;
                if (fontAttribute[1] == '1') { textBlock.FontStyle = FontStyles.Italic; }
            }
            double margin = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);
            // A top margin of m with a bottom margin of −m shifts the caption down by m without
            // changing the total vertical space, e.g. 4 moves it 4 down.
            textBlock.Margin = new Thickness(0, margin, 0, -margin);
            textBlock.Text = text;
        }

        /// <summary>
        /// Sums a value for every character, including the start and stop letters, then inserts the
        /// character that brings the total to a multiple of 16 before the last character. For
        /// example, "A123B" sums 16+1+2+3+17 = 39, 39 % 16 = 7, and 16 − 7 = 9 gives "A1239B".
        /// Characters outside the table add nothing, and strings shorter than 2 are returned
        /// unchanged.
        /// </summary>
        public static string Modulus16(string soc)
        {
            int Length = soc.Length;
            if (Length < 2) { return (soc); }

            string SOutCheck = "0123456789-$:/.+ABCD";

            var Dig = 0;
            char c;
            //alphabetToDec
            for (int i = 0; i < soc.Length; i++)
            {
                c = soc[i];
                if (c >= '0' && c <= '9') { Dig += (byte)(c - 0x30); }
                else if (c == '-') { Dig += 10; }
                else if (c == '$') { Dig += 11; }
                else if (c == ':') { Dig += 12; }
                else if (c == '/') { Dig += 13; }
                else if (c == '.') { Dig += 14; }
                else if (c == '+') { Dig += 15; }
                else if (c == 'A') { Dig += 16; }
                else if (c == 'B') { Dig += 17; }
                else if (c == 'C') { Dig += 18; }
                else if (c == 'D') { Dig += 19; }
                else if (c == 'a') { Dig += 16; }
                else if (c == 'b') { Dig += 17; }
                else if (c == 'c') { Dig += 18; }
                else if (c == 'd') { Dig += 19; }
            }

            // A remainder of 0 stays 0, so the index into SOutCheck always falls between 0 and 15.
            int mod16 = Dig % 16;
            if (mod16 != 0) { mod16 = (16 - Dig % 16); }

            return (soc.Substring(0, Length - 1) + SOutCheck[mod16] + soc.Substring(Length - 1));
        }

        /// <summary>
        /// Requires at least three characters, a first and last character from A–D in either case,
        /// and only digits or - $ : / . + in between, e.g. "a123b" passes but "A12" fails.
        /// </summary>
        public static bool CheckFormat(string text)
        {
            if (text.Length < 3) { return false; }

            string s1 = text.ToUpper();
            if (s1[0] < 'A' || s1[0] > 'D') { return false; }

            int len = s1.Length;
            if (s1[len - 1] < 'A' || s1[len - 1] > 'D') { return false; }

            for (int i = 1; i < len - 1; i++)
            {
                if (s1[i] < '0' || s1[i] > '9')
                {
                    if (s1[i] != '-' && s1[i] != '$' && s1[i] != ':' && s1[i] != '/' && s1[i] != '.' && s1[i] != '+') { return false; }
                }
            }

            return true;
        }

    }
}
