/*
 * Stores sixteen string slots that are read from and written to a Shift_JIS text file, one line
 * per slot, and accessed by index.
 */
namespace チケットクリエーター
{
	using System.IO;
	using System.Text;

	public class Config
    {
        string[] data = new string[16];

        public Config()
        {
        }

        /// <summary>
        /// Resets every slot to an empty string, then fills the slots in order from the file's
        /// lines. A missing or short file leaves the remaining slots empty, lines past sixteen are
        /// ignored, and the method returns true whenever it returns.
        /// </summary>
        public bool Load(string fileName)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = "";
            }

            if (!File.Exists(fileName))
            {
                return true;
            }

            using (StreamReader sr = new StreamReader(fileName, Encoding.GetEncoding("Shift_JIS")))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    if (sr.Peek() >= 0)
                    {
                        data[i] = sr.ReadLine();
                    }
                }
            }
            return true;
        }

        public bool Save(string fileName)
        {
            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.GetEncoding("Shift_JIS")))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    sw.WriteLine(data[i]);
                }
            }
            return true;
        }

        public string Get(int no)
        {
            // An out-of-range index such as 16 returns an empty string; before Load the slots hold
            // null.
            if (no < 0 || no >= data.Length)
            {
                return "";
            }
            return data[no];
        }

		public void Set(int no, string str)
        {
            if (no < 0 || no >= data.Length)
            {
                return;
            }
            data[no] = str;
        }
    }
}
