// Stand-in for WaterTrans.TypeLoader, which NuGet does not serve here. It reads, from a font file
// (a face of a collection too), the GSUB single substitutions 'vert' and 'vrt2' and the GPOS single
// adjustments 'vhal', 'vpal', 'halt' and 'palt'. A font it can't read gives empty tables.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WaterTrans.TypeLoader
{
    public class TypefaceInfo
    {
        readonly Dictionary<string, Dictionary<ushort, ushort>> substitutions = new Dictionary<string, Dictionary<ushort, ushort>>();
        readonly Dictionary<string, Dictionary<ushort, PositionInfo>> adjustments = new Dictionary<string, Dictionary<ushort, PositionInfo>>();
        byte[] data;

        public TypefaceInfo(Stream stream, int faceIndex)
        {
            foreach (string tag in new[] { "vert", "vrt2" }) substitutions[tag] = new Dictionary<ushort, ushort>();
            foreach (string tag in new[] { "vhal", "vpal", "halt", "palt" }) adjustments[tag] = new Dictionary<ushort, PositionInfo>();
            try
            {
                var copy = new MemoryStream();
                stream.CopyTo(copy);
                data = copy.ToArray();
                int face = 0;
                if (Tag(0) == "ttcf")
                {
                    int count = (int)U32(8);
                    face = (int)U32(12 + 4 * (faceIndex >= 0 && faceIndex < count ? faceIndex : 0));
                }
                int head = 0, gsub = 0, gpos = 0;
                for (int i = 0, n = U16(face + 4); i < n; i++)
                {
                    int record = face + 12 + 16 * i;
                    int offset = (int)U32(record + 8);
                    switch (Tag(record))
                    {
                        case "head": head = offset; break;
                        case "GSUB": gsub = offset; break;
                        case "GPOS": gpos = offset; break;
                    }
                }
                double unitsPerEm = head != 0 && U16(head + 18) != 0 ? U16(head + 18) : 1000;
                if (gsub != 0)
                {
                    foreach (var table in substitutions) ReadLookups(gsub, table.Key, 7, (sub, type) => Substitution(sub, type, table.Value));
                }
                if (gpos != 0)
                {
                    foreach (var table in adjustments) ReadLookups(gpos, table.Key, 9, (sub, type) => Adjustment(sub, type, unitsPerEm, table.Value));
                }
            }
            catch (System.Exception)
            {
                foreach (var table in substitutions.Values) table.Clear();
                foreach (var table in adjustments.Values) table.Clear();
            }
            data = null;
        }

        public SingleGlyphConverter GetVerticalGlyphConverter() { return new SingleGlyphConverter(substitutions["vert"]); }

        public SingleGlyphConverter GetAdvancedVerticalGlyphConverter() { return new SingleGlyphConverter(substitutions["vrt2"]); }

        public SingleAdjustmentMetrics GetHalfAdjustmentMetrics(bool isVertical)
        {
            return new SingleAdjustmentMetrics(adjustments[isVertical ? "vhal" : "halt"]);
        }

        public SingleAdjustmentMetrics GetProportionalAdjustmentMetrics(bool isVertical)
        {
            return new SingleAdjustmentMetrics(adjustments[isVertical ? "vpal" : "palt"]);
        }

        int U16(int at) { return (data[at] << 8) | data[at + 1]; }

        uint U32(int at) { return ((uint)U16(at) << 16) | (uint)U16(at + 2); }

        short S16(int at) { return (short)U16(at); }

        string Tag(int at) { return new string(new[] { (char)data[at], (char)data[at + 1], (char)data[at + 2], (char)data[at + 3] }); }

        /// <summary>
        /// Hands each subtable of the lookups that the feature names, in the language system used
        /// for Japanese (script DFLT, kana, hani or latn, language JAN or the default), to read.
        /// </summary>
        void ReadLookups(int table, string featureTag, int extensionType, System.Action<int, int> read)
        {
            int scriptList = table + U16(table + 4), featureList = table + U16(table + 6), lookupList = table + U16(table + 8);
            var scripts = new Dictionary<string, int>();
            for (int i = 0, n = U16(scriptList); i < n; i++) scripts[Tag(scriptList + 2 + 6 * i)] = scriptList + U16(scriptList + 6 + 6 * i);
            if (scripts.Count == 0) return;
            string scriptTag = new[] { "DFLT", "kana", "hani", "latn" }.FirstOrDefault(scripts.ContainsKey) ?? Tag(scriptList + 2);
            int script = scripts[scriptTag];
            int langSys = U16(script) != 0 ? script + U16(script) : 0;
            for (int i = 0, n = U16(script + 2); i < n; i++)
            {
                if (Tag(script + 4 + 6 * i) == "JAN " || langSys == 0) langSys = script + U16(script + 8 + 6 * i);
            }
            if (langSys == 0) return;
            var features = new List<int>();
            if (U16(langSys + 2) != 0xFFFF) features.Add(U16(langSys + 2));
            for (int i = 0, n = U16(langSys + 4); i < n; i++) features.Add(U16(langSys + 6 + 2 * i));
            var lookups = new SortedSet<int>();
            foreach (int index in features)
            {
                int record = featureList + 2 + 6 * index;
                if (Tag(record) != featureTag) continue;
                int feature = featureList + U16(record + 4);
                for (int i = 0, n = U16(feature + 2); i < n; i++) lookups.Add(U16(feature + 4 + 2 * i));
            }
            foreach (int index in lookups)
            {
                int lookup = lookupList + U16(lookupList + 2 + 2 * index);
                int type = U16(lookup);
                for (int i = 0, n = U16(lookup + 4); i < n; i++)
                {
                    int sub = lookup + U16(lookup + 6 + 2 * i);
                    if (type == extensionType) read(sub + (int)U32(sub + 4), U16(sub + 2));
                    else read(sub, type);
                }
            }
        }

        /// <summary>The coverage index of each glyph the coverage table lists.</summary>
        IEnumerable<KeyValuePair<ushort, int>> Coverage(int at)
        {
            int format = U16(at), n = U16(at + 2);
            for (int i = 0; i < n; i++)
            {
                if (format == 1)
                {
                    yield return new KeyValuePair<ushort, int>((ushort)U16(at + 4 + 2 * i), i);
                    continue;
                }
                int range = at + 4 + 6 * i, start = U16(range), end = U16(range + 2), first = U16(range + 4);
                for (int g = start; g <= end; g++) yield return new KeyValuePair<ushort, int>((ushort)g, first + g - start);
            }
        }

        void Substitution(int sub, int type, Dictionary<ushort, ushort> table)
        {
            if (type != 1) return;
            int format = U16(sub);
            foreach (var covered in Coverage(sub + U16(sub + 2)))
            {
                if (table.ContainsKey(covered.Key)) continue;
                if (format == 1) table[covered.Key] = (ushort)(covered.Key + S16(sub + 4));
                else if (format == 2) table[covered.Key] = (ushort)U16(sub + 6 + 2 * covered.Value);
            }
        }

        void Adjustment(int sub, int type, double unitsPerEm, Dictionary<ushort, PositionInfo> table)
        {
            if (type != 1) return;
            int format = U16(sub), valueFormat = U16(sub + 4);
            int size = 0;
            for (int bit = 0; bit < 8; bit++) if ((valueFormat & (1 << bit)) != 0) size += 2;
            foreach (var covered in Coverage(sub + U16(sub + 2)))
            {
                if (table.ContainsKey(covered.Key)) continue;
                int at = format == 1 ? sub + 6 : sub + 8 + size * covered.Value;
                var values = new double[4];
                for (int bit = 0; bit < 4; bit++)
                {
                    if ((valueFormat & (1 << bit)) == 0) continue;
                    values[bit] = S16(at) / unitsPerEm;
                    at += 2;
                }
                table[covered.Key] = new PositionInfo
                {
                    XPlacement = values[0], YPlacement = values[1], XAdvance = values[2], YAdvance = values[3],
                };
            }
        }
    }

    public class SingleGlyphConverter
    {
        readonly Dictionary<ushort, ushort> table;

        internal SingleGlyphConverter(Dictionary<ushort, ushort> table) { this.table = table; }

        public int Count { get { return table.Count; } }

        /// <summary>The substitute of the glyph, or the glyph itself when the table doesn't cover it.</summary>
        public ushort Convert(ushort glyphIndex)
        {
            ushort substitute;
            return table.TryGetValue(glyphIndex, out substitute) ? substitute : glyphIndex;
        }
    }

    public class SingleAdjustmentMetrics
    {
        readonly Dictionary<ushort, PositionInfo> table;

        internal SingleAdjustmentMetrics(Dictionary<ushort, PositionInfo> table) { this.table = table; }

        public int Count { get { return table.Count; } }

        public bool HasAdjustment(ushort glyphIndex) { return table.ContainsKey(glyphIndex); }

        public PositionInfo GetAdjustment(ushort glyphIndex)
        {
            PositionInfo info;
            return table.TryGetValue(glyphIndex, out info) ? info : new PositionInfo();
        }
    }

    /// <summary>Placement and advance adjustments, in em.</summary>
    public class PositionInfo
    {
        public double XPlacement { get; internal set; }
        public double YPlacement { get; internal set; }
        public double XAdvance { get; internal set; }
        public double YAdvance { get; internal set; }
    }
}
