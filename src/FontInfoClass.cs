/*
 * Keeps a list of installed font entries, marks which of them are symbol fonts, and narrows the
 * list by flags. Each FontDataInfo fills its own font data through GetData, and FontInfoClass
 * holds those entries in fontList1. It filters them into a fresh SortableCollection and switches
 * their Symbol flag and display font. The symbols list comes from a Shift_JIS text file, or from a
 * built-in set when the file gives no lines, and CheckSymbolList queries it. SaveSymbolList writes
 * the currently flagged names in the same one-name-per-line format that LoadSymbolList reads.
 */
namespace チケットクリエーター
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Text;
    using WaterTrans.TypeLoader;
    using System.Windows;
    using System.Windows.Media;

    public class FontInfoClass
    {
        public SortableCollection fontList1 { get; set; }

        public SortableCollection fontList2 { get; set; }

        public List<string> symbols = new List<string>();

        public FontInfoClass()
        {
            fontList1 = new SortableCollection();
            fontList2 = new SortableCollection();
        }

        /// <summary>
        /// Builds a new collection from fontList1 and replaces the caller's reference with it, so
        /// the list passed in is never modified, and fontList1 order is kept. Each flag acts only
        /// when it equals 1. f4 keeps just Symbol fonts and skips every other test. f1 drops fonts
        /// whose Jp is 0, f2 drops four named ExtB families and any font under 10000 glyphs, and f3
        /// drops fonts lacking vertical substitutions.
        /// </summary>
        public void Filter(int f1, int f2, int f3, int f4, ref SortableCollection list )
        {
            list = new SortableCollection();
            foreach (var font in fontList1)
            {
                if (f4 == 1)
                {
                    if (font.Symbol)
                    {
                        list.Add(font);
                    }
                    continue;
                }
                if ((f1 == 1) && (font.Jp == 0))
                {
                    continue;
                }
                // Example: with f2 = 1, a font whose codeCount is 9000 is skipped even when its
                // name is none of the four listed.
                if ((f2 == 1)
                    && ((font.comboFont == "新細明體-ExtB")
                    || (font.comboFont == "細明體_HKSCS-ExtB")
                    || (font.comboFont == "SimSun-ExtB")
                    || (font.comboFont == "細明體-ExtB")
                    || (font.codeCount < 10000)))
                {
                    continue;
                }
                // Because && binds before ||, a font passes only when both converters exist and at
                // least one has entries; the null checks come first, so Count is never read on
                // null.
                if ((f3 == 1)
                   && ((font.vert == null)
                   || (font.vrt2 == null)
                   || (font.vert.Count <= 0)
                   && (font.vrt2.Count <= 0)))
                {
                    continue;
                }
                list.Add(font);
            }
        }

        /// <summary>
        /// Only the first entry whose Name matches is changed, because the loop breaks after it;
        /// with no match nothing happens.
        /// </summary>
        public void SymbolMode(string fontName, bool Sw)
        {
            foreach (var font in fontList1)
            {
                if (font.Name == fontName)
                {
                    if (Sw)
                    {
                        // Symbol fonts are given "MS ゴシック" as their comboFont. Clearing the flag
                        // restores the font's own name.
                        font.Symbol = true;
                        font.comboFont = "MS ゴシック";
                    }
                    else
                    {
                        font.Symbol = false;
                        font.comboFont = font.Name;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Any exception is swallowed, so lines read before a failure stay in the list; a missing
        /// or empty file leaves zero lines and brings in the built-in names below.
        /// </summary>
        public void LoadSymbolList(string Name)
        {
            symbols.Clear();
            try
            {
                using (StreamReader sr = new StreamReader(Name, Encoding.GetEncoding("Shift_JIS")))
                {
                    String line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        symbols.Add(line);
                    }
                }
            }
            catch
            {
            }
            if (symbols.Count == 0)
            {
                symbols.Add("Ancientry  Design");
                symbols.Add("animal");
                symbols.Add("Arrows1");
                symbols.Add("Arrows2");
                symbols.Add("Athlete");
                symbols.Add("Award");
                symbols.Add("Bookshelf Symbol 7");
                symbols.Add("Christmas");
                symbols.Add("Commodity 1");
                symbols.Add("Commodity 2");
                symbols.Add("curative");
                symbols.Add("Marlett");
                symbols.Add("MS Outlook");
                symbols.Add("MS Reference Specialty");
                symbols.Add("MT Extra");
                symbols.Add("Weather");
                symbols.Add("Webdings");
                symbols.Add("Wingdings");
                symbols.Add("Wingdings 2");
                symbols.Add("Wingdings 3");
                symbols.Add("ZapfDingbats BT");
            }
            // Both the file list and the built-in list are sorted with the default
            // culture-sensitive string comparer.
            symbols.Sort();
        }

        public void SaveSymbolList(string Name)
        {
            try
            {
                // Passing false overwrites rather than appends, so the file holds only the fonts
                // flagged at save time.
                using (StreamWriter sw = new StreamWriter(Name, false, Encoding.GetEncoding("Shift_JIS")))
                {
                    foreach (var font in fontList1)
                    {
                        if (font.Symbol)
                        {
                            sw.WriteLine(font.Name);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Path.GetFileName(Name) + " 保存失敗");
            }
        }

        public void LoadCodeList(string Name)
        {
            try
            {
                string allTexts = File.ReadAllText(Name, Encoding.GetEncoding("Shift_JIS"));
            }
            catch
            {
            }
        }

        public bool CheckSymbolList(string Name)
        {
            foreach (var str in symbols)
            {
                // Equals is an ordinal, case-sensitive match, so "wingdings" would not match
                // "Wingdings".
                if (str.Equals(Name))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class SortableCollection : ObservableCollection<FontDataInfo>
    {
        public void Sort()
        {
            // ArrayList.Adapter wraps this collection without copying, so the sorted items are
            // written back through the indexer and bound views get change notifications.
            var arrayList = ArrayList.Adapter(this);
            // The default comparer uses FontDataInfo.CompareTo, so items end up ordered by Name.
            arrayList.Sort(Comparer<FontDataInfo>.Default);
        }
    }

    public class FontDataInfo : IComparable<FontDataInfo>
    {
        private int _jp;

        private Uri _fontUri;

        private string _name;
        private string _comboFont;

        public SingleGlyphConverter vert;
        public SingleGlyphConverter vrt2;
        public SingleAdjustmentMetrics vhal;
        public SingleAdjustmentMetrics vpal;
        public SingleAdjustmentMetrics halt;
        public SingleAdjustmentMetrics palt;
        /// <summary>
        /// Glyph count from GetData; Filter's f2 flag drops fonts below 10000.
        /// </summary>
        public int codeCount;
        /// <summary>
        /// Set by GetData or SymbolMode and read by Filter and SaveSymbolList.
        /// </summary>
        public bool Symbol;
        public string Name
        {
            get
            {
                return (_name);
            }
            set
            {
                // Setting Name also resets comboFont to the same value, so set Name before any
                // other comboFont value.
                _name = value;
                _comboFont = value;
            }
        }
        public string comboFont
        {
            get
            {
                return (_comboFont);
            }
            set
            {
                _comboFont = value;
            }
        }

        public int Jp
        {
            get
            {
                return (_jp);
            }
            set
            {
                _jp = value;
            }
        }
        public Uri fontUri
        {
            get
            {
                return (_fontUri);
            }
            set
            {
                _fontUri = value;
            }
        }

        /// <summary>
        /// Jp starts at 0, which Filter's f1 flag excludes until something assigns another value.
        /// </summary>
        public FontDataInfo()
        {
            _jp = 0;
        }

        /// <summary>
        /// Fills the URI, Symbol flag, glyph count and layout tables for the family name. If no
        /// glyph typeface resolves, it returns with every field left as it was. An exception inside
        /// the try shows its message and keeps whatever was assigned before it.
        /// </summary>
        public void GetData(string familyName)
        {
            Typeface typeface = new Typeface(familyName);
            GlyphTypeface glyphs;

            if (typeface.TryGetGlyphTypeface(out glyphs) == false)
            {
                return;
            }

            _fontUri = glyphs.FontUri;

            try
            {
                GlyphTypeface glyphsS = new GlyphTypeface(fontUri, StyleSimulations.None);
                if (glyphsS.Symbol)
                {
                    // Symbol is only ever set true here, never cleared, so an earlier true
                    // survives.
                    Symbol = true;
                }
                codeCount = glyphs.GlyphCount;
                // The URI fragment picks the face inside a font collection file: "fonts.ttc#2"
                // gives face 2, and no fragment gives face 0.
                int face = fontUri.Fragment == "" ? 0 : int.Parse(fontUri.Fragment.Replace("#", ""));
                TypefaceInfo faceInfo;
                using (Stream s = glyphs.GetFontStream()) faceInfo = new TypefaceInfo(s, face);
                // vert and vrt2 are the converters that Filter's f3 flag checks for presence and
                // entries.
                vert = faceInfo.GetVerticalGlyphConverter();
                vrt2 = faceInfo.GetAdvancedVerticalGlyphConverter();
                vhal = faceInfo.GetHalfAdjustmentMetrics(true);
                vpal = faceInfo.GetProportionalAdjustmentMetrics(true);
                halt = faceInfo.GetHalfAdjustmentMetrics(false);
                palt = faceInfo.GetProportionalAdjustmentMetrics(false);
            }
            catch(System.Exception te)
            {
                MessageBox.Show(te.Message );
            }
        }

        public int CompareTo(FontDataInfo other)
        {
            // string.Compare is culture-sensitive and orders a null Name before any other.
            return string.Compare(this.Name, other.Name);
        }
    }

}
