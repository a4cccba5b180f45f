/*
 * Keeps settings as string pairs in memory, read from and written to a key=value text file in
 * Shift_JIS under documentPath. Load replaces every pair with the file's contents and Save writes
 * all pairs back, so a SetValue lasts only if Save follows; both swallow I/O and access errors.
 * The typed getters and setters parse and format with the invariant culture, so numbers read back
 * the same on any locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace チケットクリエーター
{
    /// <summary>
    /// Settings kept in a text file under documentPath, one key=value a line, in Shift_JIS.
    /// "" names the main settings file; any other name is a file of its own.
    /// </summary>
    public class SettingClass
    {
        public string documentPath;

        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        private string FilePath(string fileName)
        {
            // A null documentPath gives a path relative to the working directory.
            return Path.Combine(documentPath ?? "", fileName == "" ? "Setting.ini" : fileName);
        }

        // 読込: ファイルが無ければ空のまま
        public void Load(string fileName)
        {
            // Cleared first, so a missing or unreadable file leaves no pairs from an earlier Load.
            values.Clear();
            try
            {
                string path = FilePath(fileName);
                if (!File.Exists(path))
                {
                    return;
                }
                foreach (string line in File.ReadAllLines(path, Encoding.GetEncoding("Shift_JIS")))
                {
                    int n = line.IndexOf('=');
                    // n > 0 skips lines without '=' and lines that start with it. Only the first
                    // '=' splits, so "a=b=c" gives key a and value "b=c". A repeated key keeps its
                    // last value.
                    if (n > 0)
                    {
                        values[line.Substring(0, n)] = line.Substring(n + 1);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
            }
        }

        // 保存: 書けなくても例外は出さない
        public void Save(string fileName = "")
        {
            try
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> kv in values)
                {
                    lines.Add(kv.Key + "=" + kv.Value);
                }
                // Overwrites the whole file, so keys that were neither loaded nor set in this
                // instance vanish from it.
                File.WriteAllLines(FilePath(fileName), lines, Encoding.GetEncoding("Shift_JIS"));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
            }
        }

        // 無いキーは null
        public string GetValue(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public string GetValue(string key, string def)
        {
            return GetValue(key) ?? def;
        }

        public int GetIntValue(string key, int def)
        {
            int n;
            // A missing key gives null, which TryParse rejects, so def comes back; the same
            // happens for "1,000" or "2.5".
            return int.TryParse(GetValue(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : def;
        }

        public double GetDoubleValue(string key, string def)
        {
            double d;
            if (double.TryParse(GetValue(key), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            // def is parsed the same way; if it fails too, d stays 0 and 0 is returned.
            double.TryParse(def, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
            return d;
        }

        public void SetValue(string key, string value)
        {
            // A null value is stored as "", so GetValue then gives "" rather than null.
            values[key] = value ?? "";
        }

        public void SetValue(string key, int value)
        {
            values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public void SetValue(string key, double value)
        {
            // "R" keeps enough digits for GetDoubleValue to read back the same double.
            values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
