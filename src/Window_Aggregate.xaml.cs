/*
 * Builds a printable tally sheet of ticket numbers. The numbers are either a consecutive run from
 * a start number or, in lottery mode, a seeded random draw split into winners and reserves. Every
 * input change calls CreateImage, which lays the numbers out page by page with Window_Aggregate10,
 * gathers the canvases into a FixedDocument and shows it in docViewer; the print command then
 * writes that same document to the chosen printer. Settings and the seed are read from
 * Setting2.ini in Window_Loaded and written back in Window_Closing. iniFlag stays 0 until loading
 * finishes, so change handlers fired while controls are being restored do nothing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace チケットクリエーター
{
    public partial class Window_Aggregate : Window
    {
        /// <summary>
        /// Created at field initialization so the constructor can set its document folder before
        /// loading.
        /// </summary>
        public SettingClass setting = new SettingClass();
        private SheetClass sheet;
        /// <summary>
        /// Paper id and size captured by each CreateImage run; the print command reuses them to
        /// preset the print ticket.
        /// </summary>
        private int sheetNo;
        private int sheetWidth;
        private int sheetHight;
        private List<string> fontList;
        /// <summary>
        /// Holds the winners, or the consecutive numbers, of the current preview; it keeps its
        /// earlier contents when a draw cannot be made.
        /// </summary>
        public int[] data;
        /// <summary>
        /// Seeds the shuffle, so the same seed and inputs give the same draw; it is saved on
        /// closing and bumped by the display button.
        /// </summary>
        private int seed;
        /// <summary>
        /// Stays 0 until Window_Loaded has restored every control; each change handler checks it
        /// first.
        /// </summary>
        private int iniFlag;

        public Window_Aggregate()
        {
            InitializeComponent();

            // Settings live in a チケットクリエーター folder under the user's Documents folder.
            setting.documentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\チケットクリエーター";
            setting.Load("Setting2.ini");
   
            // 用紙サイズComboBox いろいろな用紙のデータをComboBoxに入れておく
            sheet = new SheetClass();
            sheet.SetComboBox(comboBox1);
            // SheetClass fills the paper list and the entry at position 10 is then removed, so the
            // saved 用紙 index counts positions in this shortened list.
            comboBox1.Items.RemoveAt(10);

            fontList = GetFontList();
            // Font names are plain strings, so selecting and saving work with the name itself.
            comboBox2.ItemsSource = fontList;
        }

        //---------------------------------------
        private void Window_SourceInitialized(object sender, EventArgs e)
        {                           // ウィンドウの位置を復帰する
            string sur = setting.GetValue("ウィンドウ位置","");
            // An empty value means no placement was saved, so the default position is kept;
            // SourceInitialized runs once the native handle exists and before the window is shown.
            if (sur == "") { return; }
            Win32API.SetWindowPlacement(this,sur);
        }
        //---------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {                                   // ウィンドウ起動　設定の復帰を行う
            // Each control is restored before iniFlag is set, so the change events fired by these
            // assignments do not rebuild the preview one by one.
            int ini = setting.GetIntValue("開始番号", 1);
            startNo.Text = ini.ToString();
            ini = setting.GetIntValue("件数", 50);
            count.Text = ini.ToString();

            slider1.Value = setting.GetIntValue("幅", 10);
            slider2.Value = setting.GetIntValue("高さ", 10);
            // If no paper ends up selected, CreateImage returns without drawing.
            comboBox1.SelectedIndex = setting.GetIntValue("用紙", 2);
            slider3.Value = setting.GetIntValue("余白x", 10);
            slider4.Value = setting.GetIntValue("余白y", 10);

            titleBox.Text = setting.GetValue("タイトル", "集計表");

            string fName = setting.GetValue("FontName", "メイリオ");
            // Selecting by name works because the items are strings; a saved name that is no
            // longer installed leaves the selection empty, and CreateImage then uses the first
            // font.
            comboBox2.SelectedItem = fName;
            slider5.Value = setting.GetIntValue("FontSize", 12);

            ini = setting.GetIntValue("抽選", 0);
            checkBox1.IsChecked = (ini==1);
            // Runs after the lottery box is restored, so the dependent controls start enabled or
            // disabled to match it.
            lotteryMode();
            ini = setting.GetIntValue("当選数", 0);
            win.Text = ini.ToString();
            ini = setting.GetIntValue("予備数", 0);
            yobi.Text = ini.ToString();
            ini = setting.GetIntValue("ソート", 0);
            checkBox2.IsChecked = (ini == 1);
            seed = setting.GetIntValue("seed", 0);
            // A stored seed of 0 means there is none yet; a fresh one from 0 to 99999 is drawn and
            // later saved, so the same draw reappears on the next start.
            if (seed == 0)
            {
                Random rnd = new Random();
                seed = rnd.Next(100000);
            }

            iniFlag = 1;
            // The first preview is built once, after everything has been restored.
            CreateImage();
        }
        //---------------------------------------
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {                           // ウィンドウが閉じた　設定の保存を行う
            string str;
            int ini;
            str = startNo.Text;
            // A failed parse yields 0, and negative values are stored as 0.
            int.TryParse(str, out ini);
            if (ini < 0) { ini = 0; }
            setting.SetValue("開始番号", ini);
            str = count.Text;
            int.TryParse(str, out ini);
            if (ini < 0) { ini = 0; }
            setting.SetValue("件数", ini);

            ini = (int)slider1.Value;
            setting.SetValue("幅", ini);
            ini = (int)slider2.Value;
            setting.SetValue("高さ", ini);
            ini = comboBox1.SelectedIndex;
            if (ini < 0) { ini = 0; }
            setting.SetValue("用紙", ini);
            ini = (int)slider3.Value;
            setting.SetValue("余白x", ini);
            ini = (int)slider4.Value;
            setting.SetValue("余白y", ini);

            str = titleBox.Text;
            setting.SetValue("タイトル", str);

            str = (string)comboBox2.SelectedItem;
            if (str == "") { str = "メイリオ"; }
            setting.SetValue("FontName", str);
            ini = (int)slider5.Value;
            setting.SetValue("FontSize", ini);

            ini = 0;
            if (checkBox1.IsChecked == true) { ini = 1; }
            setting.SetValue("抽選", ini);

            str = win.Text;
            int.TryParse(str, out ini);
            if (ini < 0) { ini = 0; }
            setting.SetValue("当選数", ini);
            str = yobi.Text;
            // This count is stored as parsed; CreateImage clamps it to 0 when it reads it back.
            int.TryParse(str, out ini);
            setting.SetValue("予備数", ini);

            ini = 0;
            if (checkBox2.IsChecked == true) { ini = 1; }
            setting.SetValue("ソート", ini);

            setting.SetValue("seed", seed);
            // Placement is read during Closing, while the window still has its native handle.
            str = Win32API.SaveWindowPlacement(this);
            setting.SetValue("ウィンドウ位置", str);

            setting.Save("Setting2.ini");
        }
        //---------------------------------------
        private void startNo_TextChanged(object sender, TextChangedEventArgs e)
        {                               // TextBox入力された時
            // Every input handler below follows the same rule: it ignores changes before loading
            // ends and otherwise rebuilds the whole preview.
            if (iniFlag == 0) { return; }
            CreateImage();
        }
        //---------------------------------------
        private void count_TextChanged(object sender, TextChangedEventArgs e)
        {                               // TextBox入力された時
            if (iniFlag == 0) { return; }
            CreateImage();
        }
        //---------------------------------------
        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {                               // スライダーが変更された時
            if (iniFlag == 0) { return; }
            CreateImage();
        }
        //---------------------------------------
        private void titleBox_TextChanged(object sender, TextChangedEventArgs e)
        {                               // TextBox入力された時
            if (iniFlag == 0) { return; }
            CreateImage();
        }
        //---------------------------------------
        private void comboBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {                               // フォントを変更した時
            if (iniFlag == 0) { return; }
            CreateImage();
        }
        //---------------------------------------
        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {                               // 用紙サイズを変更したとき
            if (iniFlag == 0) { return; }
            CreateImage();
        }
        //---------------------------------------
        private void checkBox1_Click(object sender, RoutedEventArgs e)
        {                           // 抽選チェックが変更された時
            if (iniFlag == 0) { return; }
            lotteryMode();
            CreateImage();
        }
        //---------------------------------------
        private void win_TextChanged(object sender, TextChangedEventArgs e)
        {                               // TextBox入力された時
            if (iniFlag == 0) { return; }
            CreateImage();
        }
        //---------------------------------------
        private void yobi_TextChanged(object sender, TextChangedEventArgs e)
        {                               // TextBox入力された時
            if (iniFlag == 0) { return; }
            CreateImage();
        }

        //---------------------------------------
        private void checkBox2_Click(object sender, RoutedEventArgs e)
        {                           // ソートチェックが変更された時
            if (iniFlag == 0) { return; }
            CreateImage();
        }
        //---------------------------------------
        private void Button_Click(object sender, RoutedEventArgs e)
        {                           // 表示ボタンが押された時
            if (iniFlag == 0) { return; }
            // A new seed gives a different shuffle and therefore a new draw; without a click, the
            // same seed repeats the previous result.
            seed++;
            CreateImage();
        }
        //---------------------------------------
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {                               // TextBoxに数値のみの入力できるように制限
            // The pattern matches any character other than a digit, point or minus sign. The
            // current text plus the new input is tested, and a match rejects the input, so typing
            // a into 12 tests 12a and is refused. Only characters are checked, so text such as 1-2
            // still passes.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9.-]+");
            string str = ((TextBox)sender).Text + e.Text;
            e.Handled = regex.IsMatch(str);
        }

        //------------------------------------------------------------------------
        // 抽選モードに応じて操作を制限する
        //------------------------------------------------------------------------
        private void lotteryMode()
        {                           
            bool m = false;
            if (checkBox1.IsChecked == true) { m = true; }

            // Sorting, reserve count, winner count and the redraw button only affect a draw, so
            // they follow the checkbox state.
            checkBox2.IsEnabled = m;
            yobi.IsEnabled = m;
            win.IsEnabled = m;
            button1.IsEnabled = m;
        }

        //-----------------------------------------------------
        // 画像を作る
        //-----------------------------------------------------
        private void CreateImage()
        {                                               // 描画する
            if (fontList == null) { return; }

            // With no paper selected there is nothing to lay out, and the previous preview stays
            // on screen.
            SheetType sheetType = (SheetType)comboBox1.SelectedItem;
            if(sheetType == null) { return; }
            sheetNo = sheetType.ID;
            sheetWidth = sheetType.Width;
            sheetHight = sheetType.Hight;

            // Each page holds ymax*xmax numbers; with 10 and 10 that is 100 per page.
            int ymax = (int)slider1.Value;       // 用紙一枚に表示する行数と列数
            int xmax = (int)slider2.Value;

            int[] data2 = null;
            int nMax2 = 0;

            // Falls back to the first installed font name when none is selected.
            string fName = (string)comboBox2.SelectedItem;
            if (fName == null)
            {
                fName = fontList[0];
            }

            int nMax = TextToInt(count.Text);
            int start = TextToInt(startNo.Text);

            // Without lottery mode the numbers run start, start+1 and so on; start 1 with count 50
            // gives 1 to 50.
            if (checkBox1.IsChecked != true)
            {
                data = new int[nMax];
                for (int i = 0; i < nMax; i++)
                {
                    data[i] = i + start;
                }
            }
            else             // 抽選モードなら
            {
                int winCount;
                int.TryParse(win.Text, out winCount);
                if (winCount < 0) { winCount = 0; }
                int.TryParse(yobi.Text, out nMax2);
                if (nMax2 < 0) { nMax2 = 0; }

                // A draw only happens when there are enough numbers to fill both winners and
                // reserves; otherwise nMax and nMax2 are 0 and no pages are produced. With 50 numbers,
                // 10 winners and 5 reserves, the draw goes ahead.
                if (nMax >= winCount + nMax2)
                {
                    // 全データ読み込み
                    int[] dd = new int[nMax];
                    for (int i = 0; i < nMax; i++)
                    {
                        dd[i] = i + start;
                    }
                    // A Fisher-Yates shuffle: each step swaps position n with a random position
                    // from 0 to n, so every order is equally likely; seeding with seed makes the
                    // same seed and count give the same order.
                    Random rng = new Random(seed);
                    int n = dd.Length;
                    while (n > 1)
                    {
                        n--;
                        int k = rng.Next(n + 1);
                        int value = dd[k];
                        dd[k] = dd[n];
                        dd[n] = value;
                    }
                    // Winners are the first winCount shuffled numbers and reserves are the next
                    // nMax2, so no number appears in both; with 50, 10 and 5, dd[0..9] win and
                    // dd[10..14] are reserves.
                    data = new int[winCount];
                    for (int i = 0; i < winCount; i++)
                    {
                        data[i] = dd[i];
                    }
                    data2 = new int[nMax2];
                    for (int i = 0; i < nMax2; i++)
                    {
                        data2[i] = dd[winCount + i];
                    }
                    // From here nMax counts winners only, so the page count below covers just the
                    // winners.
                    nMax = winCount;
                    // Only the winners are sorted; reserves keep their drawn order.
                    if (checkBox2.IsChecked == true)
                    {
                        Array.Sort(data);
                    }
                }
                else
                {
                    // Too few numbers: both counts drop to 0, so no pages are made, and data keeps
                    // its earlier contents.
                    nMax = 0;
                    nMax2 = 0;
                }

            }
            // Ceiling division: 250 numbers at 100 per page gives 2, plus 1 for the remainder, so
            // 3 pages.
            int page = nMax / (ymax * xmax);
            if (nMax % (ymax * xmax) != 0)
            {
                page++;
            }
            var document = new FixedDocument();
            for (int i = 0; i < page; i++)
            {
                // Each page gets a fresh Window_Aggregate10 holding the full data array and its
                // own page index; DataSet is called only after every input has been assigned.
                Window_Aggregate10 imageA = new Window_Aggregate10
                {
                    sheetHight = this.sheetHight,
                    sheetWidth = this.sheetWidth,
                    ymax = ymax,
                    xmax = xmax,
                    marginX = (int)slider3.Value,
                    marginY = (int)slider4.Value,
                    page = i,
                    nMax = nMax,
                    data = data,
                    fontSize = slider5.Value,
                    title = titleBox.Text,
                    fontName = fName
                };
                imageA.grid1.Children.Clear();
                imageA.DataSet();
                var pImg = imageA.canvas1;
                // The canvas is sized from the paper size through SheetClass.MillitoDot, and the
                // document's page size follows it.
                pImg.Width = SheetClass.MillitoDot(sheetWidth);
                pImg.Height = SheetClass.MillitoDot(sheetHight);
                document.DocumentPaginator.PageSize = new Size(pImg.Width, pImg.Height);
                // Method 1 places the canvas at the page origin with no offset.
                var pageContent = CreatePage(1, pImg, 0, 0);
                document.Pages.Add(pageContent);

                // The helper window is closed once its canvas has been added to the page.
                imageA.Close();
            }

            // Reserve pages follow the winners in the same document; their page numbering restarts
            // at 0 and 補欠 is appended to the title.
            if (nMax2 > 0)
            {
                page = nMax2 / (ymax * xmax);
                if (nMax2 % (ymax * xmax) != 0)
                {
                    page++;
                }
                for (int i = 0; i < page; i++)
                {
                    Window_Aggregate10 imageA = new Window_Aggregate10
                    {
                        sheetHight = this.sheetHight,
                        sheetWidth = this.sheetWidth,
                        ymax = ymax,
                        xmax = xmax,
                        marginX = (int)slider3.Value,
                        marginY = (int)slider4.Value,
                        page = i,
                        nMax = nMax2,
                        data = data2,
                        fontSize = slider5.Value,
                        title = titleBox.Text + " 補欠",
                        fontName = fName
                    };
                    imageA.grid1.Children.Clear();
                    imageA.DataSet();
                    var pImg = imageA.canvas1;
                    pImg.Width = SheetClass.MillitoDot(sheetWidth);
                    pImg.Height = SheetClass.MillitoDot(sheetHight);
                    document.DocumentPaginator.PageSize = new Size(pImg.Width, pImg.Height);
                    var pageContent = CreatePage(1, pImg, 0, 0);
                    document.Pages.Add(pageContent);

                    imageA.Close();
                }
            }

            // Replacing the document refreshes the viewer, and the print command later reads the
            // document from here.
            docViewer.Document = document;
            docViewer.FitToWidth();
        }

        //----------------------------------------------------
        // 文字データを数値に変更する
        //----------------------------------------------------
        public int TextToInt(string str)
        {
            // Empty or non-numeric text parses to 0 and negatives become 0, so both -5 and abc
            // give 0.
            int.TryParse(str, out int num);
            if(num < 0) { num = 0; }
            return num;
        }
        //-----------------------------------------
        // ページの枠を作る
        //-----------------------------------------
        public static PageContent CreatePage(int nPrintMethod, Canvas printCanvas, int adjustX, int adjustY)
        {
            PageContent pageContent = new PageContent();
            FixedPage fixedPage = new FixedPage();

            // For any method other than 1, the canvas is offset from the page corner by the adjust
            // values scaled by a fixed factor.
            if (nPrintMethod != 1)
            {
                FixedPage.SetLeft(printCanvas, adjustX * 0.37795);
                FixedPage.SetTop(printCanvas, adjustY * 0.37795);
            }
            fixedPage.Width = printCanvas.Width;
            fixedPage.Height = printCanvas.Height;
            fixedPage.Children.Add(printCanvas);

            Size size = new Size(printCanvas.Width, printCanvas.Height);
            // The page is measured and arranged at the canvas size so that its layout is complete
            // before it is shown or sent to a printer.
            fixedPage.Measure(size);
            fixedPage.Arrange(new Rect(default(Point), size));
            fixedPage.UpdateLayout();
            ((IAddChild)pageContent).AddChild(fixedPage);

            return pageContent;
        }

        //----------------------------------------------
        // 印刷
        //----------------------------------------------
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {            // 印刷ボタン（全ページ印刷）
            try
            {
                // Printing is always offered; marking the event handled and stopping routing keeps
                // outer bindings from deciding instead.
                e.CanExecute = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "FF302", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            e.ContinueRouting = false;
            e.Handled = true;
        }
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            System.Windows.Controls.PrintDialog dlg = new System.Windows.Controls.PrintDialog();
            // 用紙サイズは選ばれた用紙から
            SheetClass.PageSizeSet(sheetNo, sheetWidth, sheetHight, dlg.PrintTicket);
            if (dlg.ShowDialog() == false)
            {
                return;
            }
            // A document exists only after CreateImage has run at least once with a paper
            // selected.
            if (docViewer.Document == null) { return; }

            XpsDocumentWriter xpsWriter = PrintQueue.CreateXpsDocumentWriter(dlg.PrintQueue);

            // 印刷ダイアログで選ばれた設定を使う
            xpsWriter.WritingPrintTicketRequired += (sender1, args) =>
            {
                // Only the document-sequence ticket is replaced, so the dialog's choices apply to
                // the whole job.
                if (args.CurrentPrintTicketLevel == System.Windows.Xps.Serialization.PrintTicketLevel.FixedDocumentSequencePrintTicket)
                    args.CurrentPrintTicket = dlg.PrintTicket;
            };

            try
            {
                // Only IOException is caught and reported in a message box; any other exception
                // propagates.
                xpsWriter.Write(docViewer.Document.DocumentPaginator);
            }
            catch (System.IO.IOException)
            {
                MessageBox.Show("印刷できる状態になっていません。");
            }
        }
        //---------------------------------------
        public List<string> GetFontList()
        {                                       // Fontニューズからフォント名一覧をもらう
            List<string> list = new List<string>();        // リストの初期化
            string family;
            XmlLanguage lang = XmlLanguage.GetLanguage("ja-jp");
            try
            {
                // Each family adds one display name: its Japanese name when it has one, otherwise
                // the second entry of its name dictionary when there are several, otherwise the
                // family's own string form.
                foreach (FontFamily fml in Fonts.SystemFontFamilies)
                {
                    string bb = fml.ToString();
                   LanguageSpecificStringDictionary ff = fml.FamilyNames;
                     if (ff.ContainsKey(lang))
                        {
                            family = fml.FamilyNames[lang];
                        }
                     else if (ff.Count>1)
                        {
                            KeyValuePair<XmlLanguage, string>[] vv = new KeyValuePair<XmlLanguage, string>[ff.Count];
                            ff.CopyTo(vv, 0);
                            family = vv[1].Value;
                        }
                        else
                        {
                            family = bb;
                        }
                        list.Add(family);
                }
                // Sorted by name; an exception anywhere leaves whatever was collected so far,
                // unsorted if it happened before this point.
                list.Sort();
            }
            catch
            {
            }
            return list;
        }
    }


}
