/*
 * Builds a paper-size list for a WPF ComboBox and applies a chosen size to a PrintTicket.
 * SetComboBox fills the box with SheetType entries, SelectComboBox selects an entry by its ID, and
 * PageSizeSet maps the same IDs to a media size and orientation on the ticket. The IDs 1–10 and 99
 * are matched by value in both places, so a new size needs an entry in the list and a branch in
 * PageSizeSet. For ID 99 the caller's millimetre width and height are converted by MillitoDot.
 */
using System.Printing;
using System.Windows.Controls;

namespace チケットクリエーター
{
    public class SheetClass
    {
        //コンストラクタ
        public SheetClass()
        {

        }

        //コンボボックスにセットする
        public void SetComboBox(ComboBox cbx)
        {
            // Clearing first keeps repeated calls from adding the same sizes twice.
            cbx.Items.Clear();

            cbx.Items.Add(new SheetType(1, "A3 縦", 297, 420));
            cbx.Items.Add(new SheetType(2, "A3 横", 420, 297));
            cbx.Items.Add(new SheetType(3, "A4 縦", 210, 297));
            cbx.Items.Add(new SheetType(4, "A4 横", 297, 210));
            cbx.Items.Add(new SheetType(5, "A5 縦", 148, 210));
            cbx.Items.Add(new SheetType(6, "A5 横", 210, 148));
            cbx.Items.Add(new SheetType(7, "B4 縦", 257, 364));
            cbx.Items.Add(new SheetType(8, "B4 横", 364, 257));
            cbx.Items.Add(new SheetType(9, "B5 縦", 182, 257));
            cbx.Items.Add(new SheetType(10, "B5 横", 257, 182));
            // The 297 x 210 mm stored here is not used by PageSizeSet, which takes the custom size
            // from its own w and h arguments.
            cbx.Items.Add(new SheetType(99, "ユーザー定義", 297, 210));
        }

        //指定したIDを選択状態にする
        public void SelectComboBox(int id, ComboBox cbx)
        {
            for (int i = 0; i < cbx.Items.Count; i++)
            {
                // The cast throws InvalidCastException if an item is not a SheetType, so the box
                // is expected to be filled by SetComboBox. If no ID matches, the current selection
                // stays unchanged.
                SheetType st = (SheetType)cbx.Items[i];
                if (st.ID == id)
                {
                    cbx.SelectedIndex = i;
                    return;
                }
            }
        }

        //ミリ（mm）からドットに変換
        public static double MillitoDot(int mm)
        {
            // Scales millimetres to units of 1/96 inch, the unit PageMediaSize uses; for example
            // 210 mm gives 210 * 3.7795 = 793.695.
            return mm * 3.7795;
        }

        //ミリ（mm）からドットに変換
        public static double MillitoDot(double mm)
        {
            return mm * 3.7795;
        }

        //用紙サイズセット
        //no: ComboBoxのID
        //w: ユーザー定義の横
        //h: ユーザー定義の縦
        //pt: 印刷プロパティ
        public static void PageSizeSet(int no, int w, int h, PrintTicket pt)
        {
            // Each standard size is set by name, with landscape chosen through the orientation
            // rather than by swapping width and height. An ID outside 1–10 and 99 leaves the
            // ticket untouched.
            if (no == 1)
            {
                pt.PageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA3);
                pt.PageOrientation = PageOrientation.Portrait;
            }
            else if (no == 2)
            {
                pt.PageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA3);
                pt.PageOrientation = PageOrientation.Landscape;
            }
            else if (no == 3)
            {
                pt.PageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA4);
                pt.PageOrientation = PageOrientation.Portrait;
            }
            else if (no == 4)
            {
                pt.PageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA4);
                pt.PageOrientation = PageOrientation.Landscape;
            }
            else if (no == 5)
            {
                pt.PageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA5);
                pt.PageOrientation = PageOrientation.Portrait;
            }
            else if (no == 6)
            {
                pt.PageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA5);
                pt.PageOrientation = PageOrientation.Landscape;
            }
            else if (no == 7)
            {
                pt.PageMediaSize = new PageMediaSize(PageMediaSizeName.JISB4);
                pt.PageOrientation = PageOrientation.Portrait;
            }
            else if (no == 8)
            {
                pt.PageMediaSize = new PageMediaSize(PageMediaSizeName.JISB4);
                pt.PageOrientation = PageOrientation.Landscape;
            }
            else if (no == 9)
            {
                pt.PageMediaSize = new PageMediaSize(PageMediaSizeName.JISB5);
                pt.PageOrientation = PageOrientation.Portrait;
            }
            else if (no == 10)
            {
                pt.PageMediaSize = new PageMediaSize(PageMediaSizeName.JISB5);
                pt.PageOrientation = PageOrientation.Landscape;
            }
            else if (no == 99)
            {
                // The custom size is always portrait with w as width and h as height, so 100 x 150
                // mm becomes 377.95 x 566.925.
                pt.PageMediaSize = new PageMediaSize(MillitoDot(w), MillitoDot(h));
                pt.PageOrientation = PageOrientation.Portrait;
            }
        }
    }

    /// <summary>
    /// One paper size of the combo box: ID, name, and width and height in mm. The combo box
    /// shows the name.
    /// </summary>
    public class SheetType
    {
        public int ID { get; }
        public string Name { get; }
        public int Width { get; }
        public int Hight { get; }

        public SheetType(int id, string name, int width, int hight)
        {
            ID = id;
            Name = name;
            Width = width;
            Hight = hight;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
