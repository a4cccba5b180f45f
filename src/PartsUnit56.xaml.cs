/*
 * Draws one line of text as separate glyph outline paths on canvas1, using settings read by label
 * and part number from the main window's parts store. SetInitial binds the window and indices and
 * must run first. Paint then reads the settings, rebuilds a brush only when its source string
 * changes, and recreates the glyph typeface and its spacing tables only when the font name,
 * attribute string or opacity string changes. PaintText2 lays the glyphs out left to right, with
 * separate size, baseline and spacing values for text before, at and after a '/'. It then sizes
 * the canvas, and sometimes the control, from the resulting extent.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WaterTrans.TypeLoader;

namespace チケットクリエーター
{
    public partial class PartsUnit56 : UserControl, IPartsUnitInterface
    {
        public MainWindow mainWindow;

        public int LabelNo { get; set; }
        public int PartsNo { get; set; }
        public int PartsType { get; set; }
        public bool zoomMode;//trueで親の大きさを手なずけ、ズームします。
        public double wd;//パーツ幅。StretchをNone、もしくはUniformにかかわらず、このパーツの幅データを渡していく
        public double hi;//パーツ高さ。StretchをNone、もしくはUniformにかかわらず、このパーツの高さを渡していく

        #region 各パーツの要素
        private string textData;//編集が可能な文字列データ
        private double fontSize;//フォントサイズ
        private string fontName;//フォントの名前
        private string fontAttribute;
        private bool b半角;
        private bool bプロポ;
        private double thickness;//文字の太さ
        private CustomBrush cBrush1;
        private CustomBrush cBrush2;
        private CustomBrush cBrush3;
        private string brush1String;
        private string brush2String;
        private string brush3String;
        private Brush brush1;
        private Brush brush2;
        private Brush brush3;
        private double yPich;//left文字の高さ調整
        private string shadowString;
        private double shadowX;//影位置
        private double shadowY;//影位置
        private string opacity;
        #endregion

        /// <summary>
        /// Glyph typeface built from fontUri with the current bold/italic simulation. It stays null
        /// until a font has loaded, and Paint draws nothing while it is null.
        /// </summary>
        GlyphTypeface gtfJP;
        public SingleAdjustmentMetrics vhal;
        public SingleAdjustmentMetrics vpal;
        /// <summary>
        /// Half-width and proportional adjustment tables, both read from the same font face
        /// whenever gtfJP is rebuilt.
        /// </summary>
        public SingleAdjustmentMetrics halt;
        public SingleAdjustmentMetrics palt;
        Uri fontUri;
        StyleSimulations fontStyle;
        /// <summary>
        /// Opacity reductions read from item 15: opt1 applies to the main glyphs and opt2 to the
        /// shadow, each as 1 minus the value.
        /// </summary>
        double opt1;
        double opt2;
        double offsetY;
        /// <summary>
        /// Item 17 values for text before the '/' (s20 to s23) and item 18 values for text after it
        /// (s30 to s33). s20/s22 and s30/s32 are divided by 10, while s21, s23, s31 and s33 are
        /// used as plain fractions.
        /// </summary>
        double s20, s21, s22, s23;
        double s30, s31, s32, s33;

        /// <summary>
        /// The three CustomBrush objects are kept for the life of the control, and each brush
        /// string is converted through them.
        /// </summary>
        public PartsUnit56()
        {
            InitializeComponent();

            thickness = -1;
            fontStyle = StyleSimulations.None;
            cBrush1 = new CustomBrush();
            cBrush2 = new CustomBrush();
            cBrush3 = new CustomBrush();
            yPich = 0;
            shadowX = 0;
            shadowY = 0;
            s20 = s21 = s22 = s23 = 0;
            s30 = s31 = s32 = s33 = 0;
        }

        /// <summary>
        /// Until this runs, mainWindow is null and Paint returns without drawing.
        /// </summary>
        public void SetInitial(object main, int lable, int parts, int type)
        {
            mainWindow = (MainWindow)main;
            LabelNo = lable;
            PartsNo = parts;
            PartsType = type;
        }

        public void Paint()
        {
            if (mainWindow == null)
            {
                return;
            }

            //テキスト
            textData = mainWindow.parts.GetStringData(LabelNo, PartsNo, 2);

            #region
            // Each brush is rebuilt only when its string differs from the cached one, so repeated
            // Paint calls with unchanged data reuse the same Brush.
            string s3 = mainWindow.parts.GetStringData(LabelNo, PartsNo, 3);
            if (s3 != brush1String)
            {
                brush1String = s3;
                brush1 = cBrush1.SetData(brush1String);
            }
            #endregion

            int ai4 = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
            zoomMode = ai4 != 0;

            fontSize = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);

            bool paintflag = false;

            #region フォントネームをゲットして「gtf」を作る
            string s6 = mainWindow.parts.GetStringData(LabelNo, PartsNo, 6);
            // If the font is not found, fontUri is cleared and Paint stops early. fontName has
            // already been updated, so the next call with the same name skips this block.
            if (s6 != fontName)
            {
                fontName = s6;
                Typeface typeface = new Typeface(fontName);
                GlyphTypeface glyphTypeface;
                if (typeface.TryGetGlyphTypeface(out glyphTypeface) == false)
                {
                    fontUri = null;
                    return;
                }
                fontUri = glyphTypeface.FontUri;
                paintflag = true;
            }
            #endregion

            #region 属性 0000000
            string s7 = mainWindow.parts.GetStringData(LabelNo, PartsNo, 7);
            if (s7 != fontAttribute)
            {
                // Padding with zeros ensures indices 0 to 4 exist even for a short or empty
                // string. For example, "01011" pads to "0101100000000" and gives italic,
                // half-width and proportional.
                fontAttribute = s7 + "00000000";
                fontStyle = StyleSimulations.None;
                // Index 0 set means bold and index 1 set means italic, and both together select
                // the combined simulation. The else branch lets italic override bold only when
                // bold is absent.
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
                        fontStyle = StyleSimulations.ItalicSimulation;
                    }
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

                paintflag = true;
            }
            #endregion

            #region 不透明度
            string s15 = mainWindow.parts.GetStringData(LabelNo, PartsNo, 15);
            if (s15 != opacity)
            {
                opacity = s15;
                paintflag = true;
            }
            #endregion

            // The typeface and spacing tables are rebuilt only when font, attributes or opacity
            // text changed, because opening the font stream is comparatively costly.
            if (paintflag)
            {
                if (fontUri == null)
                {
                    return;
                }

                int FaceIndex;
                // A font URI fragment names the face inside a collection file: "#1" gives face 1,
                // and no fragment means face 0.
                if (fontUri.Fragment == "")
                {
                    FaceIndex = 0;
                }
                else
                {
                    FaceIndex = int.Parse(fontUri.Fragment.Replace("#", ""));
                }

                gtfJP = new GlyphTypeface(fontUri, fontStyle);
                TypefaceInfo Info;
                // The stream is read once to build the metrics and is disposed straight after.
                using (var stream = gtfJP.GetFontStream()) Info = new TypefaceInfo(stream, FaceIndex);
                halt = Info.GetHalfAdjustmentMetrics(false);//空き詰め半角
                palt = Info.GetProportionalAdjustmentMetrics(false);//プロポーショナル
            }

            thickness = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);

            #region
            string s10 = mainWindow.parts.GetStringData(LabelNo, PartsNo, 10);
            if (s10 != brush2String)
            {
                brush2String = s10;
                brush2 = cBrush2.SetData(brush2String);
            }
            #endregion

            #region
            string s12 = mainWindow.parts.GetStringData(LabelNo, PartsNo, 12);
            if (s12 != shadowString)
            {
                shadowString = s12;
                // Shadow offsets are parsed only when the raw string changes, so shadowX and
                // shadowY keep their previous values otherwise.
                mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 12, out shadowX, out shadowY);
            }
            #endregion

            #region
            string s13 = mainWindow.parts.GetStringData(LabelNo, PartsNo, 13);
            if (s13 != brush3String)
            {
                brush3String = s13;
                brush3 = cBrush3.SetData(brush3String);
            }
            #endregion

            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 15, out opt1, out opt2);
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 17, out s20, out s21, out s22, out s23);
            mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 18, out s30, out s31, out s32, out s33);

            // This check also covers a font that has never loaded, because gtfJP stays null until
            // the rebuild block succeeds.
            if (gtfJP == null)
            {
                return;
            }

            if (fontSize == 0)
            {
                return;
            }

            // The sample offset is stored but does not feed into the layout below.
            offsetY = GetOffset(gtfJP);
            // The canvas is cleared on every successful paint because each glyph is added as a new
            // Path.
            canvas1.Children.Clear();
            PaintText2(canvas1);
        }

        private void PaintText2(Canvas cv1)
        {
            double x = 0;
            double y = 0;
            double dy = fontSize;

            PositionInfo MyPositionInfo = new PositionInfo();
            bool gflag = false;

            double fs;
            double rs = 0;
            double dy2 = fontSize;
            // yPich is only ever 0 here, so this transform is an identity rotation and is never
            // attached to anything.
            RotateTransform myRotateTransform = new RotateTransform(yPich * 10);

            int t1 = 0;
            int t2 = 0;
            string[] data = textData.Split('/');
            if (data.Length > 1)
            {
                int.TryParse(data[0], out t1);
                int.TryParse(data[1], out t2);
            }

            wd = 0;
            hi = fontSize;
            int div = 0;
            fs = fontSize;
            // The div state is 0 before the first '/', 1 on the '/' itself, and 2 for every
            // character after it. A later '/' sets div back to 1 for that character.
            for (int t = 0; t <= textData.Length - 1; t++)
            {
                char c = textData[t];
                if (c == '/')
                {
                    div = 1;
                }
                else if (div == 1)
                {
                    div = 2;
                }

                if (div == 0)
                {
                    // The part before the slash shrinks by s20 tenths: with fontSize 40 and s20 =
                    // 2, fs becomes 32. rs then raises the baseline by the 8 lost, minus s22
                    // tenths of fontSize.
                    fs = fontSize - (fontSize * (s20 / 10));
                    rs = fontSize - fs - (fontSize * (s22 / 10));
                }
                if (div == 1)
                {
                    fs = fontSize;
                    rs = 0;
                }
                if (div == 2)
                {
                    // After the slash, positive s32 makes rs negative, which lowers the baseline
                    // by s32 tenths of fontSize.
                    fs = fontSize - (fontSize * (s30 / 10));
                    rs = -(fontSize * (s32 / 10));
                }

                ushort g = GetGlyphIndex(gtfJP, c);
                // A proportional adjustment takes priority over a half-width one. Either shifts
                // the drawn position by XPlacement times fs and later changes the advance.
                if (bプロポ == true && palt.HasAdjustment(g) == true)
                {
                    MyPositionInfo = palt.GetAdjustment(g);
                    gflag = true;
                }
                else if (b半角 == true && halt.HasAdjustment(g) == true)
                {
                    MyPositionInfo = halt.GetAdjustment(g);
                    gflag = true;
                }

                if (gflag == true)
                {
                    y = x + MyPositionInfo.XPlacement * fs;
                }
                else
                {
                    y = x;
                }

                // The outline's origin is the glyph baseline, so Canvas.Top below places the
                // baseline at dy - rs.
                Geometry HiraganaGeometry = gtfJP.GetGlyphOutline(g, fs, fs);

                #region 影
                // The shadow is added to the canvas before the main glyph, so it sits underneath
                // it. Offsets are percentages of fontSize: with fontSize 40 and shadowX 5, the
                // shadow moves 2 units right.
                if (shadowX != 0 || shadowY != 0)
                {
                    Path HiraganaGlyphRun_s = new Path
                    {
                        Data = HiraganaGeometry,
                        Fill = brush3,
                        Opacity = 1 - opt2,
                    };
                    cv1.Children.Add(HiraganaGlyphRun_s);
                    double val = 0;
                    if (shadowX != 0)
                    {
                        val = (fontSize / 100) * shadowX;
                    }
                    HiraganaGlyphRun_s.SetValue(Canvas.LeftProperty, y + val);
                    val = 0;
                    if (shadowY != 0)
                    {
                        val = (fontSize / 100) * shadowY;
                    }
                    HiraganaGlyphRun_s.SetValue(Canvas.TopProperty, dy + val - rs);
                }
                #endregion

                Path HiraganaGlyphRun = new Path
                {
                    Data = HiraganaGeometry,
                };
                if (thickness == 0)
                {
                    HiraganaGlyphRun.StrokeThickness = 0;
                }
                else
                {
                    // Stroke width is a percentage of the glyph's own size: thickness 5 with fs 32
                    // gives 1.6.
                    HiraganaGlyphRun.StrokeThickness = (thickness / 100) * fs;
                    HiraganaGlyphRun.Stroke = brush2;
                }
                HiraganaGlyphRun.Fill = brush1;
                HiraganaGlyphRun.Opacity = 1 - opt1;

                cv1.Children.Add(HiraganaGlyphRun);

                HiraganaGlyphRun.SetValue(Canvas.LeftProperty, y);
                HiraganaGlyphRun.SetValue(Canvas.TopProperty, dy - rs);

                if (gflag)
                {
                    // Adjusted glyphs advance by their width plus XAdvance, both scaled by fs, and
                    // skip the per-part spacing values.
                    x = x + gtfJP.AdvanceWidths[g] * fs + MyPositionInfo.XAdvance * fs;
                    gflag = false;
                }
                else
                {
                    if (div == 0)
                    {
                        // The last glyph before the slash is tightened by s21 of its unscaled
                        // width. Other glyphs are tightened by s23 of their scaled width. For
                        // example, an advance of 0.5, fs 32 and s23 0.1 move x by 16 - 1.6 = 14.4.
                        if (t + 1 >= textData.Length || textData[t + 1] != '/')
                        {
                            x += fs * gtfJP.AdvanceWidths[g];
                            x -= (fs * gtfJP.AdvanceWidths[g] * s23);
                        }
                        else
                        {
                            x += fs * gtfJP.AdvanceWidths[g];
                            x -= (fontSize * gtfJP.AdvanceWidths[g] * s21);
                        }
                    }
                    else if (div == 1)
                    {
                        // The slash is drawn at full size and records its width in dy2, which
                        // later serves as a minimum canvas width.
                        dy2 = fontSize * gtfJP.AdvanceWidths[g];
                        x += fontSize * gtfJP.AdvanceWidths[g];
                        x -= (fontSize * gtfJP.AdvanceWidths[g] * s31);
                    }
                    else if (div == 2)
                    {
                        // Only the first character after the slash is tightened by s33, and the
                        // rest advance by their full scaled width.
                        if (textData[t - 1] == '/')
                        {
                            x += fs * gtfJP.AdvanceWidths[g];
                            x -= (fs * gtfJP.AdvanceWidths[g] * s33);
                        }
                        else
                        {
                            x += fs * gtfJP.AdvanceWidths[g];
                        }
                    }
                }

                if (wd < x)
                {
                    wd = x;
                }
            }
            // The width never falls below fontSize, or below the slash's width if a slash was
            // drawn. A negative fontSize is clamped to zero height.
            if (wd < dy2)
            {
                wd = dy2;
            }
            cv1.Width = wd;
            if (hi < 0)
            {
                hi = 0;
            }
            cv1.Height = hi;
            // Without zoom, the control takes the natural text size. With zoom, Stretch.Fill
            // scales the canvas to whatever size the parent gives, without keeping the aspect
            // ratio.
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

        private ushort GetGlyphIndex(GlyphTypeface gtf, char c)
        {
            // Characters missing from the font fall back to the glyph for '?', then to glyph 0,
            // the font's .notdef glyph.
            if (gtf.CharacterToGlyphMap.ContainsKey(c))
            {
                return gtf.CharacterToGlyphMap[c];
            }
            else if (gtf.CharacterToGlyphMap.ContainsKey(0x003F))
            {
                return gtf.CharacterToGlyphMap[0x003F];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 最初の文字列をサンプルに、オフセットを返します。
        /// </summary>
        private double GetOffset(GlyphTypeface gtf)
        {
            char c = 'A';
            // The first character is used only when the text has at least two characters.
            // Otherwise 'A' is the sample.
            if (textData.Length > 1)
            {
                c = textData[0];
            }

            ushort idx = GetGlyphIndex(gtfJP, c);
            Geometry g = gtfJP.GetGlyphOutline(idx, fontSize, fontSize);

            double offsetY = 0;
            // An empty outline, such as a space, has infinite bounds height, so the offset stays
            // 0. With fontSize 40 and an outline height of 28, the offset is 6.
            if (!Double.IsInfinity(g.Bounds.Height))
            {
                offsetY = (fontSize - g.Bounds.Height) / 2;
            }

            return offsetY;
        }
    }
}
