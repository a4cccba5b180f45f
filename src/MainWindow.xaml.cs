/*
 * Runs the label editor's main window. It creates the document folders and loads settings, then
 * runs a start-up sequence on load: modal dialogs, restoring parts data from temp.data, and
 * linking the panel, mainWnd2 and mainWnd3 views to the current label. The parts object holds
 * every label and its parts, and CurrentLabelNo follows the selected tab index so each view knows
 * which label to show. Start-up, opening a file and switching tabs all repeat one order:
 * SetInitial, view DataSet, LabelSizeSet, ObjectReset, CreateExpander, Painting. Closing records
 * window placement and zoom into the settings, writes them, and saves the parts back to temp.data.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;


namespace チケットクリエーター
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 定義/定数/変数

        /// <summary>
        /// Shared store of labels and their parts. The views reach it through the mainWindow
        /// reference they are given, and it is written to temp.data on close and read back at
        /// start-up.
        /// </summary>
        public PartsFileClass parts = new PartsFileClass();
        /// <summary>
        /// Base folder under the user's Personal folder. The constructor creates it; it is the
        /// start folder of the file dialogs and holds temp.data.
        /// </summary>
        public string documentPath;
        /// <summary>
        /// Handed to Window_FontLoader at start-up, so the loader fills this same instance.
        /// </summary>
        public FontInfoClass iFont = new FontInfoClass();

        /// <summary>
        /// Zero-based index of the label on the canvas. It is kept equal to tab.SelectedIndex, and
        /// it is the label number passed to panel, mainWnd2_2 and mainWnd3.
        /// </summary>
        private int CurrentLabelNo;
        /// <summary>
        /// An empty string means the document has no file yet, which makes Save fall through to
        /// Save As.
        /// </summary>
        public string currentFileName;
        /// <summary>
        /// Set by AddParts and cleared once start-up has finished, so the freshly loaded state
        /// counts as unmodified.
        /// </summary>
        public bool modifyFlag = false;

        /// <summary>
        /// Settings loaded in the constructor and written in Window_Closed. Window placement, zoom
        /// and LicenseKey are kept here.
        /// </summary>
        public SettingClass setting = new SettingClass();

        public string HDD_Serial;
        public string MAC_Adress;
        /// <summary>
        /// Set only by InitialSetButton_Click in the shown code; while it is false, start-up shows
        /// Window_StartUp.
        /// </summary>
        public bool IsLicense;

        /// <summary>
        /// One context menu shared by every tab. Handlers use its PlacementTarget to find the tab
        /// it was opened on.
        /// </summary>
        private ContextMenu tabMenu;
        #endregion

        #region 明示的に宣言されたインターフェイス メンバの実装
        /// <summary>
        /// Runs before the window exists on screen, so its failures are reported in a message box
        /// rather than stopping construction. Settings are loaded here because
        /// Window_SourceInitialized reads the stored placement before Loaded fires.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            CurrentLabelNo = 0;
            currentFileName = "";
            // The menu must exist before any TabHeader call, because every tab takes it as its
            // ContextMenu.
            CreateTabMenu();

            try
            {
                // フォルダ作成
                documentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\チケットクリエーター";
                // Creates the base folder first, then the 部品 and イメージ subfolders inside it. A
                // folder that already exists is left alone.
                if (!Directory.Exists(documentPath))
                {
                    Directory.CreateDirectory(documentPath);
                }
                string strPath = documentPath + "\\部品";
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }
                strPath = documentPath + "\\イメージ";
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }

                // 保存先の設定
                mainWnd2.mainWnd2_1.mainWindow = this;
                // The mainWnd2 subviews get a reference back to this window so they can reach
                // parts and settings.
                mainWnd2.mainWnd2_2.mainWindow = this;
                mainWnd2.mainWnd2_3.mainWindow = this;

                // The folder must be set before Load, so that Load("") can find the settings under
                // it.
                setting.documentPath = documentPath;
                setting.Load("");
            }
            catch (Exception ex)
            {
                // Any failure in folder creation or settings loading lands here; the window still
                // opens with whatever was set up before the error.
                MessageBox.Show(" [FFF1] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// SourceInitialized fires before the window is first shown, so a stored placement is
        /// applied without a visible jump.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // Windowの初期位置、サイズを設定
            try
            {
                string strPlacement = setting.GetValue("ウィンドウ位置", "");
                // No stored placement, as on the first run, leaves the XAML position and size as
                // they are. Errors while applying a placement are swallowed for the same reason.
                if (strPlacement == "")
                {
                    return;
                }
                else
                {
                    Win32API.SetWindowPlacement(this, strPlacement);
                }
            }
            catch
            {
            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Start-up runs through the button's Invoke automation pattern, so the work lives in
            // InitialSetButton_Click rather than in Loaded.
            MainWindow.PerformClick(this.initialSetButton);
        }

        private void InitialSetButton_Click(object sender, RoutedEventArgs e)
        {

            // A missing key is stored as an empty string. A stored key is checked with
            // Window_Option.CheckLicenseKey: results 1, 3 or 4 set IsLicense, and any other result
            // clears the stored key.
            string strLicense = setting.GetValue("LicenseKey");
            if (strLicense == null)
            {
                strLicense = "";
                setting.SetValue("LicenseKey", "");
            }
            if (strLicense != "")
            {
                int ret = Window_Option.CheckLicenseKey(strLicense);
                // The non-short-circuit | just ORs the three comparisons, so all three are
                // evaluated.
                if (ret == 1 | ret == 3 | ret == 4)
                {
                    IsLicense = true;
                }
                else
                {
                    setting.SetValue("LicenseKey", "");
                }
            }
            // Window_StartUp is modal, so the font loader below waits until it closes.
            if (!IsLicense)
            {
                Window_StartUp windowab = new Window_StartUp();
                windowab.Owner = this;
                windowab.mainWindow = this;
                windowab.b範囲内 = true;
                windowab.ShowDialog();
            }

            try
            {
                // フォント読み込みウインドウ起動
                Window_FontLoader wfl = new Window_FontLoader();
                wfl.Owner = this;
                wfl.mainWindow = this;
                wfl.iFont = iFont;
                // The font loader is modal too, so fonts are ready before temp.data is read and
                // the label is drawn.
                wfl.ShowDialog();

                // 終了時の情報を反映
                parts.Load(documentPath + "\\temp.data");

                // メイン画面セットアップ
                panel.SetInitial(this, CurrentLabelNo, -1);
                // メイン画面設定
                mainWnd2.mainWnd2_1.DataSet();
                // mainWnd2_2 and mainWnd3 need the label number before their DataSet and expanders
                // read that label's parts.
                mainWnd2.mainWnd2_2.labelNo = CurrentLabelNo;
                mainWnd2.mainWnd2_2.DataSet();
                
                mainWnd3.mainWindow = this;
                mainWnd3.labelNo = CurrentLabelNo;
                // The canvas takes the label's size before the expanders, whose panels limit sizes
                // by the canvas width.
                LabelSizeSet();
                // ObjectReset comes after LabelSizeSet and before CreateExpander, the same order
                // used when opening a file or switching tabs.
                panel.ObjectReset();

                mainWnd3.CreateExpander();

                // ラベル描画
                panel.Painting();
                // The zoom below depends on the canvas height set from the label size.
                LabelValueChanged();

                // タブ作成
                CreateTab();
                // Selecting index 0 after CreateTab keeps the tab strip matching CurrentLabelNo,
                // which is 0 at start-up.
                tab.SelectedIndex = 0;

                // ズーム設定
                double dZoom = setting.GetDoubleValue("zoom", "200");
                // A zoom other than the slider's raises ZoomSlider1_ValueChanged, which sizes the
                // view from the canvas height that has just been set; LabelSizeSet sized it for
                // the slider's own value.
                zoomSlider1.Value = dZoom;
                // The setup calls above may change data, so the flag is cleared last.
                modifyFlag = false;
            }
            catch (Exception ex)
            {
                // A failure at any step leaves the later steps undone; the message shows the
                // step's exception text.
                MessageBox.Show(" [FFF4] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Closing runs before Closed, so the placement is in the settings before Window_Closed
        /// writes them to disk.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // Windowの表示位置を記録
            string strPlacement = Win32API.SaveWindowPlacement(this);
            setting.SetValue("ウィンドウ位置", strPlacement);
        }

        private void Window_Closed(object sender, EventArgs e)
        {

            // ズーム設定
            double dZoom = zoomSlider1.Value;
            // The zoom must be stored before setting.Save. Settings are saved before parts, so a
            // failure saving parts does not lose the settings.
            setting.SetValue("zoom", dZoom);

            // 現在の設定を保存する
            setting.Save("");
            // 終了時の情報を保存
            parts.Save(documentPath + "\\temp.data");
        }

        // ラベルサイズ変更
        public void LabelValueChanged()
        {
            // Called after a label's size or colour changes: it resizes the canvas, then repaints,
            // then lets mainWnd3 recompute its position limits from the new size.
            try
            {
                LabelSizeSet();

                // 再描画
                panel.Painting();
                mainWnd3.SetLocationMax();
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FFF5] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // ラベルのサイズと色をキャンバスに、キャンバスの高さをビューに
        private void LabelSizeSet()
        {
            // ラベルサイズ
            int nType, nPaper, nCol;
            // Only the label size for CurrentLabelNo and the sheet colour are used below. The
            // sheet values read here are not used in this method.
            parts.GetSheetSize(out nType, out nPaper, out nCol);
            int nW, nH;
            parts.GetLabelSize(CurrentLabelNo, out nW, out nH);
            // SheetClass.MillitoDot converts the stored label width and height into canvas units.
            panel.canvas1.Width = SheetClass.MillitoDot(nW);
            panel.canvas1.Height = SheetClass.MillitoDot(nH);
            // ラベルの色
            string strColor = parts.GetSheetColor();
            // GetBrush returns black for a colour string that cannot be converted, so a bad colour
            // never leaves the canvas without a background.
            Brush brush = GetBrush(strColor);
            panel.canvas1.Background = brush;
            // The view's size follows the canvas height, so it is refreshed after every size
            // change.
            ZoomRefresh();
        }

        // ガイド線の変更
        private void ComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection of -1, or the guide already in use, returns early and skips a repaint.
            try
            {

                int nSel = comboBox1.SelectedIndex;
                if (nSel == -1)
                {
                    return;
                }
                if (panel.guidLine == nSel)
                {
                    return;
                }
                // The guide index matches the combo box order: 0 none, 1 centre lines, 2 thirds,
                // 3, 4 and 5 a 3, 5 or 10 mm grid.
                panel.guidLine = nSel;
                panel.Painting();
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FFF6] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        //　ズームレベルの変更
        private void ZoomSlider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // InitializeComponent sets the slider before the canvas exists.
            if (panel == null)
            {
                return;
            }
            // The view is kept square, with each side equal to the canvas height times the zoom
            // percent. For example, a canvas 300 high at zoom 200 gives a 600 by 600 view.
            try
            {
                double dH = panel.canvas1.Height;
                // A canvas height of 0, before any label size is set, falls back to a fixed 570 by
                // 570 view.
                if (dH == 0)
                {
                    view.Height = 570;
                    view.Width = 570;
                    return;
                }
                view.Height = dH * (e.NewValue / 100);
                view.Width = dH * (e.NewValue / 100);
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FFF7] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // 部品追加
        public void AddParts(int type)
        {
            // Adds a part of the given type to the current label, then rebuilds the canvas objects
            // and expanders and redraws them.
            try
            {
                // GetPartsEmpty returns -1 when the label has no free part slot; nothing is added
                // and modifyFlag stays as it is.
                if (parts.GetPartsEmpty(CurrentLabelNo) == -1)
                {
                    MessageBox.Show("これ以上追加できません。", "部品", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                modifyFlag = true;

                parts.InsertPartsType(CurrentLabelNo, type);

                panel.ObjectReset();
                mainWnd3.CreateExpander();
                panel.Painting();

                // Types 31 to 33 and type 57 also repaint part 1 and refresh the thumb. These are
                // the same type numbers 31 to 33 that Save As scans for image names.
                if ((type >= 31) & (type <= 33))
                {
                    panel.PartsPaint(1);
                    mainWnd3.ThumbChange();
                }
                if (type == 57)
                {
                    panel.PartsPaint(1);
                    mainWnd3.ThumbChange();
                }
                // Opens the expander for part 1 once the part is added.
                mainWnd3.ExpanderSelect(1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FFF9] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        //　ズームレベルの再設定
        public void ZoomRefresh()
        {
            // Setting the slider to its own value raises nothing, so the view is sized here.
            double dWork = zoomSlider1.Value;
            // Passes the current value as both old and new, so the handler resizes the view from
            // the current canvas height.
            ZoomSlider1_ValueChanged(zoomSlider1, new RoutedPropertyChangedEventArgs<double>(dWork, dWork));
        }

        #endregion
        #region イベント ハンドラ | その他クラス
        /// <summary>
        /// Clicks an element through UI Automation. An element whose peer offers no Invoke pattern
        /// is left untouched.
        /// </summary>
        public static void PerformClick(UIElement element)
        {
            System.Windows.Automation.Provider.IInvokeProvider invokeProvider =
                UIElementAutomationPeer.CreatePeerForElement(element)
                .GetPattern(PatternInterface.Invoke)
                as System.Windows.Automation.Provider.IInvokeProvider;
            if (invokeProvider != null)
            {
                invokeProvider.Invoke();
            }
        }
        /// <summary>
        /// Converts a colour string through the shared brushConverter. Any conversion exception
        /// returns black instead of throwing.
        /// </summary>
        public Brush GetBrush(string colorName)
        {
            try
            {
                return brushConverter.ConvertFromString(colorName) as SolidColorBrush;
            }
            catch
            {
                return Brushes.Black;
            }
        }

        public BrushConverter brushConverter = new BrushConverter();

        //　印刷設定ウィンドウを起動
        private void MenuItem_Prn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the print window modally; any exception from creating or showing it is
            // swallowed.
            try
            {
                // 印刷ウインドウ起動
                Window_Print wp = new Window_Print();
                wp.mainWindow = this;
                wp.Owner = this;
                wp.ShowDialog();
            }
            catch (Exception)
            {
                // 何もしない
            }
        }

        //　一覧印刷設定ウィンドウを起動
        private void MenuItem_Aggregate_Click(object sender, RoutedEventArgs e)
        {
            // Opens the aggregate window modally; exceptions are swallowed in the same way as
            // printing.
            try
            {
                Window_Aggregate wag = new Window_Aggregate();
                wag.Owner = this;
                wag.ShowDialog();
            }
            catch (Exception)
            {
                // 何もしない
            }
        }

        //　環境設定ウィンドウの起動
        private void MenuItem_Option_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the print and aggregate windows, errors from the option window are not caught
            // here.
            Window_Option wo = new Window_Option();
            wo.mainWindow = this;
            wo.Owner = this;
            wo.ShowDialog();
        }

        #region ファイルメニュー　ファイル操作

        //　New
        private void FileNewExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Resets parts to a new document, rebuilds the tabs, selects the first label and first
            // mainWnd2 tab, and clears the file name so the next Save asks for one.
            try
            {
                parts.Initial();
                CreateTab();
                mainWnd2.mainWnd2_1.DataSet();
                CurrentLabelNo = 0;
                tab.SelectedIndex = 0;
                mainWnd2.tab.SelectedIndex = 0;
                currentFileName = "";
                Title = "整理券";
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FF80] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        //　Open
        private void FileOpenExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // オープンダイアログボックスのインスタンスを生成
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            // The dialog starts in the document folder and filters on .dat files, with a second
            // all-files filter.
            ofd.InitialDirectory = documentPath;
            // デフォルトの拡張子
            ofd.DefaultExt = "*.dat";
            ofd.Title = "ファイルを選択してください";
            ofd.Filter = "データファイル(*.dat)|*.dat|すべてのファイル(*.*)|*.*";

            // ダイアログボックスを開く
            if (ofd.ShowDialog() == true)
            {
                try
                {
                    // The file name and window title are set before Load, so they already show the
                    // new file even if loading then fails.
                    currentFileName = ofd.FileName;
                    Title = "整理券 - " + System.IO.Path.GetFileNameWithoutExtension(currentFileName);
                    parts.Load(currentFileName);

                    // メイン画面切替
                    panel.SetInitial(this, CurrentLabelNo, -1);
                    mainWnd2.mainWnd2_1.DataSet();
                    mainWnd2.mainWnd2_2.labelNo = CurrentLabelNo;
                    mainWnd2.mainWnd2_2.DataSet();

                    mainWnd3.mainWindow = this;
                    mainWnd3.labelNo = CurrentLabelNo;
                    LabelSizeSet();
                    panel.ObjectReset();
                    mainWnd3.CreateExpander();

                    panel.Painting();
                    LabelValueChanged();
                    // Tabs are rebuilt last, since the loaded file may hold a different number of
                    // labels.
                    CreateTab();
                    tab.SelectedIndex = 0;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(" [FF81] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
        //　Save
        private void FileSaveExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // With no file name yet, Save behaves as Save As.
            if (currentFileName == "")
            {
                FileSaveAsExecute(sender, e);
                return;
            }
            // Saving to an existing name shows no dialog.
            parts.Save(currentFileName);
        }
        //　Save　as
        private void FileSaveAsExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Builds a suggested file name first, then shows the save dialog. Choosing a file
            // updates currentFileName and the title.
            string strName="";

            // イメージ名を検索
            try
            {
                // Parts are numbered from 1 to GetPartsCount, and type 0 ends a label's list. In
                // each label the first part of type 31 to 33 stops that label's scan, while the
                // outer loop goes on to later labels.
                for (int i = 0; i < parts.GetLabelLength(); i++)
                {
                    for (int j = 1; j <= parts.GetPartsCount(i); j++)
                    {
                        int n = parts.GetPartsType(i, j);
                        if (n == 0)
                        {
                            break;
                        }
                        if ((n > 30) & (n < 34))
                        {
                            // The name comes from the part's third Base64 data field, cut at the
                            // first carriage return. For example, "abc\r\ndef" gives "abc.dat"; a
                            // carriage return at position 0 leaves the text whole.
                            string strWork = parts.GetBase64Data(i, j, 2);
                            int nPos = strWork.IndexOf('\r');
                            if (nPos > 0)
                            {
                                strWork = strWork.Substring(0, nPos);
                            }
                            strName = strWork + ".dat";
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FF82] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Without such a part, the suggestion is the current file's name; for an unsaved
            // document that is empty.
            if (strName == "")
            {
                strName = System.IO.Path.GetFileName(currentFileName);
            }


            // SaveAs

            // ダイアログボックスのインスタンスを生成
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            // ファイル名
            dlg.FileName = strName;

            dlg.InitialDirectory = documentPath;
            // .datファイルのフィルタを設定
            dlg.Filter = "データファイル(*.dat)|*.dat|すべてのファイル(*.*)|*.*";
            dlg.FilterIndex = 0;
            dlg.Title = "保存するファイル名を入力してください";
            dlg.AddExtension = true;
            dlg.RestoreDirectory = true;
            // The dialog asks before overwriting and requires an existing folder; it restores the
            // working directory afterwards.
            dlg.OverwritePrompt = true;
            dlg.CheckPathExists = true;

            // ダイアログを表示
            if (dlg.ShowDialog() == true)
            {
                // The name and title change only when the user confirms the dialog.
                parts.Save(dlg.FileName);
                currentFileName = dlg.FileName;
                Title = "整理券 - " + System.IO.Path.GetFileNameWithoutExtension(currentFileName);
            }
        }
        //　Exit
        private void CloseCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // Closing raises Window_Closing and Window_Closed, which save placement, zoom,
            // settings and temp.data.
            this.Close();
        }
        #endregion

        // ラベルタブ コントロール
        private void CreateTab()
        {
            // Rebuilds the tab strip from parts. It counts labels from index 0 and stops at the
            // first index where LabelExistCheck fails, so labels after a gap get no tab.
            try
            {
                tab.Items.Clear();
                int nCount = 0;
                for (int i = 0; i < parts.GetLabelLength(); i++)
                {
                    if (!parts.LabelExistCheck(i))
                    {
                        break;
                    }
                    nCount = nCount + 1;
                    TabItem aTabItem = TabHeader(nCount);
                    tab.Items.Add(aTabItem);
                }
                // At least one tab always exists, even when parts has no label.
                if (nCount == 0)
                {
                    TabItem aTabItem = TabHeader(1);
                    tab.Items.Add(aTabItem);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FF11] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Makes a tab for the 1-based label number cnt. Numbers below 10 get a space before the
        /// digit, and labels 1 and 2 are renamed 表 and 裏.
        /// </summary>
        private TabItem TabHeader(int cnt)
        {
            try
            {
                string strHeader;
                if (cnt < 10)
                {
                    strHeader = "ラベル " + cnt.ToString();
                }
                else
                {
                    strHeader = "ラベル" + cnt.ToString();
                }
                if (cnt == 1)
                {
                    strHeader = "表";
                }
                if (cnt == 2)
                {
                    strHeader = "裏";
                }

                // A Viewbox scales the 12-point label to fit the fixed 54 by 18 tab.
                Viewbox vb = new Viewbox();
                Label lb = new Label();
                lb.Content = strHeader;
                lb.FontSize = 12;
                lb.Padding = new Thickness(0, 0, 0, 0);
                vb.Child = lb;

                // The name nTab plus cnt is how TabMenu_Opened and GetTabNoFromMenuItem map a tab
                // back to its index: nTab3 is index 2.
                TabItem tabItem = new TabItem
                {
                    Name = "nTab" + cnt.ToString(),
                    Height = 18,
                    Width = 54,
                    Header = vb,
                    ContextMenu = this.tabMenu
                };
                return tabItem;
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FF12] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // On an exception, a bare TabItem without name or menu is returned, so the caller
            // still gets a tab.
            return new TabItem();
        }

        // タブ選択
        private void tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A selection of -1, as when the tab items are cleared, is treated as label 0 and
                // always reloads. A real selection equal to the current label returns early.
                int nSel = tab.SelectedIndex;
                if (nSel < 0) nSel = 0;
                else if (CurrentLabelNo == nSel)
                {
                    return;
                }
                CurrentLabelNo = nSel;

                // メイン画面設定
                panel.SetInitial(this, CurrentLabelNo, -1);
                // Brings mainWnd2_2, the canvas size, objects and expanders to the new label, in
                // the same order as at start-up.
                mainWnd2.mainWnd2_2.labelNo = CurrentLabelNo;
                mainWnd2.mainWnd2_2.DataSet();
                // The canvas takes the size of the label now shown.
                LabelSizeSet();
                panel.ObjectReset();

                mainWnd3.mainWindow = this;
                mainWnd3.labelNo = CurrentLabelNo;
                mainWnd3.CreateExpander();

                // ラベル描画
                panel.Painting();
                // Called after painting, so no part's thumb stays selected on the new label.
                panel.SetThumb(-1, 0);

            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FF13] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // ラベルタブのメニュー
        private void CreateTabMenu()
        {
            // The single menu is shared by all tabs, and each TabHeader call attaches it.
            tabMenu = new ContextMenu();
            // Opening the menu selects the tab it was opened on.
            tabMenu.Opened += TabMenu_Opened;

            // Insert adds a blank label, Copy duplicates the clicked one, and Delete removes it.
            MenuItem menu1 = new MenuItem();
            menu1.Header = "挿入";
            menu1.Click += TabMenuInsert_Click;
            MenuItem menu2 = new MenuItem();
            menu2.Header = "複製";
            menu2.Click += TabMenuCopy_Click;
            MenuItem menu3 = new MenuItem();
            menu3.Header = "削除";
            menu3.Click += TabMenuDelete_Click;

            tabMenu.Items.Add(menu1);
            tabMenu.Items.Add(menu2);
            tabMenu.Items.Add(menu3);
        }

        /// <summary>
        /// Finds the tab the menu opened on by its nTab name. Selecting it raises
        /// tab_SelectionChanged and shows that label.
        /// </summary>
        private void TabMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                // タブページ取得
                FrameworkElement fd = (FrameworkElement)((ContextMenu)sender).PlacementTarget;

                for (int i = 0; i < tab.Items.Count; i++)
                {
                    string strName = "nTab" + (i + 1).ToString();
                    if (((TabItem)fd).Name == strName)
                    {
                        tab.SelectedIndex = i;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FF14] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        //タブサブメニュー1 (挿入)クリック
        private void TabMenuInsert_Click(object sender, RoutedEventArgs e)
        {

            // GetTabNoFromMenuItem returns a 1-based tab number, or -1 when none matches.
            int nSel = GetTabNoFromMenuItem((MenuItem)sender, typeof(TabItem));
            if (nSel < 1)
            {
                return;
            }
            tab.SelectedIndex = nSel - 1;
            // TabAdd(-1) appends a blank label at the end, and its size and cut data come from the
            // last existing label, not the clicked one.
            TabAdd(-1);
        }

        //タブサブメニュー2 (複製)クリック
        private void TabMenuCopy_Click(object sender, RoutedEventArgs e)
        {
            int nSel = GetTabNoFromMenuItem((MenuItem)sender, typeof(TabItem));
            if (nSel < 1)
            {
                return;
            }
            tab.SelectedIndex = nSel - 1;
            // The copy of the clicked label is appended after the last tab.
            TabAdd(nSel - 1);


        }
        //タブサブメニュー3 (削除)クリック
        private void TabMenuDelete_Click(object sender, RoutedEventArgs e)
        {
            int nSel = GetTabNoFromMenuItem((MenuItem)sender, typeof(TabItem));
            if (nSel < 1)
            {
                return;
            }

            // TabDel takes the zero-based index and asks for confirmation before deleting.
            TabDel(nSel - 1);
        }

        //　タブ追加 n=-1 で新規　それ以外はnのコピー
        public void TabAdd(int n)
        {
            // The strip holds at most 12 tabs. The new label gets index cnt, the old tab count,
            // and its tab is added before its data is set.
            try
            {
                int cnt = tab.Items.Count;
                if (cnt == 12)
                {
                    MessageBox.Show("これ以上追加できません。", "ラベル追加", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                TabItem aTabItem = TabHeader(cnt + 1);
                tab.Items.Add(aTabItem);
                if (n == -1)
                {
                    // A blank label is cleared and then takes the size and cut data of label cnt -
                    // 1.
                    parts.LabelClear(cnt);

                    // サイズは直前のものを流用
                    int nW, nH;
                    parts.GetLabelSize(cnt - 1, out nW, out nH);
                    parts.SetLabelSize(cnt, nW, nH);

                    int nStyle, nBack, nCount;
                    parts.GetLabelCutData(cnt - 1, out nStyle, out nBack, out nCount);
                    parts.SetLabelCutData(cnt, nStyle, nBack, nCount);
                }
                else
                {
                    parts.LabelCopy(n, cnt);
                }

                // Selecting the new tab raises tab_SelectionChanged, which loads the new label
                // into the views.
                tab.SelectedIndex = cnt;
                // Switches mainWnd2 to its second tab for the new label.
                mainWnd2.tab.SelectedIndex = 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FF15] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // タブ削除
        public void TabDel(int nSel)
        {
            try
            {
                // The last remaining tab cannot be deleted.
                if (tab.Items.Count <= 1)
                {
                    MessageBox.Show("削除できません。", "ラベル削除", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                MessageBoxResult msgResult = MessageBox.Show("ラベル" + (nSel + 1).ToString() + "を削除しますか ?", "ラベル削除", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (msgResult == MessageBoxResult.Yes)
                {
                    parts.LabelDelete(nSel);
                    // Tabs are rebuilt from parts, so the labels after the deleted one are
                    // renumbered.
                    CreateTab();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FF16] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // タブ削除-1
        public int TabDel1(int nSel)
        {
            // Works like TabDel, but its prompt names the 裏 label. It returns 0 only when a label
            // was deleted; a refusal, a No answer or an exception returns 1.
            try
            {
                if (tab.Items.Count <= 1)
                {
                    MessageBox.Show("削除できません。", "ラベル削除", MessageBoxButton.OK, MessageBoxImage.Error);
                    return 1;
                }
                MessageBoxResult msgResult = MessageBox.Show("裏ラベルを削除しますか ?", "ラベル削除", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (msgResult == MessageBoxResult.Yes)
                {
                    parts.LabelDelete(nSel);
                    CreateTab();
                    return 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FF16] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return 1;
        }

        /// <summary>
        /// タブmenuItem から対象コントロールを取得する
        /// </summary>
        /// <param name="menuItem">タブのmenuitem</param>
        /// <param name="controlType">取得対象</param>
        /// <returns></returns>
        private int GetTabNoFromMenuItem(MenuItem menuItem, Type controlType)
        {
            // Walks the logical tree up from the menu item to its ContextMenu, whose
            // PlacementTarget is the tab it opened on. It returns that tab's 1-based number, or -1
            // when no name matches or an exception occurs.
            try
            {
                // ソースがContextMenu型になるまで親を辿る
                DependencyObject source = menuItem;
                while (!(source is ContextMenu)) source = LogicalTreeHelper.GetParent(source);

                // 対象コントロールを取得
                FrameworkElement fd = (FrameworkElement)((ContextMenu)(source)).PlacementTarget;
                for (int i = 0; i < tab.Items.Count; i++)
                {
                    string strName = "nTab" + (i + 1).ToString();
                    if (((TabItem)fd).Name == strName)
                    {
                        return i + 1;
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(" [FF17] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return -1;
        }
        #endregion

        #region 編集メニューの制御
        // 編集サブメニューの制御
        private void MenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // The part commands are enabled only while mainWnd3 has a part selected with a number
            // above 0.
            if (GetPartsNo() > 0)
            {
                menuPartsCopy.IsEnabled = true;
                menuPartsDelete.IsEnabled = true;
                menuPartsUp.IsEnabled = true;
                menuPartsDown.IsEnabled = true;
                menuPartsBottom.IsEnabled = true;
                menuPartsTop.IsEnabled = true;
                menuPartsSave.IsEnabled = true;
            }
            else
            {
                menuPartsCopy.IsEnabled = false;
                menuPartsDelete.IsEnabled = false;
                menuPartsUp.IsEnabled = false;
                menuPartsDown.IsEnabled = false;
                menuPartsBottom.IsEnabled = false;
                menuPartsTop.IsEnabled = false;
                menuPartsSave.IsEnabled = false;
            }
            // コピーした部品があれば貼付け有効
            menuPartsPaste.IsEnabled = parts.IsPartsTemp();
        }

        // 部品複製
        private void MenuItem_PartsCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies only when a part is selected; the copy can then be pasted, which enables
            // Paste in the Edit menu.
            int nSel = GetPartsNo();
            if (nSel > 0)
            {
                mainWnd3.PartsCopy(nSel);
            }

        }
        // 部品貼付
        private void MenuItem_PartsPaste_Click(object sender, RoutedEventArgs e)
        {
            // Paste does not depend on a selection; it is enabled only when IsPartsTemp reports a
            // copied part.
            mainWnd3.PartsPaste(0);
        }
        // 部品削除
        private void MenuItem_PartsDelete_Click(object sender, RoutedEventArgs e)
        {
            // Deleting needs a selected part; number 0 or below does nothing.
            int nSel = GetPartsNo();
            if (nSel > 0)
            {
                mainWnd3.PartsDel(nSel);
            }
        }
        //部品上へ
        private void MenuItem_PartsUp_Click(object sender, RoutedEventArgs e)
        {
            // Reordering needs at least two parts on the current label. Up, Down, Top and Bottom
            // each pass the selected part number to mainWnd3.
            int nW = parts.GetPartsCount(CurrentLabelNo);
            if (nW < 2)
            {
                return;
            }
            mainWnd3.PartsUp(GetPartsNo());
        }
        //部品下へ
        private void MenuItem_PartsDown_Click(object sender, RoutedEventArgs e)
        {
            int nW = parts.GetPartsCount(CurrentLabelNo);
            if (nW < 2)
            {
                return;
            }
            mainWnd3.PartsDown(GetPartsNo());
        }
        //部品最前面へ
        private void MenuItem_PartsTop_Click(object sender, RoutedEventArgs e)
        {
            int nW = parts.GetPartsCount(CurrentLabelNo);
            if (nW < 2)
            {
                return;
            }
            mainWnd3.PartsTop(GetPartsNo());
        }
        //部品最背面へ
        private void MenuItem_PartsBottom_Click(object sender, RoutedEventArgs e)
        {
            int nW = parts.GetPartsCount(CurrentLabelNo);
            if (nW < 2)
            {
                return;
            }
            mainWnd3.PartsBottom(GetPartsNo());
        }

        //部品読込
        private void MenuItem_PartsLoad_Click(object sender, RoutedEventArgs e)
        {
            // mainWnd3 handles reading the part file itself.
            mainWnd3.PartsLoad();
        }

        //　部品保存
        private void MenuItem_PartsSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving needs at least one part on the label and a selection number of 0 or more.
            int nW = parts.GetPartsCount(CurrentLabelNo);
            if (nW < 1)
            {
                return;
            }
            int nSel = GetPartsNo();
            if (nSel < 0)
            {
                return;
            }
            mainWnd3.PartsSave(nSel);
        }


        // 選択部品番号
        private int GetPartsNo()
        {
            // The selection is held by mainWnd3; 0 or below means no part selected for the Edit
            // menu.
            return mainWnd3.selectParts;
        }
        #endregion

    }
}
