/*
 * Shows the parts of one label as a column of expanders, one per part, each holding a settings
 * panel chosen by the part's type. CreateExpander rebuilds the column from mainWindow.parts.
 * Paste, delete, reorder and load change the store, then reset the drawing panel, rebuild, repaint
 * and, except after delete, open a part. At most one expander is open, tracked in selectParts, and
 * opening or closing one calls the drawing panel's SetThumb for that part. Panel change events are
 * mapped back to part numbers and forwarded to the drawing panel, and one shared context menu
 * finds its part from the expander it was opened on.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace チケットクリエーター
{
	/// <summary>
	/// MainWnd3 部品リスト.xaml の相互作用ロジック
	/// </summary>
	public partial class MainWnd3 : UserControl
	{
		/// <summary>
		/// Set by the owner before CreateExpander runs. Every rebuild and menu action reads the
		/// parts store and the drawing panel through it.
		/// </summary>
		public MainWindow mainWindow;
        /// <summary>
        /// Label whose parts this pane shows; passed to every parts-store call and to each settings
        /// panel.
        /// </summary>
        public int labelNo;
        /// <summary>
        /// Part number of the one open expander, or -1 when none is open; kept in step by the
        /// Expanded and Collapsed handlers.
        /// </summary>
        public int selectParts;
        /// <summary>
        /// Expander for each part number; slot 0 is never used, so the 21 slots hold parts 1 to 20.
        /// Scans over it stop at the first null slot.
        /// </summary>
        private Expander[] _exp;
        /// <summary>
        /// Settings panel per part number, parallel to _exp; a slot stays null when the part's type
        /// has no panel class.
        /// </summary>
        private object[] _set;

        /// <summary>
        /// One menu shared by all expanders; its handlers tell which part was clicked from the
        /// menu's placement target.
        /// </summary>
        private ContextMenu expanderMenu;
        /// <summary>
        /// Header background shared by all expanders: white at the top fading to burlywood at the
        /// bottom.
        /// </summary>
        private LinearGradientBrush lgBrush;

		public MainWnd3()
		{
			InitializeComponent();

            _exp = new Expander[21];
            _set = new object[21];

            lgBrush = new LinearGradientBrush();
            lgBrush.StartPoint = new Point(0.5, 0.0);
            lgBrush.EndPoint = new Point(0.5, 1.0);
            lgBrush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            lgBrush.GradientStops.Add(new GradientStop(Colors.BurlyWood, 1.0));


            selectParts = -1;
            // The menu must exist before CreateExpander assigns it to each new expander.
            CreateMenu();

		}
        public void CreateExpander()
        {
            // Drops every expander and panel from the grid; the arrays are cleared next so no slot
            // from the previous layout survives the rebuild.
            viewer.Children.RemoveRange(0, viewer.Children.Count);
            for (int i = 1; i < _exp.Length; i++)
            {
                _exp[i] = null;
                _set[i] = null;
                // Row i-1 hosts part i, so the viewer grid needs at least 20 row definitions; each
                // row's minimum height is put back to 0.
                viewer.RowDefinitions[i - 1].MinHeight = 0;
            }


            int n =mainWindow.parts.GetPartsCount(labelNo);
                
            // With no parts the pane stays empty and selectParts is left as it was.
            if (n == 0)
            {
                return;
            }
                
            // Parts are built from the highest number down; the grid row, not creation order, sets
            // where each appears, so part 1 is on top.
            for (int i = n;i>=1;i--)
            {
                int t = mainWindow.parts.GetPartsType(labelNo, i);
                // A non-positive type ends the build, so this part and every lower-numbered part
                // get no expander; with 5 parts and part 3 typed 0, only parts 4 and 5 are shown,
                // and scans that start at slot 1 then stop at once.
                if (t <= 0)
                {
                    break;
                }
                
                // 動的にexpanderを追加
                Expander obj = new Expander();
                TextBlock tb = new TextBlock();
                // Placeholder header text, replaced below by the part's name from the store once
                // the expander is placed.
                tb.Text = "My Expander" + t.ToString();
                tb.MouseEnter += LvMouseEnter;
                obj.Header = tb;
                obj.Expanded += Expander_Expanded;
                obj.Collapsed += Expander_Collapsed;
                obj.Background = lgBrush;
                obj.ContextMenu = expanderMenu;

                viewer.Children.Add(obj);
                obj.SetValue(Grid.RowProperty, i - 1);
                _exp[i] = obj;
               
                tb.Text = mainWindow.parts.GetPartName(t);

                // 動的にコントロールを追加
                if (t == 11)
                {
                    _set[i] = new SetPanel11();
                }
                else if (t == 12)
                {
                    _set[i] = new SetPanel12();
                }
                else if (t == 13)
                {
                    _set[i] = new SetPanel13();
                }

                else if (t == 16)
                {
                    _set[i] = new SetPanel16();
                }
                else if (t == 31)
                {
                    _set[i] = new SetPanel31();
                }
                else if (t == 32)
                {
                    // Types 31, 32 and 33 share one panel class; each still receives its own type
                    // through SetInitial.
                    _set[i] = new SetPanel31();
                }
                else if (t == 33)
                {
                    _set[i] = new SetPanel31();
                }
                else if (t == 36)
                {
                    _set[i] = new SetPanel36();
                }
                else if (t == 41)
                {
                    _set[i] = new SetPanel41();
                }
                else if (t == 42)
                {
                    _set[i] = new SetPanel42();
                }
                else if (t == 43)
                {
                    _set[i] = new SetPanel43();
                }
                else if (t == 57)
                {
                    _set[i] = new SetPanel57();
                }
                else
                {
                    // Any other type keeps an expander with no content and a null panel slot, and
                    // skips the event wiring below.
                    continue;
                }
                // Panel set-up order: bind it to the owner, label, part number and type, subscribe
                // to its change events, then load its values, its location limits and its current
                // location.
                SetPanelInterface p = (SetPanelInterface)_set[i];
                p.SetInitial(mainWindow, labelNo, i, t);
                p.ValueChanged += SetPanel_ValueChanged;
                p.LocationChanged += SetPanel_LocationChanged;
                p.SetData();
                p.SetLocationMax();
                p.SetLocation();
                _exp[i].Content = _set[i];
            }
            // New expanders start collapsed, so no part is open after a rebuild.
            selectParts = -1;
        }
        /// <summary>
        /// Keeps one expander open: collapsing the previous one first runs Expander_Collapsed,
        /// which reports it with 0 and resets selectParts, before this one is reported with 1 and
        /// recorded.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            if (selectParts >= 0)
            {
                _exp[selectParts].IsExpanded = false;
            }
            for (int i = 1; i < _exp.Length; i++)
            {
                if (_exp[i] == null)
                {
                    break;
                }
                if (sender == _exp[i])
                {
                    mainWindow.panel.SetThumb(i, 1);
                    selectParts = i;
                    return;
                }
            }
        }
        /// <summary>
        /// Finds the collapsed expander's part number by scanning from slot 1 and passes it to
        /// SetThumb with 0; selectParts becomes -1 whether or not it is found.
        /// </summary>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            for (int i = 1; i < _exp.Length; i++)
            {
                if (_exp[i] == null)
                {
                    break;
                }
                if (sender == _exp[i])
                {
                    mainWindow.panel.SetThumb(i, 0);
                    selectParts = -1;
                    return;
                }
            }
            selectParts = -1;
        }

        /// <summary>
        /// Opens part partsNo from code, or with -1 only closes the open one. Setting IsExpanded
        /// runs the Expanded and Collapsed handlers, so their SetThumb calls follow too, and
        /// selectParts is set again at the end to the requested part.
        /// </summary>
        public void ExpanderSelect(int partsNo)
        {
            if (partsNo == -1)
            {
                if (selectParts >= 0)
                {
                    if (_exp[selectParts] != null)
                    {
                        _exp[selectParts].IsExpanded = false;
                    }
                    selectParts = -1;
                }
                return;
            }
            if (selectParts >= 0)
            {
                if (_exp[selectParts] == null)
                {
                    MessageBox.Show("エクスパンダ―を開く ERR");
                    return;
                }
                _exp[selectParts].IsExpanded = false;
            }

            // A part without an expander is ignored; the previous part has already been closed,
            // leaving nothing open.
            if (_exp[partsNo] == null)
            {
                return;
            }
            _exp[partsNo].IsExpanded = true;
            selectParts = partsNo;
        }
        
        /// <summary>
        /// Maps the sending panel back to its part number and asks the drawing panel to repaint
        /// that part. The scan does not stop at null slots, because parts without a panel leave
        /// gaps in _set.
        /// </summary>
        private void SetPanel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            for (int i = 1; i < _exp.Length; i++)
            {
                if (sender == _set[i])
                {
                    mainWindow.panel.PartsPaint(i);
                    return;
                }
            }
        }
        /// <summary>
        /// Same lookup as SetPanel_ValueChanged, but forwards a location change for that part.
        /// </summary>
        private void SetPanel_LocationChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            for (int i = 1; i < _exp.Length; i++)
            {
                if (sender == _set[i])
                {
                    mainWindow.panel.PartsLocation(i);
                    return;
                }
            }
        }
        /// <summary>
        /// Refreshes the location fields of the open part after its handle moves on the canvas.
        /// Does nothing when no part is open or the open part has no settings panel.
        /// </summary>
        public void ThumbChange()
        {
            if (selectParts < 1 || _set[selectParts] == null)
            {
                return;
            }
            SetPanelInterface p = (SetPanelInterface)_set[selectParts];
            p.SetLocation();
        }
        
        /// <summary>
        /// Asks each shown part's panel to refresh its location limits, stopping at the first part
        /// without an expander.
        /// </summary>
        public void SetLocationMax()
        {
            for (int i = 1; i < _exp.Length; i++)
            {
                if (_exp[i] == null)
                {
                    break;
                }
                // A part of a type without a settings panel has only its expander.
                if (_set[i] == null)
                {
                    continue;
                }
                SetPanelInterface p = (SetPanelInterface)_set[i];
                p.SetLocationMax();
            }
        }
        /// <summary>
        /// Gives the hovered header a new brush and animates its color from lawn green to black
        /// over one second; the brush is not shared, so only this header changes.
        /// </summary>
        private void LvMouseEnter(object sender, MouseEventArgs e)
        {
            TextBlock tb = e.Source as TextBlock;
            SolidColorBrush b = new SolidColorBrush(Colors.LawnGreen);
            tb.Foreground = b;

            ColorAnimation anim = new ColorAnimation(Colors.LawnGreen, Colors.Black, new Duration(TimeSpan.FromSeconds(1.0)));

            b.BeginAnimation(SolidColorBrush.ColorProperty, anim);
        }

        /// <summary>
        /// Builds the shared menu: copy, paste, delete, then the four reorder commands (up, down,
        /// to top, to bottom), then load and save, with separators between the groups.
        /// </summary>
        private void CreateMenu()
        {
            expanderMenu = new ContextMenu();

            
            MenuItem menu1 = new MenuItem();
            menu1.Header = "コピー";
            menu1.Click += MenuItem_PartsCopy_Click;

            MenuItem menu2 = new MenuItem();
            menu2.Header = "貼付け";
            menu2.Click += MenuItem_PartsPaste_Click;

            MenuItem menu3 = new MenuItem();
            menu3.Header = "削除";
            menu3.Click += MenuItem_PartsDelete_Click;

            Separator menu4 = new Separator();

            MenuItem menu5 = new MenuItem();
            menu5.Header = "上(前面)へ";
            menu5.Click += MenuItem_PartsUp_Click;
            MenuItem menu6 = new MenuItem();
            menu6.Header = "下(背面)へ";
            menu6.Click += MenuItem_PartsDown_Click;
            MenuItem menu7 = new MenuItem();
            menu7.Header = "最上部(最前面)へ";
            menu7.Click += MenuItem_PartsTop_Click;
            MenuItem menu8 = new MenuItem();
            menu8.Header = "最下部(最背面)へ";
            menu8.Click += MenuItem_PartsBottom_Click;

            Separator menu9 = new Separator();

            MenuItem menu11 = new MenuItem();
            menu11.Header = "部品読込";
            menu11.Click += MenuItem_PartsLoad_Click;
            MenuItem menu12 = new MenuItem();
            menu12.Header = "部品保存";
            menu12.Click += MenuItem_PartsSave_Click;

            expanderMenu.Items.Add(menu1);
            expanderMenu.Items.Add(menu2);
            expanderMenu.Items.Add(menu3);
            expanderMenu.Items.Add(menu4);
            expanderMenu.Items.Add(menu5);
            expanderMenu.Items.Add(menu6);
            expanderMenu.Items.Add(menu7);
            expanderMenu.Items.Add(menu8);
            expanderMenu.Items.Add(menu9);
            expanderMenu.Items.Add(menu11);
            expanderMenu.Items.Add(menu12);

            
        }

        private void MenuItem_PartsCopy_Click(object sender, RoutedEventArgs e)
        {
            int partsNo = GetPartsNo(e);
            if (partsNo <= 0)
            {
                return;
            }
            PartsCopy(partsNo);
        }
        private void MenuItem_PartsPaste_Click(object sender, RoutedEventArgs e)
        {
            // Pastes with 0 instead of the clicked part; PartsPaste opens whichever part number
            // the store returns.
            PartsPaste(0);
        }
        private void MenuItem_PartsDelete_Click(object sender, RoutedEventArgs e)
        {
            int partsNo = GetPartsNo(e);
            if (partsNo <= 0)
            {
                return;
            }
            PartsDel(partsNo);
        }
        private void MenuItem_PartsUp_Click(object sender, RoutedEventArgs e)
        {
            // Reordering needs at least two parts; slot 2 is empty with one part or none.
            if (_exp[2]== null)
            {
                return;
            }
            // GetPartsNo can return -1, which PartsUp rejects.
            PartsUp(GetPartsNo(e));
        }
        private void MenuItem_PartsDown_Click(object sender, RoutedEventArgs e)
        {
            if (_exp[2] == null)
            {
                return;
            }
            PartsDown(GetPartsNo(e));
        }
        private void MenuItem_PartsTop_Click(object sender, RoutedEventArgs e)
        {
            if (_exp[2] == null)
            {
                return;
            }
            PartsTop(GetPartsNo(e));
        }
        private void MenuItem_PartsBottom_Click(object sender, RoutedEventArgs e)
        {
            if (_exp[2] == null)
            {
                return;
            }
            PartsBottom(GetPartsNo(e));
        }
        private void MenuItem_PartsLoad_Click(object sender, RoutedEventArgs e)
        {
            PartsLoad();
        }

        private void MenuItem_PartsSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving needs one part.
            if (_exp[1] == null)
            {
                return;
            }
            int n = GetPartsNo(e);
            if (n < 0) return;

            PartsSave(n);
        }

        /// <summary>
        /// Walks from the clicked menu item to its context menu and takes the element the menu was
        /// opened on; the shared menu is attached to every expander, so that element names the
        /// part. Returns -1 when no listed expander matches.
        /// </summary>
        private int GetPartsNo(RoutedEventArgs e)
        {
            MenuItem mi = e.Source as MenuItem;
            ContextMenu cm = mi.Parent as ContextMenu;
            UIElement ui = cm.PlacementTarget;

            
            for (int i = 1; i < _exp.Length; i++)
            {
                if (_exp[i] == null)
                {
                    break;
                }
                if (ui == _exp[i])
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Only calls the store; the pane is not rebuilt.
        /// </summary>
        public void PartsCopy(int partsNo)
        {
            if (partsNo < 1)
            {
                return;
            }
            mainWindow.parts.CopyParts(labelNo, partsNo);
        }
        public void PartsPaste(int partsNo)
        {
            // A negative result stops here; otherwise it is the part number to open after the
            // rebuild.
            int parts = mainWindow.parts.PasteParts(labelNo, partsNo);
            if (parts < 0)
            {
                return;
            }
            // Rebuild after a store change: reset the drawing panel's objects, rebuild the
            // expanders, repaint, then open a part. CreateExpander ends with selectParts at -1, so
            // ExpanderSelect starts from a clean state.
            mainWindow.panel.ObjectReset();
            CreateExpander();
            mainWindow.panel.Painting();
            ExpanderSelect(parts);
        }
        public void PartsDel(int partsNo)
        {
            if (partsNo < 1)
            {
                return;
            }
            // Collapsing first runs Expander_Collapsed while the part still exists, so
            // SetThumb(partsNo, 0) is sent for it; the expander must exist, and from the menu
            // GetPartsNo only returns numbers that have one.
            _exp[partsNo].IsExpanded = false;
            mainWindow.parts.DeleteParts(labelNo, partsNo);
            selectParts = -1;
            mainWindow.panel.ObjectReset();
            CreateExpander();
            mainWindow.panel.Painting();
        }
        public void PartsUp(int partsNo)
        {
            if (partsNo < 1)
            {
                return;
            }
            // The store returns false when the part cannot move, and the pane is then left as is.
            if (mainWindow.parts.PartsUp(labelNo, partsNo) == false)
            {
                return;
            }
            selectParts = -1;
            mainWindow.panel.ObjectReset();
            CreateExpander();
            mainWindow.panel.Painting();
            // Opens the part at its new number: moving part 3 up opens part 2.
            ExpanderSelect(partsNo - 1);
        }
        public void PartsDown(int partsNo)
        {
            if (partsNo < 1)
            {
                return;
            }
            if (mainWindow.parts.PartsDown(labelNo, partsNo) == false)
            {
                return;
            }
            selectParts = -1;
            mainWindow.panel.ObjectReset();
            CreateExpander();
            mainWindow.panel.Painting();
            // Moving part 3 down opens part 4.
            ExpanderSelect(partsNo + 1);
        }

        public void PartsTop(int partsNo)
        {
            if (partsNo < 1)
            {
                return;
            }
            if (mainWindow.parts.PartsTop(labelNo, partsNo) == false)
            {
                return;
            }
            selectParts = -1;
            mainWindow.panel.ObjectReset();
            CreateExpander();
            mainWindow.panel.Painting();
            // Opens part 1, the top row.
            ExpanderSelect(1);
        }
        public void PartsBottom(int partsNo)
        {
            if (partsNo < 1)
            {
                return;
            }
            if (mainWindow.parts.PartsBottom(labelNo, partsNo) == false)
            {
                return;
            }
            selectParts = -1;
            mainWindow.panel.ObjectReset();
            CreateExpander();
            mainWindow.panel.Painting();
            // Opens the last part, whose number equals the part count after the move.
            ExpanderSelect(mainWindow.parts.GetPartsCount(labelNo));
        }

        /// <summary>
        /// Lets the user pick a .p_dat parts file from the 部品 folder, loads it into this label,
        /// rebuilds and opens part 1; cancelling changes nothing.
        /// </summary>
        public void PartsLoad()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = mainWindow.documentPath + @"\部品";
            dialog.DefaultExt = "*.p_dat";
            dialog.Title = "ファイルを選択してください";
            dialog.Filter = "部品ファイル(*.p_dat)|*.p_dat|すべてのファイル(*.*)|*.*";
            if (dialog.ShowDialog() == true)
            {
                mainWindow.parts.PartsLoad(dialog.FileName, labelNo);
                mainWindow.panel.ObjectReset();
                CreateExpander();
                mainWindow.panel.Painting();
                ExpanderSelect(1);
            }
        }

        /// <summary>
        /// Asks how many consecutive parts to save starting at partsNo, then for a file name, and
        /// passes both to the store; cancelling either dialog saves nothing.
        /// </summary>
        public void PartsSave(int partsNo)
        {
            if (partsNo < 1)
            { 
                return;
            }
            MainWnd3_ContextMenu1 dlg = new MainWnd3_ContextMenu1();
            dlg.mainWindow = mainWindow;
            dlg.labelNo = labelNo;
            dlg.partsNo = partsNo;
            int n = mainWindow.parts.GetPartsCount(labelNo);
            // Caps the count at the parts from partsNo to the end: with 5 parts and partsNo 2, mx
            // is 5 - 1 = 4 (parts 2 to 5).
            dlg.mx = n - (partsNo - 1);
            if (dlg.ShowDialog() == true)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.FileName = "";
                dialog.InitialDirectory = mainWindow.documentPath + @"\部品";
                dialog.Filter = "データファイル(*.p_dat)|*.p_dat|すべてのファイル(*.*)|*.*";
                dialog.FilterIndex = 0;
                dialog.Title = "保存するファイル名を入力してください";
                dialog.AddExtension = true;
                dialog.RestoreDirectory = true;
                dialog.OverwritePrompt = true;
                dialog.CheckPathExists = true;
                if (dialog.ShowDialog() == true)
                {
                    // dlg.n個数 holds the count confirmed in the dialog, between 1 and mx.
                    mainWindow.parts.PartsSave(dialog.FileName, labelNo, partsNo, dlg.n個数);
                }
            }
        }
	}
}
