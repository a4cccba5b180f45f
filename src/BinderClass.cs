/*
 * Holds named records loaded from and saved to a Shift_JIS CSV file under documentPath, one per
 * line, and kept sorted by name. Load replaces the list with the file's contents, Add inserts or
 * updates a record by name, and Save writes the list back. documentPath must be set first, and
 * file errors show a message box instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;

namespace チケットクリエーター
{
	public class BinderClass
	{
		public string documentPath;
		public SortableCollection binderData { get; set; }
		public BinderClass()
		{
			binderData = new SortableCollection();
		}
		
		public void Load()
        {
			string fileName = documentPath + @"\バインダー情報.csv";
			// The list is cleared before the existence check, so a missing file leaves an empty
			// list.
			this.binderData.Clear();
			if (File.Exists(fileName) == false)
			{
				return;
			}
			try
			{
				using (StreamReader sr = new StreamReader(fileName, Encoding.GetEncoding("Shift_JIS")))
				{
					string line;
					while ((line = sr.ReadLine()) != null)
					{
						this.binderData.Add(new BinderInfo(line));
					}
				}
				this.binderData.Sort();
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, "バインダー情報.csv 読込失敗");
			}
		}

		public void Save()
		{
			string fileName = documentPath + @"\バインダー情報.csv";
			try
			{
				using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.GetEncoding("Shift_JIS")))
				{
					foreach (BinderInfo info in binderData)
					{
						sw.WriteLine(info.ToString());
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, "バインダー情報.csv 保存失敗");
			}
		}

		/// <summary>
		/// Matches on Name. An existing record is updated in place and the list is not re-sorted,
		/// since its name is unchanged; otherwise a new record is added and the list is re-sorted.
		/// </summary>
		public void Add(string n, int ww, int hh, int xl, int xr, int yt, int yb, int c1, int c2)
        {
			foreach (BinderInfo info in binderData)
            {
				if (info.Name == n)
                {
					info.ww = ww;
					info.hh = hh;
					info.xl = xl;
					info.xr = xr;
					info.yt = yt;
					info.yb = yb;
					info.C1 = c1;
					info.C2 = c2;
					return;
                }
            }
			binderData.Add(new BinderInfo(n, ww, hh, xl, xr, yt, yb, c1, c2));
			binderData.Sort();
		}

        public int GetPos(string n)
        {
            for (int i = 0; i < binderData.Count; i++)
            {
                if (binderData[i].Name == n)
                {
                    return i;
                }
            }
            return -1;
        }

        public class SortableCollection : System.Collections.ObjectModel.ObservableCollection<BinderInfo>
		{
			public void Sort()
			{
				// Sorts in place through the collection's indexer, ordering records by
				// BinderInfo.CompareTo.
				System.Collections.ArrayList.Adapter(this).Sort(System.Collections.Generic.Comparer<BinderInfo>.Default);
			}
		}
	}
}
