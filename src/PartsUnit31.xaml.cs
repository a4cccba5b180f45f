/*
 * Draws a text part as glyph outlines on canvas1, using font and style values that Paint reads
 * from mainWindow.parts by LabelNo, PartsNo and a slot number. SetInitial must run before Paint,
 * because Paint does nothing while mainWindow is null. Paint rebuilds brushes, font tables and the
 * typeface only when their source strings change, then clears the canvas and hands drawing to one
 * of three layout methods chosen by PartsType (31, 32 or 33). The layout methods share the font,
 * pitch, brush and opacity fields, and write the text extent back into wd and hi. zoomMode decides
 * whether the control takes that size or view1 stretches to fill.
 */
using System;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;


namespace チケットクリエーター
{
	/// <summary>
	/// PartsUnit31.xaml の相互作用ロジック
	/// </summary>
	public partial class PartsUnit31 : UserControl,IPartsUnitInterface
	{
		/// <summary>
		/// Together with a slot number, LabelNo and PartsNo address every value Paint reads from
		/// mainWindow.parts.
		/// </summary>
		public int LabelNo { get; set; }
		public int PartsNo { get; set; }
		/// <summary>
		/// PartsType 31 loads the vertical tables and draws with PaintText1; any other value loads
		/// the horizontal tables, and only 32 and 33 draw (PaintText2, PaintText3).
		/// </summary>
		public int PartsType { get; set; }
		public MainWindow mainWindow;
		/// <summary>
		/// Set by Paint: true when slot 4 holds any non-zero value.
		/// </summary>
		public bool zoomMode;
		/// <summary>
		/// wd and hi receive the text extent measured by the last layout pass; they become the
		/// canvas size, and also the control size when zoomMode is false.
		/// </summary>
		public double wd;
		public double hi;

		/// <summary>
		/// Re-read from slot 2 on every Paint; the characters 13 and 10 steer layout instead of
		/// being drawn.
		/// </summary>
		string textData;
		double fontSize;
		string fontName;
		string fontAttribute;
		bool b英文回転;
		bool b半角;
		bool bプロポ;

		/// <summary>
		/// Outline width as a percentage of fontSize; 0 draws no stroke. It stays -1 only until the
		/// first Paint reaches slot 9.
		/// </summary>
		double thickness;
		CustomBrush cBrush1;
		CustomBrush cBrush2;
		CustomBrush cBrush3;
		/// <summary>
		/// The last raw string seen for each brush, so CustomBrush.SetData runs again only when the
		/// slot text changes.
		/// </summary>
		string brush1String;
		string brush2String;
		string brush3String;
		Brush brush1;
		Brush brush2;
		Brush brush3;

		string pitchString;
		/// <summary>
		/// Per-glyph and per-line advance scales derived in Paint from slot 11; spPich shrinks
		/// space advances in tenths.
		/// </summary>
		double xPich;
		double yPich;
		double spPich;
		string shadowString;
		/// <summary>
		/// Shadow offsets as percentages of fontSize; when both are 0, no shadow paths are added.
		/// </summary>
		double shadowX;
		double shadowY;
		/// <summary>
		/// Used only to detect a change in slot 15 that forces the font tables to be rebuilt; the
		/// numeric opacities are read separately into opt1 and opt2.
		/// </summary>
		string opacity;

		/// <summary>
		/// Stays null until a rebuild succeeds, and Paint draws nothing while it is null.
		/// </summary>
		GlyphTypeface gtfJP;
		/// <summary>
		/// Glyph substitution tables, loaded only when PartsType is 31.
		/// </summary>
		WaterTrans.TypeLoader.SingleGlyphConverter vert;
		WaterTrans.TypeLoader.SingleGlyphConverter vrt2;
		/// <summary>
		/// Placement and advance adjustment tables: vhal and vpal for vertical text, halt and palt
		/// for horizontal text.
		/// </summary>
		public WaterTrans.TypeLoader.SingleAdjustmentMetrics vhal;
		public WaterTrans.TypeLoader.SingleAdjustmentMetrics vpal;
		public WaterTrans.TypeLoader.SingleAdjustmentMetrics halt;
		public WaterTrans.TypeLoader.SingleAdjustmentMetrics palt;
		/// <summary>
		/// Set to null when the family name in slot 6 does not resolve to a glyph typeface; the
		/// rebuild is then skipped.
		/// </summary>
		Uri fontUri;
		StyleSimulations fontStyle;
		/// <summary>
		/// Subtracted from 1 to give the opacity of the text (opt1) and of the shadow (opt2); for
		/// example, opt1 = 0.25 gives an opacity of 0.75.
		/// </summary>
		double opt1;
		double opt2;
		double offsetY;

		/// <summary>
		/// The three CustomBrush instances are created once here; Paint reuses them through
		/// SetData.
		/// </summary>
		public PartsUnit31()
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
			shadowX = 0;
			shadowY = 0;
		}
		/// <summary>
		/// The cast throws if main is not a MainWindow.
		/// </summary>
		public void SetInitial(object main, int lable, int parts, int type)
		{
			mainWindow = (MainWindow)main;
			LabelNo = lable;
			PartsNo = parts;
			PartsType = type;
		}
		/// <summary>
		/// Slots are read in a fixed order. tupList records a change of font name, attribute or
		/// opacity string, and only then are the GlyphTypeface and its tables rebuilt. Every early
		/// return leaves the canvas as the previous Paint drew it, because Clear runs only just
		/// before drawing.
		/// </summary>
		public void Paint()
		{
			if (mainWindow == null)
			{
				return;
			}
			textData = mainWindow.parts.GetBase64Data(LabelNo, PartsNo, 2);
			//文字の色
			String str = mainWindow.parts.GetStringData(LabelNo, PartsNo, 3);
			// On the first call brush1String is null, so any non-null string builds the brush.
			if (str != brush1String)
			{
				brush1String = str;
				brush1 = cBrush1.SetData(brush1String);
			}

			//ズーム描画か
			int dint = mainWindow.parts.GetIntData(LabelNo, PartsNo, 4);
			if (dint == 0)
			{
				zoomMode = false;
			}
			else
			{
				zoomMode = true;
			}

			//フォントサイズ
			fontSize = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);

			//フォントの種類
			bool tupList = false;
			str = mainWindow.parts.GetStringData(LabelNo, PartsNo, 6);
			// The family name is turned into a font file URI. If no glyph typeface exists, Paint
			// returns before reading any later slot.
			if (str != fontName)
			{
				fontName = str;
				Typeface myTypeface = new Typeface(fontName);
				GlyphTypeface gtf2;
				if (myTypeface.TryGetGlyphTypeface(out gtf2) == false)
				{
					fontUri = null;
					return;
				}
				fontUri = gtf2.FontUri;
				tupList = true;
			}
			//フォントの属性
			str = mainWindow.parts.GetStringData(LabelNo, PartsNo, 7);
			if (str != fontAttribute)
			{
				// Padding with eight '0' keeps indexes 0 to 4 in range for a short or null string.
				// For example, "1" becomes "100000000", which gives bold only, and "11" gives bold
				// italic.
				fontAttribute = str + "00000000";
				fontStyle = StyleSimulations.None;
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
					// Reached only when the two first characters are not both '1', so at most one
					// of these two assignments applies.
					if (fontAttribute[1] == '1')
					{
						fontStyle = StyleSimulations.ItalicSimulation;
					}
				}
				//属性で指定されたフォントを取得
				if (fontAttribute[2] == '1') { b英文回転 = true; }
				else { b英文回転 = false; }
				if (fontAttribute[3] == '1') { b半角 = true; }
				else { b半角 = false; }
				if (fontAttribute[4] == '1') { bプロポ = true; }
				else { bプロポ = false; }
				tupList = true;
			}
			//描画のα値設定
			str = mainWindow.parts.GetStringData(LabelNo, PartsNo, 15);
			if (str != opacity)
			{
				opacity = str;
				tupList = true;
			}
			//フォントの取得・判定
			if (tupList)
			{
				if (fontUri == null)
				{
					return;
				}
				// The number after '#' in the URI fragment is parsed as the face index passed to
				// TypefaceInfo; a URI without a fragment uses face 0.
				int idx = (fontUri.Fragment == "") ? 0 : int.Parse(fontUri.Fragment.Replace("#", ""));
				gtfJP = new GlyphTypeface(fontUri, fontStyle);
				WaterTrans.TypeLoader.TypefaceInfo tf;
				using (var stream = gtfJP.GetFontStream()) tf = new WaterTrans.TypeLoader.TypefaceInfo(stream, idx);
				// Only the tables for the current orientation are refreshed; the other set keeps
				// whatever an earlier rebuild loaded.
				if (PartsType == 31)
				{
					vert = tf.GetVerticalGlyphConverter();
					vrt2 = tf.GetAdvancedVerticalGlyphConverter();
					vhal = tf.GetHalfAdjustmentMetrics(true);
					vpal = tf.GetProportionalAdjustmentMetrics(true);
				}
				else
				{
					halt = tf.GetHalfAdjustmentMetrics(false);
					palt = tf.GetProportionalAdjustmentMetrics(false);
				}
			}
			//縁取りの太さ
			thickness = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 9);

			//縁取りの色
			str = mainWindow.parts.GetStringData(LabelNo, PartsNo, 10);
			if (str != brush2String)
			{
				brush2String = str;
				brush2 = cBrush2.SetData(brush2String);
			}

			//フォントピッチ
			str = mainWindow.parts.GetStringData(LabelNo, PartsNo, 11);
			pitchString = str;
			mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 11, out double xtext, out double ytext, out spPich);
			// Example: with fontSize 20 and a slot value of 1, the pitch is 20 × 1.3 = 26; a value
			// of 0 gives exactly fontSize.
			xPich = fontSize * (1 + xtext * 0.3);
			yPich = fontSize * (1 + ytext * 0.3);

			//影の位置
			str = mainWindow.parts.GetStringData(LabelNo, PartsNo, 12);
			// The shadow offsets are parsed again only when the slot string changes.
			if (str != shadowString)
			{
				shadowString = str;
				mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 12, out shadowX, out shadowY);
			}

			//影の色
			str = mainWindow.parts.GetStringData(LabelNo, PartsNo, 13);
			if (str != brush3String)
			{
				brush3String = str;
				brush3 = cBrush3.SetData(brush3String);
			}

			//透過率
			//テキストのα値
			mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 15, out opt1, out opt2);

			//表示描画処理
			if (gtfJP == null)
			{
				return;
			}
			if (fontSize == 0)
			{
				return;
			}
			// Recomputed on every Paint, because it depends on both the first character and
			// fontSize.
			offsetY = GetOffset(gtfJP);
			// Clearing first makes each Paint a full rebuild rather than an addition to earlier
			// paths.
			canvas1.Children.Clear();
			//縦書きテキスト
			if (PartsType == 31)
			{
				PaintText1(canvas1);
			}
			//横書きテキスト
			if (PartsType == 32)
			{
				PaintText2(canvas1);
			}
			//横書き時計回りテキスト
			if (PartsType == 33)
			{
				PaintText3(canvas1);
			}
		}

		//縦書きテキスト
		private void PaintText1(Canvas cv1)
		{
			double y = 0;
			double x = 0;
			double x1 = 0;
			double y1 = 0;

			//縦幅（繰り返し幅）を計算
			wd = fontSize;
			for (int i = 0; i <= textData.Length - 1; i++)
			{
				//文字コードを取得
				if (textData[i] == '\n')
				{
					//改行コードなら
					wd += xPich;
				}
			}
			if (wd < 0) { return; }
			cv1.Width = wd;
			if (!zoomMode) { Width = wd; }

			//縦書きのネイティブなフォントの調整機能を取り出す
			WaterTrans.TypeLoader.PositionInfo pinfo = new WaterTrans.TypeLoader.PositionInfo();
			bool b調整 = false;
			int gw0;

			hi = fontSize;
			// Columns start at the right edge and move left. y is the glyph origin and starts one
			// fontSize down.
			x = Width - fontSize;
			if (zoomMode) { x = cv1.Width - fontSize; }
			y = fontSize;
			for (int i = 0; i <= textData.Length - 1; i++)
			{
				//文字コードを取得
				gw0 = textData[i];
				//サロゲートペア
				if (gw0 >= 0xD800 && gw0 <= 0xDBFF)
				{
					try
					{
						// A high surrogate in the last position ends the loop. Otherwise the pair
						// is combined; for example, D842 DFB7 gives 0x10000 + 0x42 × 0x400 + 0x3B7
						// = 0x20BB7.
						if (i == textData.Length - 1) { break; }
						gw0 = 0x10000 + (textData[i] - 0xD800) * 0x400 + (textData[i + 1] - 0xDC00);
						i += 1;
					}
					catch
					{
					}
				}
				//折り返し処理
				if (gw0 == 13)
				{
					x -= xPich;
					continue;
				}

				//改行処理
				if (gw0 == 10)
				{
					y = fontSize;
					continue;
				}
				ushort w = GetGlyphIndex(gtfJP, gw0);

				//縦書き用のグリフに置換
				if (b英文回転 && vrt2.Count != 0)
				{
					w = vrt2.Convert(w);
				}
				else
				{
					if (vert.Count != 0)
					{
						w = vert.Convert(w);
					}
				}

				//インデックスから調整機能を取得
				if (bプロポ && vpal.HasAdjustment(w))
				{
					//縦書きデータ・プロポーショナル（名前：vpal）
					pinfo = vpal.GetAdjustment(w);
					b調整 = true;
				}
				else if (b半角 && vhal.HasAdjustment(w))
				{
					//縦書きデータ・文字種類半角（名前：vhal）
					pinfo = vhal.GetAdjustment(w);
					b調整 = true;
				}

				//テキスト配置
				if (b調整)
				{
					// Placements are in em units scaled by fontSize; YPlacement is subtracted
					// because canvas y grows downward.
					x1 = x + pinfo.XPlacement * fontSize;
					y1 = y - pinfo.YPlacement * fontSize;
				}
				else
				{
					x1 = x;
					y1 = y;
				}

				Geometry gm = gtfJP.GetGlyphOutline(w, fontSize, fontSize);

				//文字幅によるセンタリング
				double xx1 = x1;
				//半角文字
				if (gtfJP.AdvanceWidths[w] < 1)
				{
					//フォントの送り量
					double w1 = gtfJP.AdvanceWidths[w];
					double sa = fontSize - (w1 * fontSize);
					xx1 = x1 + (sa / 2);
				}
				//影テキスト描画
				if (shadowX != 0 || shadowY != 0)
				{
					Path shadowpath = new Path
					{
						Data = gm,
						Fill = brush3,
						Opacity = 1 - opt2
					};
					cv1.Children.Add(shadowpath);
					double xx = 0;
					if (shadowX != 0)
					{
						xx = (fontSize / 100) * shadowX;
					}
					shadowpath.SetValue(Canvas.LeftProperty, (xx1 + xx));
					xx = 0;
					if (shadowY != 0)
					{
						xx = (fontSize / 100) * shadowY;
					}
					shadowpath.SetValue(Canvas.TopProperty, (y1 + xx - offsetY));
				}

				//表示テキスト描画
				Path mypath = new Path
				{
					Data = gm
				};
				if (thickness == 0)
				{
					mypath.StrokeThickness = 0;
				}
				else
				{
					mypath.StrokeThickness = (thickness / 100) * fontSize;
					mypath.Stroke = brush2;
				}
				mypath.Fill = brush1;
				mypath.Opacity = 1 - opt1;
				cv1.Children.Add(mypath);
				mypath.SetValue(Canvas.LeftProperty, xx1);
				mypath.SetValue(Canvas.TopProperty, (y1 - offsetY));

				//縦位置の算出
				if (gw0 == ' ' || gw0 == '\u3000')
				{
					//スペースの場合
					double x2 = gtfJP.AdvanceHeights[w];
					if (x2 == 0) { x2 = 1; }
					y = y + ((x2 * fontSize) - ((x2 * fontSize) * (spPich / 10)));
					b調整 = false;
				}
				else
				{
					//文字種類固定文字
					if (b調整)
					{
						// An adjusted glyph advances by its full height at fontSize plus YAdvance
						// scaled by yPich.
						y = y + (gtfJP.AdvanceHeights[w] * fontSize + pinfo.YAdvance * yPich);
						b調整 = false;
					}
					else
					{
						double y2 = gtfJP.AdvanceHeights[w];
						if (y2 == 0) { y2 = 1; }
						y += y2 * yPich;
					}
				}

				//縦幅
				if (hi < y)
				{
					hi = y;
				}
			}
			//最後の行ズレの解消
			hi -= yPich;
			if (hi < 0) { hi = 0; }
			cv1.Height = hi;
			// Without zoom, the control takes the text size; with zoom, view1 stretches the canvas
			// to the control's size instead.
			if (!zoomMode)
			{
				Height = hi;
				view1.Stretch = Stretch.None;
			}
			else
			{
				view1.Stretch = Stretch.Fill;
			}
		}

		//横書きテキスト
		private void PaintText2(Canvas cv1)
		{
			double x = 0;
			double y = 0;
			double x1 = 0;
			double y1 = 0;

			//各文字の幅を計算
			WaterTrans.TypeLoader.PositionInfo pinfo = new WaterTrans.TypeLoader.PositionInfo();
			// Plays the same role as b調整 in PaintText1: set for one glyph and cleared after its
			// advance.
			bool Bメトリック無し必要 = false;
			wd = 0;
			hi = fontSize;
			y = fontSize;
			for (int i = 0; i <= textData.Length - 1; i++)
			{
				int gw0 = textData[i];
				//サロゲートペア
				if (gw0 >= 0xD800 && gw0 <= 0xDBFF)
				{
					try
					{
						gw0 = 0x10000 + (textData[i] - 0xD800) * 0x400 + (textData[i + 1] - 0xDC00);
						i += 1;
					}
					catch
					{
					}
				}

				//改行処理
				if (gw0 == 13)
				{
					x = 0;
					continue;
				}
				if (gw0 == 10)
				{
					y += yPich;
					hi += yPich;
					continue;
				}

				ushort w = GetGlyphIndex(gtfJP, gw0);

				//インデックスから調整機能を取得
				if (bプロポ && palt.HasAdjustment(w))
				{
					//横書きデータ・プロポーショナル（名前：palt）
					pinfo = palt.GetAdjustment(w);
					Bメトリック無し必要 = true;
				}
				else if (b半角 && halt.HasAdjustment(w))
				{
					//横書きデータ・文字種類半角（名前：halt）
					pinfo = halt.GetAdjustment(w);
					Bメトリック無し必要 = true;
				}

				if (Bメトリック無し必要)
				{
					//プロポーショナルと文字種類固定（半角）
					//プロポーショナルと文字種類固定（全角）
					x1 = x + pinfo.XPlacement * fontSize;
					y1 = y - pinfo.YPlacement * fontSize;
				}
				else
				{
					//文字種類固定文字
					x1 = x;
					y1 = y;
				}
				Geometry gm = gtfJP.GetGlyphOutline(w, fontSize, fontSize);

				//影テキスト描画
				if (shadowX != 0 || shadowY != 0)
				{
					Path shadowpath = new Path
					{
						Data = gm,
						Fill = brush3,
						Opacity = 1 - opt2
					};
					cv1.Children.Add(shadowpath);
					double xx = 0;
					if (shadowX != 0)
					{
						xx = (fontSize / 100) * shadowX;
					}
					shadowpath.SetValue(Canvas.LeftProperty, (x1 + xx));
					xx = 0;
					if (shadowY != 0)
					{
						xx = (fontSize / 100) * shadowY;
					}
					shadowpath.SetValue(Canvas.TopProperty, (y1 + xx - offsetY));
				}

				//表示テキスト描画
				Path mypath = new Path
				{
					Data = gm
				};
				if (thickness == 0)
				{
					mypath.StrokeThickness = 0;
				}
				else
				{
					mypath.StrokeThickness = (thickness / 100) * fontSize;
					mypath.Stroke = brush2;
				}
				mypath.Fill = brush1;
				mypath.Opacity = 1 - opt1;
				cv1.Children.Add(mypath);
				mypath.SetValue(Canvas.LeftProperty, x1);
				mypath.SetValue(Canvas.TopProperty, (y1 - offsetY));

				//横位置と文字周辺の計
				if (gw0 == ' ' || gw0 == '\u3000')
				{
					//スペースの場合
					double x2 = gtfJP.AdvanceWidths[w];
					if (x2 == 0) { x2 = 1; }
					x += (x2 * fontSize) - ((x2 * fontSize) * (spPich / 10));
					Bメトリック無し必要 = false;
				}
				else
				{
					//文字種類固定文字
					if (Bメトリック無し必要)
					{
						x += gtfJP.AdvanceWidths[w] * fontSize + pinfo.XAdvance * xPich;
						Bメトリック無し必要 = false;
					}
					else
					{
						// An unadjusted glyph advances by its advance width × xPich.
						x += (gtfJP.AdvanceWidths[w] * xPich);
					}
				}

				// wd keeps the widest line reached.
				if (wd < x)
				{
					wd = x;
				}
			}

			cv1.Width = wd;
			if (hi < 0) { hi = 0; }
			cv1.Height = hi;
			if (!zoomMode)
			{
				Width = wd;
				Height = hi;
				view1.Stretch = Stretch.None;
			}
			else
			{
				view1.Stretch = Stretch.Fill;
			}
		}

		//横書き時計回りテキスト
		private void PaintText3(Canvas cv1)
		{
			// This starting value is replaced once the column count is known.
			double x = Width - fontSize;
			double y = 0;
			double x1 = 0;
			double y1 = 0;

			// One RotateTransform is shared by every path; it turns each glyph 90° around its own
			// top-left position.
			RotateTransform rot1 = new RotateTransform(90);

			//各文字の幅を計算
			WaterTrans.TypeLoader.PositionInfo pinfo = new WaterTrans.TypeLoader.PositionInfo();
			bool Bメトリック無し必要 = false;
			hi = 0;

			//縦幅（繰り返し幅）を計算
			wd = fontSize;
			for (int i = 0; i <= textData.Length - 1; i++)
			{
				//改行コードを取得
				if (textData[i] == '\n')
				{
					wd += xPich;
				}
			}
			cv1.Width = wd;
			if (!zoomMode) { Width = wd; }

			// Columns run right to left as in PaintText1, but here 13 resets y and 10 moves to the
			// next column.
			x = wd - fontSize;
			for (int i = 0; i <= textData.Length - 1; i++)
			{
				//文字コードを取得
				int gw0 = textData[i];
				//サロゲートペア
				if (gw0 >= 0xD800 && gw0 <= 0xDBFF)
				{
					try
					{
						gw0 = 0x10000 + (textData[i] - 0xD800) * 0x400 + (textData[i + 1] - 0xDC00);
						i += 1;
					}
					catch
					{
					}
				}

				//改行処理
				if (gw0 == 13)
				{
					y = 0;
					continue;
				}
				if (gw0 == 10)
				{
					x -= xPich;
					continue;
				}

				ushort w = GetGlyphIndex(gtfJP, gw0);

				//インデックスから調整機能を取得
				if (bプロポ && palt.HasAdjustment(w))
				{
					//横書きデータ・プロポーショナル（名前：palt）
					pinfo = palt.GetAdjustment(w);
					Bメトリック無し必要 = true;
				}
				else if (b半角 && halt.HasAdjustment(w))
				{
					//文字種類固定（半角）
					//横書きデータ
					pinfo = halt.GetAdjustment(w);
					Bメトリック無し必要 = true;
				}

				if (Bメトリック無し必要)
				{
					//プロポーショナルと文字種類固定
					x1 = x + pinfo.YPlacement * fontSize;
					y1 = y + pinfo.XPlacement * fontSize;
				}
				else
				{
					//文字種類固定文字
					x1 = x;
					y1 = y;
				}
				Geometry gm = gtfJP.GetGlyphOutline(w, fontSize, fontSize);

				//影テキスト描画
				if (shadowX != 0 || shadowY != 0)
				{
					Path shadowpath = new Path
					{
						RenderTransform = rot1,
						Data = gm,
						Fill = brush3,
						Opacity = 1 - opt2
					};
					cv1.Children.Add(shadowpath);
					double xx = 0;
					if (shadowX != 0)
					{
						xx = (fontSize / 100) * shadowX;
					}
					// offsetY is added to Left rather than Top because the rotation turns the
					// glyph's vertical offset into a horizontal one.
					shadowpath.SetValue(Canvas.LeftProperty, (x1 + xx + offsetY));
					xx = 0;
					if (shadowY != 0)
					{
						xx = (fontSize / 100) * shadowY;
					}
					shadowpath.SetValue(Canvas.TopProperty, (y1 + xx));
				}

				//表示テキスト描画
				Path mypath = new Path
				{
					RenderTransform = rot1,
					Data = gm
				};
				if (thickness == 0)
				{
					mypath.StrokeThickness = 0;
				}
				else
				{
					mypath.StrokeThickness = (thickness / 100) * fontSize;
					mypath.Stroke = brush2;
				}
				mypath.Fill = brush1;
				mypath.Opacity = 1 - opt1;
				cv1.Children.Add(mypath);
				mypath.SetValue(Canvas.LeftProperty, (x1 + offsetY));
				mypath.SetValue(Canvas.TopProperty, y1);

				if (gw0 == ' ' || gw0 == '\u3000')
				{
					//スペースの場合
					double x2 = gtfJP.AdvanceWidths[w];
					if (x2 == 0) { x2 = 1; }
					y = y + ((x2 * fontSize) - ((x2 * fontSize) * (spPich / 10)));
				}
				else
				{
					//文字種類固定文字
					if (Bメトリック無し必要)
					{
						// pinfo is reset after use, so a later glyph without an adjustment does
						// not reuse these values.
						y = y + pinfo.XPlacement * fontSize + gtfJP.AdvanceWidths[w] * yPich;
						pinfo = new WaterTrans.TypeLoader.PositionInfo();
						Bメトリック無し必要 = false;
					}
					else
					{
						y+=gtfJP.AdvanceWidths[w] * yPich;
					}
				}

				// hi keeps the longest column reached along y.
				if(hi < y)
				{
					hi = y;
				}
			}
			if (hi < 0) { hi = 0; }
			cv1.Height = hi;
			if (!zoomMode)
			{
				Height = hi;
				view1.Stretch = Stretch.None;
			}
			else
			{
				view1.Stretch = Stretch.Fill;
			}
		}

		//インデックスを取得
		private ushort GetGlyphIndex(GlyphTypeface gtf, int c)
		{
			// Falls back to the '?' glyph, then to glyph 0 when the font has neither.
			if (gtf.CharacterToGlyphMap.ContainsKey(c))
			{
				return gtf.CharacterToGlyphMap[c];
			}
			//該当の文字がない場合は「?」を使う
			if (gtf.CharacterToGlyphMap.ContainsKey(63))
			{
				return gtf.CharacterToGlyphMap[63];
			}
			return 0;
		}
		//テキストの横書きと縦書きとでオフセット
		private double GetOffset(GlyphTypeface gtf)
		{
			// 'A' stands in when the text is empty, so the offset is always taken from a real
			// outline.
			char ct = 'A';
			if (textData.Length > 0)
			{
				ct = textData[0];
			}
			ushort c1 = GetGlyphIndex(gtfJP, ct);
			Geometry gm = gtfJP.GetGlyphOutline(c1, fontSize, fontSize);
			//縦書きと横書きとで、保持しているフォントが違うので、オフセット値は外部で指定
			double o1 = 0;
			// A glyph with no outline, such as a space, has empty bounds with an infinite height,
			// and the offset stays 0.
			if (!double.IsInfinity(gm.Bounds.Height))
			{
				// Example: fontSize 20 and an outline 14 high give an offset of (20 − 14) / 2 = 3.
				o1 = (fontSize - gm.Bounds.Height) /2;
			}
			return o1;
		}
	}
}
