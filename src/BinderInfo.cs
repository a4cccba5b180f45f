
/*
 * Represents one named record of eight integers and converts it to and from a comma-separated
 * line, with comparison by name so that lists of records can be sorted.
 */
namespace チケットクリエーター
{
	public class BinderInfo : System.IComparable<BinderInfo>
	{
		private string _name;
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		private int _ww;
		public int ww
		{
			get { return _ww; }
			set { _ww = value; }
		}
		private int _hh;
		public int hh
		{
			get { return _hh; }
			set { _hh = value; }
		}
		private int _xl;
		public int xl
		{
			get { return _xl; }
			set { _xl = value; }
		}
		private int _xr;
		public int xr
		{
			get { return _xr; }
			set { _xr = value; }
		}
		private int _yt;
		public int yt
		{
			get { return _yt; }
			set { _yt = value; }
		}
		private int _yb;
		public int yb
		{
			get { return _yb; }
			set { _yb = value; }
		}
		private int _c1;
		public int C1
		{
			get { return _c1; }
			set { _c1 = value; }
		}
		private int _c2;
		public int C2
		{
			get { return _c2; }
			set { _c2 = value; }
		}
		public BinderInfo(string n, int ww, int hh, int xl, int xr, int yt, int yb, int c1, int c2)
		{
			this.Name = n;
			_ww = ww;
			_hh = hh;
			_xl = xl;
			_xr = xr;
			_yt = yt;
			_yb = yb;
			_c1 = c1;
			_c2 = c2;
		}
		/// <summary>
		/// A line with fewer than nine fields leaves Name null and every number 0, and extra fields
		/// are ignored. A field that fails to parse becomes 0, so "A,x,2,3,4,5,6,7,8" gives ww 0.
		/// </summary>
		public BinderInfo(string line)
		{
			string[] t = line.Split(',');
			if (t.Length >= 9)
			{
				this._name = t[0];
				int.TryParse(t[1], out _ww);
				int.TryParse(t[2], out _hh);
				int.TryParse(t[3], out _xl);
				int.TryParse(t[4], out _xr);
				int.TryParse(t[5], out _yt);
				int.TryParse(t[6], out _yb);
				int.TryParse(t[7], out _c1);
				int.TryParse(t[8], out _c2);
			}
		}

		/// <summary>
		/// Inverse of the line constructor, producing for example "A,1,2,3,4,5,6,7,8"; a Name
		/// containing a comma would read back as extra fields.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}", this._name, _ww, _hh, _xl, _xr, _yt, _yb, _c1, _c2);
		}

		public int CompareTo(BinderInfo other)
		{
			return string.Compare(this.Name, other.Name);
		}
	}
}
