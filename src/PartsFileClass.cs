/*
 * Holds a ticket design in memory and moves it to and from a line-based UTF-8 text file. A Design
 * owns a fixed array of LabelData slots, and each slot holds an ordered list of PartsData whose
 * items are plain strings. Public methods address labels by slot index and parts by 1-based
 * number; for a bad address they return defaults, false or -1, or do nothing. Save and PartsSave
 * both write through WriteParts, and Load and PartsLoad both read through ReadParts, so one
 * PART/ITEM format serves whole designs and part files. Typed getters and setters pack numbers,
 * brushes and Base64 text into item strings with the invariant culture, and one cloned part kept
 * between calls acts as a clipboard.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace チケットクリエーター
{
    /// <summary>
    /// The design: one sheet, up to 12 labels numbered from 0, and up to 20 parts a label numbered
    /// from 1 (part 1 is drawn in front). Every item of a part is kept as text.
    /// </summary>
    public class PartsFileClass
    {
        /// <summary>
        /// LabelMax bounds the slot array. PartsMax is checked on every insert and while reading.
        /// ItemMax is the fixed length of each part's items array.
        /// </summary>
        const int LabelMax = 12;
        const int PartsMax = 20;
        const int ItemMax = 20;
        /// <summary>
        /// Every design or part file must start with this line; Load and PartsLoad reject a file
        /// whose first line differs in any character.
        /// </summary>
        const string Header = "TICKET,1";

        /// <summary>
        /// Numbers are written and parsed in the invariant culture so a file reads back the same
        /// under any regional setting; 0.5 never becomes 0,5, which would also split into two comma
        /// fields.
        /// </summary>
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// UTF-8 without a byte order mark, used for both reading and writing.
        /// </summary>
        static readonly Encoding fileEncoding = new UTF8Encoding(false);

        class PartsData
        {
            public int type;
            public double x, y, w, h;
            /// <summary>
            /// Null entries mean unset. The getters report them as "" and WriteParts skips them, so
            /// null and empty items both vanish from the file.
            /// </summary>
            public string[] items = new string[ItemMax];

            public PartsData Clone()
            {
                // MemberwiseClone copies the type and coordinates but would share the items array;
                // cloning that array separately lets a copy be edited without changing the source
                // part.
                PartsData p = (PartsData)MemberwiseClone();
                p.items = (string[])items.Clone();
                return p;
            }
        }

        class LabelData
        {
            /// <summary>
            /// False marks an unused slot, which Save skips and GetLabelLength ignores.
            /// </summary>
            public bool exist;
            public int width, height;
            public int style, back, count;
            public List<PartsData> parts = new List<PartsData>();

            public LabelData Clone()
            {
                LabelData l = (LabelData)MemberwiseClone();
                // Each part is cloned too, so a copied label and its source never share part
                // objects.
                l.parts = parts.Select(p => p.Clone()).ToList();
                return l;
            }
        }

        class Design
        {
            public int sheetId, sheetWidth, sheetHeight;
            public int marginTop, marginBottom, marginLeft, marginRight;
            public string sheetColor, guidLineColor;
            /// <summary>
            /// NewDesign fills all twelve slots with LabelData objects, so other code indexes them
            /// without null checks.
            /// </summary>
            public LabelData[] labels = new LabelData[LabelMax];
        }

        Design design;
        /// <summary>
        /// Clipboard for CopyParts and PasteParts. It stays null until the first copy, and Initial
        /// and Load leave it as it is.
        /// </summary>
        PartsData partsTemp;    // 部品のコピー

        public PartsFileClass()
        {
            Initial();
        }

        #region ファイル
        // 新規: A4 縦に 90x50mm のラベル 1 枚
        public void Initial()
        {
            design = NewDesign();
        }

        static Design NewDesign()
        {
            Design d = new Design
            {
                sheetId = 3, sheetWidth = 210, sheetHeight = 297,
                marginTop = 10, marginBottom = 10, marginLeft = 10, marginRight = 10,
                sheetColor = "White", guidLineColor = "Gray",
            };
            // Every slot starts as an unused label before slot 0 gets the default one, so no slot
            // is null.
            for (int i = 0; i < LabelMax; i++)
            {
                d.labels[i] = new LabelData();
            }
            d.labels[0] = NewLabel();
            return d;
        }

        static LabelData NewLabel()
        {
            // LabelClear uses these defaults too, so clearing leaves an in-use 90x50 label with
            // count 50 rather than an unused slot.
            return new LabelData { exist = true, width = 90, height = 50, style = 0, back = 0, count = 50 };
        }

        // 読込: 読めないファイルは今の設計を残して false
        public bool Load(string fileName)
        {
            try
            {
                // Parsing goes into a fresh design, and design is replaced only at the end, so any
                // early return or exception leaves the current design untouched.
                Design d = NewDesign();
                // Slot 0 is reset to unused so the check after the loop can tell whether the file
                // really had a LABEL,0 line.
                d.labels[0] = new LabelData();
                string[] lines = File.ReadAllLines(fileName, fileEncoding);
                if (lines.Length == 0 || lines[0] != Header)
                {
                    return false;
                }
                LabelData label = null;
                List<PartsData> parts = null;
                for (int i = 1; i < lines.Length; i++)
                {
                    // Lines are split at every comma. A SHEET or LABEL line with too few fields,
                    // or a label number outside 0..11, throws, and the catch turns that into
                    // false.
                    string[] c = lines[i].Split(',');
                    if (c[0] == "SHEET")
                    {
                        d.sheetId = Int(c[1]); d.sheetWidth = Int(c[2]); d.sheetHeight = Int(c[3]);
                        d.marginTop = Int(c[4]); d.marginBottom = Int(c[5]); d.marginLeft = Int(c[6]); d.marginRight = Int(c[7]);
                        d.sheetColor = c[8]; d.guidLineColor = c[9];
                    }
                    else if (c[0] == "LABEL")
                    {
                        label = new LabelData
                        {
                            exist = true, width = Int(c[2]), height = Int(c[3]), style = Int(c[4]), back = Int(c[5]), count = Int(c[6]),
                        };
                        // A later LABEL line with the same number replaces the earlier label and
                        // its parts.
                        d.labels[Int(c[1])] = label;
                        // PART and ITEM lines that follow attach to this label until the next
                        // LABEL line; before the first one parts is null, so such lines make
                        // ReadParts fail.
                        parts = label.parts;
                    }
                    else if (ReadParts(lines[i], c, parts) == false)
                    {
                        return false;
                    }
                }
                // A file with no label 0 is rejected even when it has other labels.
                if (!d.labels[0].exist)
                {
                    return false;
                }
                design = d;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Save(string fileName)
        {
            try
            {
                Design d = design;
                List<string> lines = new List<string> { Header };
                // The SHEET line carries its fields in the order Load reads them back, c[1]
                // through c[9] after the tag.
                lines.Add(string.Join(",", "SHEET", d.sheetId, d.sheetWidth, d.sheetHeight,
                    d.marginTop, d.marginBottom, d.marginLeft, d.marginRight, d.sheetColor, d.guidLineColor));
                for (int i = 0; i < LabelMax; i++)
                {
                    LabelData l = d.labels[i];
                    // Unused slots write nothing, and Load leaves any slot without a LABEL line
                    // unused, so gaps in numbering survive a round trip.
                    if (!l.exist)
                    {
                        continue;
                    }
                    // The slot index is written so each label returns to the same slot; a design
                    // with labels 0 and 3 writes LABEL,0,... and LABEL,3,...
                    lines.Add(string.Join(",", "LABEL", i, l.width, l.height, l.style, l.back, l.count));
                    WriteParts(lines, l.parts);
                }
                File.WriteAllLines(fileName, lines, fileEncoding);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // 部品ファイル: 部品 no から count 個
        public bool PartsSave(string fileName, int label, int no, int count)
        {
            List<PartsData> list = Parts(label);
            // The range no..no+count-1 must lie inside the list. With 5 parts, no 4 and count 2
            // covers parts 4 and 5, while count 3 would need a sixth part and returns false.
            if (list == null || no < 1 || count < 1 || no - 1 + count > list.Count)
            {
                return false;
            }
            try
            {
                List<string> lines = new List<string> { Header };
                // Part files have no SHEET or LABEL lines, only the header followed by PART and
                // ITEM lines.
                WriteParts(lines, list.GetRange(no - 1, count));
                File.WriteAllLines(fileName, lines, fileEncoding);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // 部品ファイルの部品をラベルの先頭に入れる（20 個まで）
        public bool PartsLoad(string fileName, int label)
        {
            List<PartsData> list = Parts(label);
            if (list == null)
            {
                return false;
            }
            try
            {
                string[] lines = File.ReadAllLines(fileName, fileEncoding);
                if (lines.Length == 0 || lines[0] != Header)
                {
                    return false;
                }
                List<PartsData> loaded = new List<PartsData>();
                for (int i = 1; i < lines.Length; i++)
                {
                    // Parts are read into a separate list, so the label stays unchanged if a later
                    // line fails. More than 20 PART lines in the file also fail, because ReadParts
                    // refuses to add past PartsMax.
                    if (ReadParts(lines[i], lines[i].Split(','), loaded) == false)
                    {
                        return false;
                    }
                }
                // Loaded parts go in front as parts 1, 2 and so on, but only as many as there is
                // room for. A label with 15 parts that loads a file of 8 receives the first 5.
                list.InsertRange(0, loaded.Take(PartsMax - list.Count));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // PART,type,x,y,w,h の後に ITEM,番号,値（値が空でない項目だけ）
        static void WriteParts(List<string> lines, IEnumerable<PartsData> parts)
        {
            foreach (PartsData p in parts)
            {
                // Coordinates use the round-trip format, so a double read back by Dbl equals the
                // one written.
                lines.Add(string.Join(",", "PART", p.type, Dbl(p.x), Dbl(p.y), Dbl(p.w), Dbl(p.h)));
                for (int i = 0; i < ItemMax; i++)
                {
                    // Unset or empty items are left out. Reading then leaves them null, which
                    // GetStringData reports as "", the same as before saving.
                    if (!string.IsNullOrEmpty(p.items[i]))
                    {
                        // The value is written raw after the item number. Commas in it are fine
                        // because ReadParts takes the rest of the line, but a line break would
                        // split the value, which is why multi-line text goes through
                        // SetBase64Data.
                        lines.Add("ITEM," + i + "," + p.items[i]);
                    }
                }
            }
        }

        static bool ReadParts(string line, string[] c, List<PartsData> parts)
        {
            // A PART line needs a current list with room. With 20 parts already it falls through
            // and, not being blank, fails the load.
            if (c[0] == "PART" && parts != null && parts.Count < PartsMax)
            {
                parts.Add(new PartsData { type = Int(c[1]), x = Dbl(c[2]), y = Dbl(c[3]), w = Dbl(c[4]), h = Dbl(c[5]) });
                return true;
            }
            // An ITEM line belongs to the part read last, so an ITEM line before any PART in the
            // current list fails.
            if (c[0] == "ITEM" && parts != null && parts.Count > 0)
            {
                int n = Int(c[1]);
                // The value starts after the second comma; the search begins at index 5, just past
                // "ITEM,". For ITEM,11,1.5,2,0 that comma is at index 7, so the value is 1.5,2,0
                // with its commas kept. An item number outside 0..19 throws, which the callers
                // turn into false.
                parts[parts.Count - 1].items[n] = line.Substring(line.IndexOf(',', 5) + 1);
                return true;
            }
            // Blank lines are the only other lines accepted.
            return line == "";
        }
        #endregion

        #region シート
        public void GetSheetSize(out int id, out int width, out int height)
        {
            id = design.sheetId;
            width = design.sheetWidth;
            height = design.sheetHeight;
        }

        public void SetSheetSize(int id, int width, int height)
        {
            design.sheetId = id;
            design.sheetWidth = width;
            design.sheetHeight = height;
        }

        public void GetSheetMarginSize(out int top, out int bottom, out int left, out int right)
        {
            top = design.marginTop;
            bottom = design.marginBottom;
            left = design.marginLeft;
            right = design.marginRight;
        }

        public void SetSheetMarginSize(int top, int bottom, int left, int right)
        {
            design.marginTop = top;
            design.marginBottom = bottom;
            design.marginLeft = left;
            design.marginRight = right;
        }

        public string GetSheetColor()
        {
            return design.sheetColor;
        }

        public void SetSheetColor(string color)
        {
            // Null is stored as "" so the SHEET line never writes a null field.
            design.sheetColor = color ?? "";
        }

        public string GetGuidLineColor()
        {
            return design.guidLineColor;
        }

        public void SetGuidLineColor(string color)
        {
            design.guidLineColor = color ?? "";
        }
        #endregion

        #region ラベル
        LabelData Label(int label)
        {
            // Returns null for any index outside 0..11, and the public label methods use this as
            // their bounds check. An unused but in-range slot is still returned.
            return (label >= 0 && label < LabelMax) ? design.labels[label] : null;
        }

        // 最後にあるラベルの番号 + 1
        public int GetLabelLength()
        {
            // Scans from the top slot down, so gaps count. With labels 0 and 3 in use the result
            // is 4; with none in use it is 0.
            for (int i = LabelMax - 1; i >= 0; i--)
            {
                if (design.labels[i].exist)
                {
                    return i + 1;
                }
            }
            return 0;
        }

        public bool LabelExistCheck(int label)
        {
            LabelData l = Label(label);
            return l != null && l.exist;
        }

        public bool LabelClear(int label)
        {
            if (Label(label) == null)
            {
                return false;
            }
            design.labels[label] = NewLabel();
            return true;
        }

        public bool LabelCopy(int source, int dest)
        {
            if (Label(source) == null || Label(dest) == null)
            {
                return false;
            }
            // Because of the clone, later edits to either label do not show in the other. The
            // destination is marked in use even when the source slot was unused.
            design.labels[dest] = design.labels[source].Clone();
            design.labels[dest].exist = true;
            return true;
        }

        // 削除: 後ろのラベルを詰める
        public bool LabelDelete(int label)
        {
            if (Label(label) == null)
            {
                return false;
            }
            // Each later slot moves down one; deleting 2 moves 3 to 2 and so on up to 11 to 10.
            // The same LabelData objects are moved, not copied.
            for (int i = label; i < LabelMax - 1; i++)
            {
                design.labels[i] = design.labels[i + 1];
            }
            // After the shift, slots 10 and 11 hold the same object, so the top slot gets a new
            // unused label to end that sharing.
            design.labels[LabelMax - 1] = new LabelData();
            return true;
        }

        public void GetLabelSize(int label, out int width, out int height)
        {
            // An index out of range reads as a new LabelData, giving 0 for both sizes.
            LabelData l = Label(label) ?? new LabelData();
            width = l.width;
            height = l.height;
        }

        public void SetLabelSize(int label, int width, int height)
        {
            LabelData l = Label(label);
            if (l != null)
            {
                l.width = width;
                l.height = height;
            }
        }

        // 切取りデータ: マークの種類, 裏面, 枚数
        public void GetLabelCutData(int label, out int style, out int back, out int count)
        {
            LabelData l = Label(label) ?? new LabelData();
            style = l.style;
            back = l.back;
            count = l.count;
        }

        public void SetLabelCutData(int label, int style, int back, int count)
        {
            LabelData l = Label(label);
            if (l != null)
            {
                l.style = style;
                l.back = back;
                l.count = count;
            }
        }
        #endregion

        #region 部品
        List<PartsData> Parts(int label)
        {
            LabelData l = Label(label);
            return l == null ? null : l.parts;
        }

        PartsData Part(int label, int no)
        {
            List<PartsData> list = Parts(label);
            // Parts are numbered from 1, so number n is list index n-1. Number 0, or a number
            // above the count, gives null.
            return (list == null || no < 1 || no > list.Count) ? null : list[no - 1];
        }

        public int GetPartsCount(int label)
        {
            List<PartsData> list = Parts(label);
            return list == null ? 0 : list.Count;
        }

        // 空き部品番号、満杯は -1
        public int GetPartsEmpty(int label)
        {
            List<PartsData> list = Parts(label);
            // The free number is one past the last part: with 3 parts this returns 4, and with 20
            // it returns -1.
            if (list == null || list.Count >= PartsMax)
            {
                return -1;
            }
            return list.Count + 1;
        }

        public int GetPartsType(int label, int no)
        {
            PartsData p = Part(label, no);
            return p == null ? 0 : p.type;
        }

        // 新しい部品を 1 番に入れる。項目は空のまま（各設定パネルが初期値を書く）
        public bool InsertPartsType(int label, int type)
        {
            if (GetPartsEmpty(label) == -1)
            {
                return false;
            }
            // Inserting at index 0 makes the new part number 1 and raises every existing part's
            // number by one. Its items stay null, which reads as "", and SetPanel31 takes an empty
            // item 3 as the sign to write its defaults.
            Parts(label).Insert(0, new PartsData { type = type });
            return true;
        }

        public bool DeleteParts(int label, int no)
        {
            if (Part(label, no) == null)
            {
                return false;
            }
            Parts(label).RemoveAt(no - 1);
            return true;
        }

        bool MoveParts(int label, int no, int to)
        {
            List<PartsData> list = Parts(label);
            // Fails when the part is missing, the target is outside 1..count, or the part is
            // already there. These checks make PartsUp on part 1, and PartsDown on the last part,
            // return false.
            if (Part(label, no) == null || to < 1 || to > list.Count || to == no)
            {
                return false;
            }
            PartsData p = list[no - 1];
            // Removing first and then inserting at to-1 lands the part at number to. With A,B,C,
            // moving 1 to 3 gives B,C,A, and moving 3 to 1 gives C,A,B.
            list.RemoveAt(no - 1);
            list.Insert(to - 1, p);
            return true;
        }

        public bool PartsUp(int label, int no)
        {
            return MoveParts(label, no, no - 1);
        }

        public bool PartsDown(int label, int no)
        {
            return MoveParts(label, no, no + 1);
        }

        public bool PartsTop(int label, int no)
        {
            return MoveParts(label, no, 1);
        }

        public bool PartsBottom(int label, int no)
        {
            // The current count is the last number, so the part becomes the back one.
            return MoveParts(label, no, GetPartsCount(label));
        }

        public void CopyParts(int label, int no)
        {
            PartsData p = Part(label, no);
            if (p != null)
            {
                // Taking a clone keeps the clipboard independent of later edits to the source part
                // or its deletion.
                partsTemp = p.Clone();
            }
        }

        public bool IsPartsTemp()
        {
            return partsTemp != null;
        }

        // 貼付け: no の位置（0 以下は 1 番）に入れ、その番号を返す。できなければ -1
        public int PasteParts(int label, int no)
        {
            if (partsTemp == null || GetPartsEmpty(label) == -1)
            {
                return -1;
            }
            List<PartsData> list = Parts(label);
            // The position is clamped to 1..count+1. With 4 parts, no 0 gives 1, and no 9 gives 5,
            // which appends.
            int at = Math.Min(Math.Max(no, 1), list.Count + 1);
            // Each paste inserts its own clone, so repeated pastes give separate parts.
            list.Insert(at - 1, partsTemp.Clone());
            return at;
        }

        public string GetPartName(int type)
        {
            switch (type)
            {
                case 11: return "直線";
                case 12: return "長方形";
                case 13: return "円";
                case 16: return "イメージ";
                case 31: return "縦書きテキスト";
                case 32: return "横書きテキスト";
                case 33: return "横書き時計回りテキスト";
                case 36: return "絵文字";
                case 41: return "バーコード";
                case 42: return "バーコード縦";
                case 43: return "QRコード";
                case 56: return "分冊";
                case 57: return "連番";
            }
            // Any type number not listed gives an empty name.
            return "";
        }

        public void GetPartsLocation(int label, int no, out double x, out double y, out double w, out double h)
        {
            // A missing part reads as a new PartsData, so all four values are 0.
            PartsData p = Part(label, no) ?? new PartsData();
            x = p.x;
            y = p.y;
            w = p.w;
            h = p.h;
        }

        public void SetPartsLocation(int label, int no, double x, double y, double w, double h)
        {
            PartsData p = Part(label, no);
            if (p != null)
            {
                p.x = x;
                p.y = y;
                p.w = w;
                p.h = h;
            }
        }
        #endregion

        #region 項目
        public string GetStringData(int label, int no, int item)
        {
            PartsData p = Part(label, no);
            if (p == null || item < 0 || item >= ItemMax)
            {
                return "";
            }
            // Unset items come back as "", never null.
            return p.items[item] ?? "";
        }

        public void SetStringData(int label, int no, int item, string data)
        {
            PartsData p = Part(label, no);
            if (p != null && item >= 0 && item < ItemMax)
            {
                // Null is stored as "". A missing part or an out-of-range item is ignored.
                p.items[item] = data ?? "";
            }
        }

        // カンマ区切りの n 番目（無ければ ""）
        string Field(int label, int no, int item, int n)
        {
            // Splits the stored text at commas. An unset item gives one empty field, and any n
            // past the last field gives "", which Int and Dbl turn into 0.
            string[] c = GetStringData(label, no, item).Split(',');
            return n < c.Length ? c[n] : "";
        }

        public int GetIntData(int label, int no, int item)
        {
            return Int(Field(label, no, item, 0));
        }

        public void GetIntData(int label, int no, int item, out int a, out int b, out int c)
        {
            // Each value goes through its own Field call, so the item is fetched and split again
            // for every field.
            a = Int(Field(label, no, item, 0));
            b = Int(Field(label, no, item, 1));
            c = Int(Field(label, no, item, 2));
        }

        public void GetIntData(int label, int no, int item, out int a, out int b, out int c, out int d)
        {
            GetIntData(label, no, item, out a, out b, out c);
            d = Int(Field(label, no, item, 3));
        }

        public void SetIntData(int label, int no, int item, params int[] data)
        {
            // Values are joined with commas in the invariant culture; SetIntData(l, p, 16, 0, 0,
            // 0, 0) stores 0,0,0,0.
            SetStringData(label, no, item, string.Join(",", data.Select(v => v.ToString(inv))));
        }

        public double GetDoubleData(int label, int no, int item)
        {
            return Dbl(Field(label, no, item, 0));
        }

        public void GetDoubleData(int label, int no, int item, out double a, out double b)
        {
            a = Dbl(Field(label, no, item, 0));
            b = Dbl(Field(label, no, item, 1));
        }

        public void GetDoubleData(int label, int no, int item, out double a, out double b, out double c)
        {
            GetDoubleData(label, no, item, out a, out b);
            c = Dbl(Field(label, no, item, 2));
        }

        public void GetDoubleData(int label, int no, int item, out double a, out double b, out double c, out double d)
        {
            GetDoubleData(label, no, item, out a, out b, out c);
            d = Dbl(Field(label, no, item, 3));
        }

        public void SetDoubleData(int label, int no, int item, params double[] data)
        {
            // Doubles use the same round-trip format as the file, so the values 0.5 and 32 become
            // 0.5,32.
            SetStringData(label, no, item, string.Join(",", data.Select(Dbl)));
        }

        // ブラシ: type,color1,color2,x,y,t（CustomBrush の形式）
        public void GetBrushData(int label, int no, int item, out int type, out string color1, out string color2, out double x, out double y, out double t)
        {
            string[] c = GetStringData(label, no, item).Split(',');
            // Fewer than six fields, an unset item included, falls back to a whole default set of
            // type 1 with Black for both colours, rather than mixing stored and default fields.
            if (c.Length < 6)
            {
                c = new[] { "1", "Black", "Black", "0.5", "0.5", "0" };
            }
            type = Int(c[0]);
            color1 = c[1];
            color2 = c[2];
            x = Dbl(c[3]);
            y = Dbl(c[4]);
            t = Dbl(c[5]);
        }

        public void SetBrushData(int label, int no, int item, int type, string color1, string color2, double x, double y, double t)
        {
            // Writes the six fields in the order GetBrushData reads them, with the numbers in the
            // round-trip format.
            SetStringData(label, no, item, string.Join(",", type, color1, color2, Dbl(x), Dbl(y), Dbl(t)));
        }

        // 改行を含むテキストは Base64 で持つ
        public string GetBase64Data(int label, int no, int item)
        {
            try
            {
                // The item holds Base64 of UTF-8 bytes. An unset item decodes to an empty string,
                // and text that is not valid Base64 gives "" through the catch.
                return Encoding.UTF8.GetString(Convert.FromBase64String(GetStringData(label, no, item)));
            }
            catch (FormatException)
            {
                return "";
            }
        }

        public void SetBase64Data(int label, int no, int item, string text)
        {
            // Base64 keeps line breaks and commas out of the stored item, so the text stays on one
            // ITEM line.
            SetStringData(label, no, item, Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? "")));
        }
        #endregion

        // 数値の読み書き（読めない値は 0）
        static int Int(string s)
        {
            int n;
            // Anything that does not parse as an integer, including "" and values beyond the int
            // range, becomes 0.
            return int.TryParse(s, NumberStyles.Integer, inv, out n) ? n : 0;
        }

        static double Dbl(string s)
        {
            double d;
            // Same rule for doubles: a missing or unreadable field reads as 0.
            return double.TryParse(s, NumberStyles.Float, inv, out d) ? d : 0;
        }

        static string Dbl(double d)
        {
            // "R" gives a string that parses back to the same double, so saving and reloading a
            // design does not shift positions.
            return d.ToString("R", inv);
        }
    }
}
