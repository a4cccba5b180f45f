/*
 * Renders a numbered label part as glyph outlines on canvas1. Paint reads the part's settings from
 * mainWindow.parts by slot number, formats the number text, caches brushes and font data, then
 * lays the text out twice. MeasureText2 walks the text with the same pen rules as PaintText2 to
 * find its width. Paint turns that width into a left offset for centred or right alignment, and
 * PaintText2 then adds a glyph Path for each character other than CR and LF, with a shadow Path
 * before it when a shadow offset is set. Both layout methods read the fields Paint fills
 * (textData, gtfJP, fontSize, pitches, brushes, opacities, offsetY) and both write wd and hi, so
 * SetInitial must run before Paint.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WaterTrans.TypeLoader;
/// <summary>
/// 連番
/// USER57 
/// </summary>
namespace チケットクリエーター
{
    /// <summary>
    /// PartsUnit57.xaml の相互作用ロジック
    /// </summary>

    public partial class PartsUnit57 : UserControl, IPartsUnitInterface
    {
        // 親ウィンドウの取得
        public MainWindow mainWindow;

        /// <summary>
        /// LabelNo and PartsNo together select this part's record in mainWindow.parts; every Get
        /// call in Paint passes both.
        /// </summary>
        public int LabelNo { get; set; }    // 0..n
        public int PartsNo { get; set; }    // 0..n
        public int PartsType { get; set; }	// 57

        /// <summary>
        /// Set from slot 4. When true, layout leaves the control's size alone and sets view1 to
        /// Stretch.Fill instead of sizing the control to the text.
        /// </summary>
        public bool zoomMode;

        /// <summary>
        /// Laid-out text size, rewritten by each MeasureText2 and PaintText2 run: wd is the
        /// furthest pen x, including the starting offset, and hi starts at fontSize and grows by
        /// yPich for each line feed.
        /// </summary>
        public double wd;
        public double hi;
        string textData;
        double fontSize;
        string fontName;
        string fontAttribute;
        /// <summary>
        /// Taken from characters 2, 3 and 4 of the font attribute string; b半角 and bプロポ choose the
        /// halt or palt adjustment table during layout.
        /// </summary>
        bool b英文回転;
        bool b半角;
        bool bプロポ;

        /// <summary>
        /// Outline width as a percentage of fontSize: thickness 5 at fontSize 20 gives a stroke of
        /// 1.0, and 0 draws no stroke.
        /// </summary>
        double thickness;
        CustomBrush cBrush1;
        CustomBrush cBrush2;
        CustomBrush cBrush3;
        /// <summary>
        /// Last strings passed to cBrush1..3.SetData; a brush is rebuilt only when its slot string
        /// differs, so unchanged brushes are reused across Paint calls.
        /// </summary>
        string brush1String;
        string brush2String;
        string brush3String;
        Brush brush1;
        Brush brush2;
        Brush brush3;
        string pitchString;
        /// <summary>
        /// Horizontal and vertical pen steps per em, computed in Paint as fontSize times 1 + 0.3
        /// per pitch step; spPich is the space-narrowing factor in tenths used in the space branch
        /// of the layout.
        /// </summary>
        double xPich = 0;
        double yPich = 0;
        double spPich = 0;
        string shadowString;
        /// <summary>
        /// Shadow offsets as percentages of fontSize; when both are 0 no shadow Path is created.
        /// </summary>
        double shadowX = 0, shadowY = 0;
        string opacity;
        /// <summary>
        /// Glyph source for all layout, rebuilt in Paint's reload step; Paint returns before
        /// drawing while it is null.
        /// </summary>
        GlyphTypeface gtfJP = null;
        SingleGlyphConverter vert = null;
        SingleGlyphConverter vrt2 = null;

        public SingleAdjustmentMetrics vhal;
        public SingleAdjustmentMetrics vpal;
        /// <summary>
        /// Half-width and proportional adjustment tables read from the font stream on reload; they
        /// are consulted for a glyph only when b半角 or bプロポ is set.
        /// </summary>
        public SingleAdjustmentMetrics halt;
        public SingleAdjustmentMetrics palt;

        Uri fontUri;
        StyleSimulations fontStyle = StyleSimulations.None;
        double opt1;                // スライダの不透明度
        /// <summary>
        /// opt1 gives the main glyphs an Opacity of 1 - opt1 and opt2 gives the shadow 1 - opt2, so
        /// a value of 0.25 draws at 0.75.
        /// </summary>
        double opt2;
        double offsetX = 0;
        /// <summary>
        /// Vertical shift subtracted from every glyph's Top; GetOffset computes it from the first
        /// character before layout.
        /// </summary>
        double offsetY;
        int len;
        /// <summary>
        /// From slot 17. Types 0 and 1 print the plain number, 1 also centres it and 2 right-aligns
        /// it in the part's width; any other value zero-pads to the digit count.
        /// </summary>
        int formatType;

        public PartsUnit57()
        {
            InitializeComponent();
            thickness = -1;
            fontStyle = StyleSimulations.None;
            cBrush1 = new CustomBrush();
            cBrush2 = new CustomBrush();
            cBrush3 = new CustomBrush();
            xPich = 0;
            yPich = 0;
            spPich = 0;
            shadowX = shadowY = 0;
        }

        // 初期化
        public void SetInitial(object main, int lable, int parts, int type)
        {
            // The cast throws InvalidCastException if main is not a MainWindow; until this runs,
            // Paint returns at once because mainWindow is null.
            mainWindow = (MainWindow)main;
            LabelNo = lable;
            PartsNo = parts;
            PartsType = type;
        }

        // 描画
        public void Paint()
        {
            if(mainWindow == null)
            {
                return;
            }

            double w;
            double x, y, he;

            // Only the width w is used below, as the box that centred and right-aligned text is
            // placed in.
            mainWindow.parts.GetPartsLocation(LabelNo, PartsNo, out x, out y, out w, out he);
            int digit, start;

            // Slot 17 carries three integers; the digit count is forced into 2..5, so 0, 1 or 7
            // all become 3.
            mainWindow.parts.GetIntData(LabelNo, PartsNo, 17, out digit, out start, out formatType);
            if(digit < 2 || digit > 5)
            {
                digit = 3;
            }
            int maxDigit = digit;

            textData = mainWindow.parts.GetStringData(LabelNo, PartsNo, 2);

            int start1;
            // The number itself comes from slot 2; a string that does not parse leaves start1 at
            // 0, so the text becomes "0", or "000" when zero-padded to 3 digits.
            int.TryParse(textData, out start1);
            if(formatType == 0)
            {
                textData = string.Format("{0}", start1);
            }else if(formatType == 1)
            {
                textData = string.Format("{0}", start1);
            }else if(formatType == 2)
            {
                if(maxDigit == 2)
                {
                    textData = string.Format("{0,2}", start1);
                }else if(maxDigit == 3)
                {
                    textData = string.Format("{0,3}", start1);
                }else if(maxDigit == 4)
                {
                    textData = string.Format("{0,4}", start1);
                }else if(maxDigit == 5)
                {
                    textData = string.Format("{0,5}", start1);
                }
                textData = string.Format("{0}", start1);
            }
            else
            {
                // Zero-pads to maxDigit places: 7 with 3 digits gives "007", while a number longer
                // than maxDigit, such as 12345, is printed in full.
                if(maxDigit == 2)
                {
                    textData = string.Format("{0:00}", start1);
                }else if(maxDigit == 3)
                {
                    textData = string.Format("{0:000}", start1);
                }else if(maxDigit == 4)
                {
                    textData = string.Format("{0:0000}", start1);
                }else if(maxDigit == 5)
                {
                    textData = string.Format("{0:00000}", start1);
                }
            }

            // ブラシ１
            var s = mainWindow.parts.GetStringData(LabelNo, PartsNo, 3);
            if (s != brush1String)
            {
                brush1String = s;
                brush1 = cBrush1.SetData(brush1String);
            }

            // ズーム
            var i = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            zoomMode = (i != 0);

            // テキストフォントサイズ
            fontSize = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);

            // 再ロードが必要か？
            bool bReload = false;
            // テキストフォント
            s = mainWindow.parts.GetStringData(LabelNo, PartsNo, 6);
            // A new font name is resolved to its font file through TryGetGlyphTypeface. fontName
            // is stored before the check, so an unresolvable name returns here before anything is
            // drawn, and on later calls with the same name this block is skipped.
            if (s != fontName)
            {
                fontName = s;
                Typeface tf = new Typeface(fontName);
                System.Windows.Media.GlyphTypeface gtf;

                if (!tf.TryGetGlyphTypeface(out gtf))
                {
                    // サロゲートペア文字判定用に、常時、GlyphTypefaceオブジェクトを生成している。
                    // フォントファイルの実体が無い場合 NRE が発生するのでそれを回避する。
                    fontUri = null;
                    return;
                }
                fontUri = gtf.FontUri;
                bReload = true;
            }
            // テキストフォントの属性、回転、半角等の情報
            s = mainWindow.parts.GetStringData(LabelNo, PartsNo, 7);
            if (s != fontAttribute)
            {
                // Appending eight '0' characters guarantees indexes 0 to 4 exist: "1" becomes
                // "100000000", meaning bold only, and a null s becomes all zeros.
                fontAttribute = s + "00000000";    // 足りない場合の対応
                fontStyle = StyleSimulations.None;
                // Character 0 means bold and character 1 italic; the combined case is tested first
                // because the two single checks below would let italic overwrite bold.
                if (fontAttribute[0] == '1' && fontAttribute[1] == '1')
                {
                    fontStyle = StyleSimulations.BoldItalicSimulation;
                }
                else
                {
                    if (fontAttribute[0] == '1')
                    {
                        fontStyle = StyleSimulations.BoldSimulation;
                    }
                    if (fontAttribute[1] == '1')
                    {
                        fontStyle = StyleSimulations.ItalicSimulation;   // para
                    }
                }
                if (fontAttribute[2] == '1')
                {
                    b英文回転 = true;
                }
                else
                {
                    b英文回転 = false;
                }
                if (fontAttribute[3] == '1')
                {
                    b半角 = true;
                }
                else
                {
                    b半角 = false;
                }
                if (fontAttribute[4] == '1')
                {
                    bプロポ = true;
                }
                else
                {
                    bプロポ = false;
                }
                bReload = true;
            }
            // 不透明度
            s = mainWindow.parts.GetStringData(LabelNo, PartsNo, 15);
            if (s != opacity)
            {
                opacity = s;
                bReload = true;
            }

            // Rebuilds gtfJP with the chosen style simulation and reloads the halt and palt tables
            // whenever the font, the attributes or the slot-15 string changed.
            if (bReload)
            {
                if (fontUri == null)
                {
                    return;
                }
                int fontIndex = 0;
                // A URI fragment such as "#1" names face 1 inside a font collection file; the
                // index is passed to TypefaceInfo so the tables come from the same face.
                if (fontUri.Fragment != "")
                {
                    fontIndex = int.Parse(fontUri.Fragment.Replace("#", ""));
                }
                gtfJP = new System.Windows.Media.GlyphTypeface(fontUri, fontStyle);
                TypefaceInfo ti;
                using (System.IO.Stream stream = gtfJP.GetFontStream()) ti = new TypefaceInfo(stream, fontIndex);
                halt = ti.GetHalfAdjustmentMetrics(false); // ハーフ
                palt = ti.GetProportionalAdjustmentMetrics(false); // プロポーショナル
            }

            // ライン幅
            thickness = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);

            // ブラシ２
            s = mainWindow.parts.GetStringData(LabelNo, PartsNo, 10);
            if (s != brush2String)
            {
                brush2String = s;
                brush2 = cBrush2.SetData(brush2String);
            }

            // ピッチ
            s = mainWindow.parts.GetStringData(LabelNo, PartsNo, 11);
            pitchString = s;
            double column, row;
            // Slot 11 holds the column and row pitch steps plus the space factor. These lines must
            // follow the font size read because both pitches scale it: fontSize 20 with column 0
            // gives xPich 20, the plain advance, and row 2 gives yPich 32.
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 11, out column, out row, out spPich);
            xPich = fontSize * (1 + (column * 0.3));
            yPich = fontSize * (1 + (row * 0.3));

            // 影
            s = mainWindow.parts.GetStringData(LabelNo, PartsNo, 12);  // "0.XX,1.YY"
            // The shadow offsets are parsed again only when the slot string changes.
            if (s != shadowString)
            {
                shadowString = s;
                mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 12, out shadowX, out shadowY);	// 影
            }

            // ブラシ３
            s = mainWindow.parts.GetStringData(LabelNo, PartsNo, 13);
            if (s != brush3String)
            {
                brush3String = s;
                brush3 = cBrush3.SetData(brush3String);
            }

            // 不透明度
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 15, out opt1, out opt2);

            // Nothing is cleared or drawn if no glyph typeface has been loaded or the size is 0,
            // so the canvas keeps its previous content.
            if (gtfJP == null)
            {
                return;
            }

            if (fontSize == 0)
            {
                return;
            }

            // 描画エリア初期化
            canvas1.Children.Clear();

            // GetOffset and MeasureText2 both read textData, fontSize and gtfJP, so they run after
            // all settings are loaded and before PaintText2 uses their results.
            offsetY = GetOffset(gtfJP);
            // テキストデータを走査し Canvas に個別のパスを追加
            double wdd = MeasureText2(this.canvas1);

            double offset = 0;

            // With a box width w of 100 and measured text of 60, formatType 1 gives offset 20 and
            // formatType 2 gives 40. Text wider than the box is clamped to 0 so it starts at the
            // left edge, and a zero-width box also forces 0.
            if (formatType == 1)
            {
                offset = (w - wdd) / 2;

                if (offset < 0)
                {
                    offset = 0;
                }
            }else if(formatType == 2)
            {
                offset = (w - wdd);
                if (offset < 0)
                {
                    offset = 0;
                }
            }
            if (w == 0)
            {
                offset = 0;
            }
            PaintText2(this.canvas1, offset);
        }

        /// <summary>
        /// Lays out textData from a pen starting at (offset, fontSize). For each character it adds
        /// the shadow Path, if enabled, before the glyph Path, so the shadow comes earlier in
        /// Children and is drawn beneath. It finishes by sizing cv1 to wd by hi and, outside zoom
        /// mode, sizing the control to match.
        /// </summary>
        private void PaintText2(Canvas cv1, double offset)
        {
            double x = 0;
            double w;

            double y = 0;
            double h;

            PositionInfo pi = new PositionInfo();
            bool isPositioningSupported = false;
            bool rectOn = false;

            wd = 0;
            x = offset;
            hi = fontSize;
            y = fontSize;
            for (int i = 0; i < textData.Length; i++)
            {
                int c = textData[i];
                // A high surrogate is joined with the next char into one code point: D842 DFB7
                // gives 0x10000 + 0x42 * 0x400 + 0x3B7 = 0x20BB7, and i skips the low half. A high
                // surrogate at the end makes textData[i + 1] throw; the catch leaves c as the lone
                // surrogate value, which GetGlyphIndex then looks up like any other.
                if (c >= 0xd800 && c <= 0xDBFF)
                {
                    try
                    {
                        c = 0x10000 + (textData[i] - 0xD800) * 0x400 + (textData[i + 1] - 0xDC00);
                        i++;
                    }
                    catch
                    {
                    }
                }
                // CR returns the pen to x 0, not to offset, and LF moves down a line without
                // changing x, so a new line needs both.
                if (c == 0x0d)
                {  // CR
                    x = 0;
                    continue;
                }
                if (c == 0x0a)
                {  // LF
                    y += yPich;
                    hi += yPich;  // ★
                    continue;
                }

                ushort gid = GetGlyphIndex(gtfJP, c);

                // palt wins over halt when both flags are set. pi and the flag stay set only until
                // the advance step below clears the flag, so a glyph with no table entry is placed
                // plainly.
                if (bプロポ && palt.HasAdjustment(gid))
                {
                    pi = palt.GetAdjustment(gid);
                    isPositioningSupported = true;
                }
                else if (b半角 && halt.HasAdjustment(gid))
                {
                    pi = halt.GetAdjustment(gid);
                    isPositioningSupported = true;
                }

                // 文字幅
                double dx = gtfJP.AdvanceWidths[gid] * fontSize;

                if (isPositioningSupported)
                {
                    // The placement values are multiplied by fontSize like the advance widths;
                    // YPlacement is subtracted, so a positive value raises the glyph on the
                    // canvas.
                    w = x + (pi.XPlacement * fontSize);
                    h = y - (pi.YPlacement * fontSize);
                }
                else
                {
                    w = x;
                    h = y;
                }

                // アウトラインを所得
                Geometry ig = gtfJP.GetGlyphOutline(gid, fontSize, fontSize);

                // 影
                if (shadowX != 0 || shadowY != 0)
                {
                    Path p1 = new Path();
                    p1.Data = ig;
                    p1.Fill = brush3;
                    p1.Opacity = 1.0 - opt2;
                    cv1.Children.Add(p1);
                    double w1 = 0;
                    if (shadowX != 0)
                    {
                        w1 = (fontSize / 100) * shadowX;
                    }
                    p1.SetValue(Canvas.LeftProperty, w + w1);
                    w1 = 0;
                    if (shadowY != 0)
                    {
                        w1 = (fontSize / 100) * shadowY;
                    }
                    p1.SetValue(Canvas.TopProperty, h + w1 - offsetY);
                }

                // ライン
                Path p = new Path();
                p.Data = ig;

                if (thickness == 0)
                {
                    p.StrokeThickness = 0;
                }
                else
                {
                    p.StrokeThickness = thickness / 100 * fontSize;
                    p.Stroke = brush2;
                }

                p.Fill = brush1;
                p.Opacity = 1.0 - opt1;

                cv1.Children.Add(p);

                // Every glyph's Top is lowered by offsetY from GetOffset, on top of any YPlacement
                // already applied to h.
                p.SetValue(Canvas.LeftProperty, w);
                p.SetValue(Canvas.TopProperty, h - offsetY);

                // 文字単位の枠
                if (rectOn)
                {
                    Rectangle r = new Rectangle();
                    r.Height = fontSize;
                    r.Width = gtfJP.AdvanceWidths[gid] * fontSize;
                    r.StrokeThickness = 0.5;
                    r.Stroke = System.Windows.Media.Brushes.Orange;
                    cv1.Children.Add(r);
                    r.SetValue(Canvas.LeftProperty, w);
                    r.SetValue(Canvas.TopProperty, h - fontSize);
                }

                // X 進める
                if (c == 0x20 || c == 0x3000)
                { // 空白
                    double w1 = gtfJP.AdvanceWidths[gid];
                    if (w1 == 0)
                    {
                        w1 = 1;
                    }
                    x = x + (w1 * fontSize) - (w1 * fontSize * (spPich / 10));
                    isPositioningSupported = false;
                }
                else if (isPositioningSupported)
                {
                    // プロポーショナルの場合
                    x = x +
                        (gtfJP.AdvanceWidths[gid] * fontSize) +
                        ((pi.XAdvance) * xPich);
                    isPositioningSupported = false;
                }
                else
                {
                    // Advance
                    x = x + gtfJP.AdvanceWidths[gid] * xPich;
                }
                // wd keeps the furthest pen x over all lines, so it includes offset and the
                // advance after each line's last glyph.
                if (wd < x)
                {
                    wd = x;
                }
            }

            cv1.Width = wd;
            // A row step below about -3.3 makes yPich negative, so enough line feeds can drive hi
            // below 0; the clamp keeps Height non-negative.
            if (hi < 0)
            {
                hi = 0;
            }
            cv1.Height = hi;            // ★

            if (zoomMode == false)
            {
                this.Width = wd;
                this.Height = hi;
                view1.Stretch = Stretch.None;
            }
            else
            {
                view1.Stretch = Stretch.Fill;
            }
        }

        /// <summary>
        /// Walks the text with the same pen rules as PaintText2, starting at x 0 with wd set to
        /// offsetX. It adds no glyph Paths to cv1 and returns the widest pen position through
        /// cv1.Width, which it sets along with the sizes that PaintText2 then sets again.
        /// </summary>
        private double MeasureText2(Canvas cv1)
        {
            double x = 0;
            double w;

            double y = 0;
            double h;

            PositionInfo pi = new PositionInfo();
            bool isPositioningSupported = false;
            bool rectOn = false;

            wd = offsetX;
            hi = fontSize;
            y = fontSize;
            for (int i = 0; i < textData.Length; i++)
            {
                int c = textData[i];
                if (c >= 0xd800 && c <= 0xDBFF)
                {
                    try
                    {
                        c = 0x10000 + (textData[i] - 0xD800) * 0x400 + (textData[i + 1] - 0xDC00);
                        i++;
                    }
                    catch
                    {
                    }
                }
                if (c == 0x0d)
                {  // CR
                    x = 0;
                    continue;
                }
                if (c == 0x0a)
                {  // LF
                    y += yPich;
                    hi += yPich;  // ★
                    continue;
                }

                ushort gid = GetGlyphIndex(gtfJP, c);

                if (bプロポ && palt.HasAdjustment(gid))
                {
                    pi = palt.GetAdjustment(gid);
                    isPositioningSupported = true;
                }
                else if (b半角 && halt.HasAdjustment(gid))
                {
                    pi = halt.GetAdjustment(gid);
                    isPositioningSupported = true;
                }

                // 文字幅
                double dx = gtfJP.AdvanceWidths[gid] * fontSize;

                if (isPositioningSupported)
                {
                    w = x + (pi.XPlacement * fontSize);
                    h = y - (pi.YPlacement * fontSize);
                }
                else
                {
                    w = x;
                    h = y;
                }

                // アウトラインを所得
                Geometry ig = gtfJP.GetGlyphOutline(gid, fontSize, fontSize);

                // 影
                if (shadowX != 0 || shadowY != 0)
                {
                    Path p1 = new Path();
                    p1.Data = ig;
                    p1.Fill = brush3;
                    p1.Opacity = 1.0 - opt2;
                    double w1 = 0;
                    if (shadowX != 0)
                    {
                        w1 = (fontSize / 100) * shadowX;
                    }
                    p1.SetValue(Canvas.LeftProperty, w + w1);
                    w1 = 0;
                    if (shadowY != 0)
                    {
                        w1 = (fontSize / 100) * shadowY;
                    }
                    p1.SetValue(Canvas.TopProperty, h + w1 - offsetY);
                }

                // ライン
                Path p = new Path();
                p.Data = ig;

                if (thickness == 0)
                {
                    p.StrokeThickness = 0;
                }
                else
                {
                    p.StrokeThickness = thickness / 100 * fontSize;
                    p.Stroke = brush2;
                }

                p.Fill = brush1;
                p.Opacity = 1.0 - opt1;

                p.SetValue(Canvas.LeftProperty, w);
                p.SetValue(Canvas.TopProperty, h - offsetY);

                // 文字単位の枠
                if (rectOn == true)
                {
                    Rectangle r = new Rectangle();
                    r.Height = fontSize;
                    r.Width = gtfJP.AdvanceWidths[gid] * fontSize;
                    r.StrokeThickness = 0.5;
                    r.Stroke = System.Windows.Media.Brushes.Orange;
                    cv1.Children.Add(r);
                    r.SetValue(Canvas.LeftProperty, w);
                    r.SetValue(Canvas.TopProperty, h - fontSize);
                }

                // X 進める
                if (c == 0x20 || c == 0x3000)
                { // 空白
                    double w1 = gtfJP.AdvanceWidths[gid];
                    if (w1 == 0)
                    {
                        w1 = 1;
                    }
                    x = x + (w1 * fontSize) - (w1 * fontSize * (spPich / 10));
                    isPositioningSupported = false;
                }
                else if (isPositioningSupported)
                {
                    // プロポーショナルの場合
                    x = x +
                        (gtfJP.AdvanceWidths[gid] * fontSize) +
                        ((pi.XAdvance) * xPich);
                    isPositioningSupported = false;
                }
                else
                {
                    // Advance
                    x = x + gtfJP.AdvanceWidths[gid] * xPich;
                }

                if (wd < x)
                {
                    wd = x;
                }
            }

            cv1.Width = wd;
            if (hi < 0)
            {
                hi = 0;
            }
            cv1.Height = hi;            // ★

            if (zoomMode == false)
            {
                this.Width = wd;
                this.Height = hi;
                view1.Stretch = Stretch.None;
            }
            else
            {
                view1.Stretch = Stretch.Fill;
            }

            return cv1.Width;
        }

        /// <summary>
        /// Takes a full code point, which is why both layout loops join surrogate pairs before
        /// calling it.
        /// </summary>
        private ushort GetGlyphIndex(GlyphTypeface gtf, int c)
        {
            if (gtf.CharacterToGlyphMap.ContainsKey(c))
            {
                // 対応する Unicode が存在する場合 => Unicode の字形
                return gtf.CharacterToGlyphMap[c];
            }
            else
            {
                // 対応する Unicode が存在しない場合 => "？" の字形
                if (gtf.CharacterToGlyphMap.ContainsKey(0x3F))
                {
                    return gtf.CharacterToGlyphMap[0x3F];
                }
            }
            // フォントによっては "？" が存在しない場合もあります => .notdef の字形
            return 0;
        }

        // Y方向オフセット量を得る
        private double GetOffset(GlyphTypeface gtf)
        {
            if (gtf == null) { throw new ArgumentNullException("gtf"); }

            // With empty text, 'A' stands in so an offset can still be measured.
            char mchr = 'A';
            if (textData.Length > 0)
            {
                mchr = textData[0];
            }
            ushort gid = GetGlyphIndex(gtfJP, mchr);
            Geometry ig = gtfJP.GetGlyphOutline(gid, fontSize, fontSize);

            double offsY = 0;
            // Centres the outline height in the em box: fontSize 20 and an outline 14 high give 3.
            // A glyph with no outline, such as a space, has empty bounds whose Height is infinite,
            // so the offset stays 0.
            if (!double.IsInfinity(ig.Bounds.Height))
            {
                offsY = (fontSize - ig.Bounds.Height) / 2;
            }
            return offsY;
        }

    }
}
