/*
 * Draws one character, chosen by a hexadecimal code point, from a named font as vector outlines on
 * canvas1, with an optional stroke and drop shadow. Paint reads numbered fields for
 * LabelNo/PartsNo from mainWindow.parts and keeps the last raw strings so brushes are rebuilt only
 * when their text changes. When the font name, attribute or opacity string changes it rebuilds the
 * GlyphTypeface gtfJP. PaintText1 then turns the glyph into geometry and places the shadow and
 * main paths. SetInitial must run first, because Paint returns at once while mainWindow is null.
 */
using System;
using System.Windows.Controls;
using WaterTrans.TypeLoader;
using System.Windows.Media;

namespace チケットクリエーター
{
    /// <summary>
    /// PartsUnit36 絵文字.xaml の相互作用ロジック
    /// </summary>
    public partial class PartsUnit36 : UserControl, IPartsUnitInterface
    {
        public MainWindow mainWindow;

        /// <summary>
        /// True lets view1 stretch the canvas to fill the control; false sizes the control to the
        /// glyph's own wd × hi.
        /// </summary>
        public bool zoomMode;
        /// <summary>
        /// Glyph advance width in the same units as fontSize, set by PaintText1; hi is set to
        /// fontSize there.
        /// </summary>
        public double wd;
        public double hi;

        /// <summary>
        /// Code point drawn; Paint resets it to 0x20 before parsing, so text that cannot be parsed
        /// as hexadecimal draws a space.
        /// </summary>
        int code;
        double fontSize;
        String fontName;
        String fontAttribute;
        /// <summary>
        /// Stroke width as a percentage of fontSize; 0 means no outline.
        /// </summary>
        double thickness;
        CustomBrush cBrush1, cBrush2, cBrush3;
        /// <summary>
        /// Last raw strings read from the parts data, compared on each Paint so that work is redone
        /// only when the text differs.
        /// </summary>
        String brush1String, brush2String, brush3String, opacity;
        Brush brush1, brush2, brush3;
        string shadowString;
        double shadowX, shadowY;
        /// <summary>
        /// Null until a font has been resolved, and Paint draws nothing while it is null.
        /// </summary>
        GlyphTypeface gtfJP;
        /// <summary>
        /// Cleared when the font name cannot be resolved, which stops the typeface from being
        /// rebuilt.
        /// </summary>
        Uri fontUri;
        StyleSimulations fontStyle;

        public int LabelNo { get; set; } = 0;
        public int PartsNo { get; set; } = 0;
        public int PartsType { get; set; } = 0;

        //constructor
        public PartsUnit36()
        {
            InitializeComponent();
            thickness = -1;
            fontStyle = StyleSimulations.None;
            cBrush1 = new CustomBrush();
            cBrush2 = new CustomBrush();
            cBrush3 = new CustomBrush();
            shadowX = 0;
            shadowY = 0;
        }

        /// <summary>
        /// Binds the control to its data row; every later GetXxxData call uses these indices, and
        /// main must be a MainWindow or the cast throws.
        /// </summary>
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

            code = 0x20;
            string text = mainWindow.parts.GetStringData(LabelNo, PartsNo, 2);
            // Field 2 is read as base 16, e.g. "3042" gives 0x3042 = 12354; any exception leaves
            // the 0x20 default.
            try { code = Convert.ToInt32(text, 16); } catch { }

            string brushString = mainWindow.parts.GetStringData(LabelNo, PartsNo, 3);
            if (brushString != brush1String)
            {
                brush1String = brushString;
                brush1 = cBrush1.SetData(brush1String);
            }

            zoomMode = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4) != 0;

            fontSize = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);
            // Set when the font name, attributes or opacity string change, and it triggers a
            // rebuild of gtfJP further down.
            bool flag = false;

            string name = mainWindow.parts.GetStringData(LabelNo, PartsNo, 6);
            if (name != fontName)
            {
                fontName = name;
                Typeface typeFace = new Typeface(fontName);
                GlyphTypeface glyphTypeface;
                // On failure Paint returns before reading the remaining fields; fontName already
                // holds the new name, so a later Paint with the same name skips this lookup.
                if (!typeFace.TryGetGlyphTypeface(out glyphTypeface))
                {
                    fontUri = null;
                    return;
                }
                else { fontUri = glyphTypeface.FontUri; }
                flag = true;
            }

            //フォント属性
            var s = mainWindow.parts.GetStringData(LabelNo, PartsNo, 7);
            if (s != fontAttribute)
            {
                // Padding with eight '0' characters guarantees that indexes 0 and 1 exist even for
                // an empty string, e.g. "1" becomes "100000000", which means bold only.
                fontAttribute = s + "00000000";
                fontStyle = StyleSimulations.None;
                // The first character means bold and the second means italic; "11" needs the
                // combined simulation because the two single checks below would overwrite each
                // other.
                if (fontAttribute[0] == '1' && fontAttribute[1] == '1')
                {
                    fontStyle = StyleSimulations.BoldItalicSimulation;
                }
                else
                {
                    if (fontAttribute[0] == '1') { fontStyle = StyleSimulations.BoldSimulation; }
                    if (fontAttribute[1] == '1') { fontStyle = StyleSimulations.ItalicSimulation; }
                }
                flag = true;
            }

            string opa = mainWindow.parts.GetStringData(LabelNo, PartsNo, 15);
            if (opa != opacity) { opacity = opa; flag = true; }

            if (flag)
            {
                if (fontUri == null) { return; }

                // A font collection is addressed by its URI fragment, e.g. "#1" gives face 1; a
                // URI with no fragment gives face 0.
                int face = fontUri.Fragment == "" ? 0 : int.Parse(fontUri.Fragment.Replace("#", ""));
                gtfJP = new GlyphTypeface(fontUri, fontStyle);

                using (var stream = gtfJP.GetFontStream()) { var typefaceInfo = new TypefaceInfo(stream, face); }
            }

            thickness = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);

            brushString = mainWindow.parts.GetStringData(LabelNo, PartsNo, 10);
            if (brushString != brush2String)
            {
                brush2String = brushString;
                brush2 = cBrush2.SetData(brush2String);
            }

            s = mainWindow.parts.GetStringData(LabelNo, PartsNo, 12);
            // The shadow offsets are parsed only when the field-12 string changes, and both are
            // percentages of fontSize.
            if (s != shadowString) { shadowString = s; mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 12, out shadowX, out shadowY); }

            brushString = mainWindow.parts.GetStringData(LabelNo, PartsNo, 13);
            if (brushString != brush3String)
            {
                brush3String = brushString;
                brush3 = cBrush3.SetData(brush3String);
            }

            // With no typeface or a zero size, Paint returns before clearing, so the canvas keeps
            // its previous drawing.
            if (gtfJP == null) { return; }
            if (fontSize == 0) { return; }
            // PaintText1 adds new paths on every call, so the old ones are removed first.
            canvas1.Children.Clear();
            PaintText1();
        }

        /// <summary>
        /// Builds one outline geometry and uses it for both the shadow and the main glyph, then
        /// sizes the canvas to the glyph's advance box.
        /// </summary>
        private void PaintText1()
        {
            double shadowOpacity, op; //影と文字の透明度
            // Field 15 holds two transparencies, one for the text and one for the shadow; each is
            // applied as 1 minus the value, e.g. 0.25 gives an opacity of 0.75.
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 15, out op, out shadowOpacity);

            // A code the font has no glyph for falls back to a space or glyph 0.
            var index = GetGlyphIndex(gtfJP, code);
            var geo = gtfJP.GetGlyphOutline(index, fontSize, fontSize);
            double x = 0;
            // Advance widths are in em units, so multiplying by fontSize gives the drawn width,
            // e.g. 0.5 × 40 = 20.
            wd = gtfJP.AdvanceWidths[index] * fontSize;
            hi = fontSize;
            canvas1.Height = hi;
            canvas1.Width = wd;

            //文字位置の上下調整
            double a = 0;
            // An empty outline such as a space has infinite bounds and is left unshifted.
            // Otherwise the ink is centred vertically, e.g. size 40 with bounds height 30 at Y −32
            // gives a = 5 + 32 = 37.
            if (!double.IsInfinity(geo.Bounds.Height))
            {
                a = (fontSize - geo.Bounds.Height) / 2;
                a -= geo.Bounds.Y;
            }

            //文字影
            if (shadowX != 0 || shadowY != 0)
            {
                // The shadow is added first so that it lies beneath the glyph; its offsets are
                // percentages of fontSize, e.g. 5 at size 40 moves it by 2.
                var path = new System.Windows.Shapes.Path { Data = geo, Fill = brush3, Opacity = 1 - shadowOpacity };
                canvas1.Children.Add(path);
                x = 0;
                if (shadowX != 0) { x = fontSize / 100 * shadowX; }
                path.SetValue(Canvas.LeftProperty, x);
                x = 0;
                if (shadowY != 0) { x = fontSize / 100 * shadowY; }
                path.SetValue(Canvas.TopProperty, a + x);
            }

            var path2 = new System.Windows.Shapes.Path { Data = geo };
            if (thickness == 0) { path2.StrokeThickness = 0; }
            else
            {
                // For example, a thickness of 10 at size 40 gives a stroke 4 units wide.
                path2.StrokeThickness = thickness / 100 * fontSize;
                path2.Stroke = brush2;
            }
            path2.Fill = brush1;
            path2.Opacity = 1 - op;
            canvas1.Children.Add(path2);
            path2.SetValue(Canvas.LeftProperty, 0.0);
            path2.SetValue(Canvas.TopProperty, a);

            // In fixed mode the control takes the glyph size, while zoom mode lets the Viewbox
            // scale the canvas to whatever size the control already has.
            if (!zoomMode)
            {
                Height = hi;
                Width = wd;
                view1.Stretch = Stretch.None;
            }
            else { view1.Stretch = Stretch.Fill; }
        }

        /// <summary>
        /// Tries the requested code point first, then a space, then glyph 0, so an index is always
        /// returned.
        /// </summary>
        private ushort GetGlyphIndex(GlyphTypeface gtf, int c)
        {
            if (gtf.CharacterToGlyphMap.ContainsKey(c))
            {
                return gtf.CharacterToGlyphMap[c];
            }
            if (gtf.CharacterToGlyphMap.ContainsKey(0x20))
            {
                return gtf.CharacterToGlyphMap[0x20];
            }
            return 0;
        }

    }
}
