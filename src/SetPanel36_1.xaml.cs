/*
 * A modal character picker: it shows 256 buttons, one page of consecutive code points in the
 * chosen font, and returns the picked code point and font name through public fields. tableSet
 * loads the list of page start addresses. Window_Loaded builds the grid and scrolls to the page
 * holding the incoming code. SetTable resolves the font's glyph map, which decides which cells
 * show a character. ValueChanged redraws the grid whenever the scroll bar or font changes, and the
 * caller reads code, fontName and ck1 to ck4 after ShowDialog returns true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Windows.Input;

using System.IO;
using System.Text;

using WaterTrans.TypeLoader;

namespace チケットクリエーター
{
    /// <summary>
    /// SetPanel36_1.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPanel36_1 : Window
    {
        public MainWindow mainWindow;
        public string fontName;
        public int code;
        /// <summary>
        /// Glyph map source for the current font; it stays null until SetTable succeeds once.
        /// </summary>
        private GlyphTypeface gtfJP;
        /// <summary>
        /// Start code point of each page; the scroll bar value is an index into it.
        /// </summary>
        private int[] table;
        /// <summary>
        /// Font filter flags, 1 for checked; they are set by the caller before the window is shown
        /// and read back afterwards.
        /// </summary>
        public int ck1, ck2, ck3, ck4;
        private Button[] btn = new Button[256];
        private Label[] txt = new Label[256];
        private Label[] adr = new Label[16];

        public SetPanel36_1()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The order matters: the page table and the address labels must exist before the grid is
        /// built, and the buttons must exist before SetTable and ValueChanged touch them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tableSet();

            adr[0] = adress00;
            adr[1] = adress01;
            adr[2] = adress02;
            adr[3] = adress03;
            adr[4] = adress04;
            adr[5] = adress05;
            adr[6] = adress06;
            adr[7] = adress07;
            adr[8] = adress08;
            adr[9] = adress09;
            adr[10] = adress10;
            adr[11] = adress11;
            adr[12] = adress12;
            adr[13] = adress13;
            adr[14] = adress14;
            adr[15] = adress15;


            font.SetInitial(mainWindow);
            FontFamily fontName1 = new System.Windows.Media.FontFamily(fontName);

            font.SelectIndex(fontName);


            checkBox1.IsChecked = ck1 == 1;
            checkBox2.IsChecked = ck2 == 1;
            checkBox3.IsChecked = ck3 == 1;
            checkBox4.IsChecked = ck4 == 1;
            font.Filter(ck1, ck2, ck3, ck4);

            for (int ccou=0;ccou<256;ccou++)
            {
                txt[ccou] = new Label();
                txt[ccou].Padding = new Thickness(0, 0, 0, 0);
                Viewbox vBox = new Viewbox();
                vBox.Child = txt[ccou];


                btn[ccou] = new Button();
                btn[ccou].Content= vBox;
                btn[ccou].Click += Button_Click1;

                btn[ccou].MouseEnter += BtnMouseEnter;
                btn[ccou].MouseLeave += BtnMouseLeave;

                // Row and column 0 are left free of buttons; for example cell 37 goes to row 3,
                // column 6.
                int r1 = ccou / 16+1;
                int r2 = ccou % 16+1;
                btn[ccou].FontFamily = fontName1;
                btn[ccou].FontSize = 24;

                btn[ccou].SetValue(Grid.RowProperty, r1);
                btn[ccou].SetValue(Grid.ColumnProperty, r2);
                grid1.Children.Add(btn[ccou]);
            }
            SetTable(fontName);
            scrollBar.Maximum = table.Length-1;

            scrollBar.LargeChange = 4;
            scrollBar.ViewportSize = 2;
            scrollBar.Value = 0;
            scrollBar.Value = 0;
            // Selects the first page whose 256-code range holds the incoming code. With the
            // built-in table, code 0x2605 falls past 0x2500 to 0x25FF, so it matches 0x2600 at
            // index 11.
            for(int ccou=0;ccou<table.Length;ccou++)
            {
                if(table[ccou]<=code &&table[ccou]+255>=code)
                {
                    scrollBar.Value = ccou;
                    break;
                }
            }
            ValueChanged();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        /// <summary>
        /// Reads the code back from the label text, joining a surrogate pair when the text has two
        /// UTF-16 units. It then closes the dialog as accepted.
        /// </summary>
        private void Button_Click1(object sender, RoutedEventArgs e)
        {
            string chStr = ((Label)((Viewbox)((Button)sender).Content).Child).Content.ToString();
            if (chStr.Length == 2)
            {
                code = Char.ConvertToUtf32(chStr[0], chStr[1]);
            }
            else
            {
                code = chStr[0];
            }
            DialogResult = true;
        }

        public void Font_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            fontName = font.fontName;
            SetTable(font.fontName);
        }
        /// <summary>
        /// Leaves the previous glyph map and button fonts in place if the name does not resolve to
        /// a glyph typeface. The face index comes from the URI fragment, for example "#1" gives 1,
        /// and is 0 when there is no fragment.
        /// </summary>
        private void SetTable(string fName)
        {
            Uri source;
            Typeface typeface = new Typeface(fName);
            if (!typeface.TryGetGlyphTypeface(out GlyphTypeface gtf)) return;
            source = gtf.FontUri;
            int faceIndex = source.Fragment == "" ? 0 :
                                            int.Parse(source.Fragment.Replace("#", ""));
            gtfJP = new GlyphTypeface(source, StyleSimulations.None);
            using (var stream = gtfJP.GetFontStream()) { TypefaceInfo typefaceInfoJP = new TypefaceInfo(stream, faceIndex); }

            FontFamily fontFamily = new System.Windows.Media.FontFamily(fName);

            for (int ccou1 = 0; ccou1 < 256; ccou1++)
            {
                btn[ccou1].FontFamily = fontFamily;
            }
            ValueChanged();
        }
        /// <summary>
        /// Opens Window_Option10 modally and then closes this picker as accepted, whatever that
        /// window returns.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Window_Option10 window = new Window_Option10();
            window.mainWindow = mainWindow;
            window.Owner = mainWindow;
            window.ShowDialog();
            DialogResult = true;
        }

        /// <summary>
        /// The negative margin enlarges the hovered button over its neighbours; MouseLeave restores
        /// the zero margin.
        /// </summary>
        private void BtnMouseEnter(object sender, MouseEventArgs e)
        {
            ((Button)sender).Margin = new Thickness(-18,-18,1, 1);
            ((Button)sender).FontSize = 24;
        }
        private void BtnMouseLeave(object sender, MouseEventArgs e)
        {
            ((Button)sender).Margin = new Thickness(0, 0, 0, 0);
            ((Button)sender).FontSize = 24;
        }

        private void scrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ValueChanged();
        }
        /// <summary>
        /// Redraws the current page. Code points that the font does not map, and every code point
        /// while no font has been resolved, are shown as a space so they cannot be told apart from
        /// a real space.
        /// </summary>
        private void ValueChanged()
        {
            int pn = (int)scrollBar.Value;
            int dd;
            for (int ccou = 0; ccou < 256; ccou++)
            {
                // Cell ccou of page pn is code table[pn] + ccou. Each row label shows the row's
                // first code in at least four hex digits; for example page 0x2600, row 3 shows
                // "2630".
                dd = table[pn] + ccou;
                if (gtfJP != null && gtfJP.CharacterToGlyphMap.ContainsKey(dd) == true)
                {
                    string cStr = char.ConvertFromUtf32(dd);
                    txt[ccou].Content = cStr;
                }
                else
                {
                    txt[ccou].Content = " ";
                }
            }
            for (int ccou = 0; ccou < 16; ccou++)
            {
                adr[ccou].Content = (table[pn] + ccou * 16).ToString("X4");
            }

        }

        /// <summary>
        /// Rebuilds all four flags from the current check states and reapplies the font list
        /// filter.
        /// </summary>
        private void checkBox1_Click(object sender, RoutedEventArgs e)
        {
            ck1 = 0;
            ck2 = 0;
            ck3 = 0;
            ck4 = 0;
            if (checkBox1.IsChecked == true) ck1 = 1;
            if (checkBox2.IsChecked == true) ck2 = 1;
            if (checkBox3.IsChecked == true) ck3 = 1;
            if (checkBox4.IsChecked == true) ck4 = 1;
            font.Filter(ck1, ck2, ck3, ck4);
        }

        /// <summary>
        /// Uses the built-in page list when the address file is missing. Otherwise each line is
        /// parsed as hex, and lines that fail to parse become page 0.
        /// </summary>
        private void tableSet()
        {
            string filePath = mainWindow.documentPath + "\\SymbolAddress.txt";
            int[] table1 = {
                        0x0000,
                        0x0100,
                        0x0200,
                        0x0300,
                        0x0400,
                        0x2000,
                        0x2100,
                        0x2200,
                        0x2300,
                        0x2400,
                        0x2500,
                        0x2600,
                        0x2700,
                        0x3000,
                        0x3100,
                        0x3200,
                        0x3300,
                        0x1F000,
                        0x1F100,
                        0x1F200,
                        0x1F300,
                        0x1F400,
                        0x1F500,
                        };

            if (File.Exists(filePath) == false)
            {
                table = table1;
                return;
            }
            //ファイルが存在する
            try
            {
                string[] values = File.ReadAllLines(filePath, Encoding.GetEncoding("Shift_JIS"));
                table = new int[values.Length];
                for (int ccou = 0; ccou < values.Length; ccou++)
                {
                    try
                    {
                        table[ccou] = Convert.ToInt32(values[ccou], 16);
                    }
                    catch { table[ccou] = 0; }
                }
                // Reached with an empty file or when reading fails; the fallback then builds 768
                // pages spaced 0x100 apart, covering codes 0 to 0x2FFFF.
                if (table.Length >= 1) return;
            }
            catch
            {
            }
            table = new int[256 * 3];
            for (int ccou = 0; ccou < 256 * 3; ccou++)
            {
                table[ccou] = 0x100 * ccou;
            }
            return;
        }


    }
}
