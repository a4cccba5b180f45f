/*
 * Wraps a font ComboBox whose list comes from the main window's iFont.Filter, and keeps
 * typographic data for the selected font ready for other code to read. On each selection change
 * the handler resolves the font's GlyphTypeface, reads its file through TypefaceInfo, refreshes
 * the public vertical and adjustment fields, and then raises a bubbling SelectionChanged routed
 * event. SetInitial must run first to bind the list. Filter rebinds the list and reselects the
 * previous font through SelectIndex. The interrupt flag suppresses the event while code, rather
 * than the user, moves the selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WaterTrans.TypeLoader;

namespace チケットクリエーター
{
    /// <summary>
    /// UserFontComboBox.xaml の相互作用ロジック
    /// </summary>
    public partial class UserFontComboBox : UserControl
    {
        /// <summary>
        /// The main window must be set through SetInitial before Filter or SelectIndex run, because
        /// both reach its iFont through this field.
        /// </summary>
        public MainWindow mainWindow;
        /// <summary>
        /// Filled in place by iFont.Filter through its ref parameter, then bound as the ComboBox's
        /// ItemsSource.
        /// </summary>
        SortableCollection fontList;
        ObservableCollection<FontDataInfo> fList { get; set; }
        public Uri fontUri = null;
        public string fontName;
        public SingleGlyphConverter vert = null;
        public SingleGlyphConverter vrt2 = null;
        public SingleAdjustmentMetrics vhal = null;
        public SingleAdjustmentMetrics vpal = null;
        public SingleAdjustmentMetrics halt = null;
        public SingleAdjustmentMetrics palt = null;
        public static readonly RoutedEvent SelectionChangedEvent =
            EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(UserFontComboBox));
        /// <summary>
        /// When false, comboBox1_SelectionChanged still refreshes the font fields but raises no
        /// SelectionChanged event; each method that clears it sets it back to true before leaving.
        /// </summary>
        private bool interrupt = true;
        public event RoutedPropertyChangedEventHandler<int> SelectionChanged
        {
            add { this.AddHandler(SelectionChangedEvent, value); }
            remove { this.RemoveHandler(SelectionChangedEvent, value); }
        }
        private void EventSet()
        {
            // Raises SelectionChanged with both old and new values set to 0, so no index is
            // carried.
            var args = new RoutedPropertyChangedEventArgs<int>(0, 0, SelectionChangedEvent);
            this.RaiseEvent(args);
        }

        public UserFontComboBox()
        {
            InitializeComponent();
        }
        public void SetInitial(object main)
        {
            this.mainWindow = (MainWindow)main;
            interrupt = false;
            try
            {
                // Zeros ask for the starting, unfiltered list; any exception is ignored and leaves
                // the ComboBox as it was.
                mainWindow.iFont.Filter(0, 0, 0, 0, ref fontList);
                comboBox1.ItemsSource = fontList;
                comboBox1.Items.Refresh();
            }
            catch { }
            interrupt = true;
        }
        public void Filter(int f1, int f2, int f3, int f4)
        {
            int index = comboBox1.SelectedIndex;
            // With nothing selected there is no name to restore, so no filtering happens at all.
            if (index == -1) { return; }
            try
            {
                // The name is read before rebinding because Items holds different entries once the
                // new list is bound.
                string fName = ((FontDataInfo)comboBox1.Items[index]).Name;
                mainWindow.iFont.Filter(f1, f2, f3, f4, ref fontList);
                comboBox1.ItemsSource = fontList;
                comboBox1.Items.Refresh();
                SelectIndex(fName);
            }
            catch { }
        }
        public void SelectIndex(string fName)
        {
            if (comboBox1.Items.Count == 0)
            {
                return;
            }
            try
            {
                interrupt = false;
                for (int i = 0; i < comboBox1.Items.Count; i++)
                {
                    if (((FontDataInfo)comboBox1.Items[i]).Name == fName)
                    {
                        // A match changes the selection while interrupt is false, so the handler
                        // raises nothing and this path returns without raising the event itself.
                        comboBox1.SelectedIndex = i;
                        comboBox1.SelectedItem = comboBox1.Items[i];
                        interrupt = true;
                        return;
                    }
                }
                // With no match the first item is chosen, and after interrupt is restored
                // SelectionChanged is raised once with values 0, so listeners learn of the
                // substitution.
                comboBox1.SelectedIndex = 0;
                comboBox1.SelectedItem = comboBox1.Items[0];
            }
            catch { }
            interrupt = true;
            var args = new RoutedPropertyChangedEventArgs<int>(0, 0, SelectionChangedEvent);
            this.RaiseEvent(args);
        }

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = comboBox1.SelectedIndex;
            if (index == -1) { return; }
            try
            {
                string fName = ((FontDataInfo)comboBox1.Items[index]).Name;
                // A name that yields no glyph typeface returns early, keeping the previous font
                // fields and raising no event.
                Typeface tface = new Typeface(fName);
                GlyphTypeface gFace;
                if (!tface.TryGetGlyphTypeface(out gFace))
                {
                    return;
                }
                fontUri = gFace.FontUri;
                fontName = fName;
                // A URI fragment such as #2 selects face 2 inside a font collection file; with no
                // fragment, face 0 is read.
                int faceIndex = string.IsNullOrEmpty(fontUri.Fragment) ? 0 : int.Parse(fontUri.Fragment.Replace("#", ""));
                TypefaceInfo fontInfo;
                // The font stream is disposed as soon as TypefaceInfo has been built from it.
                using (var stream = gFace.GetFontStream()) fontInfo = new TypefaceInfo(stream, faceIndex);
                vert = fontInfo.GetVerticalGlyphConverter();
                vrt2 = fontInfo.GetAdvancedVerticalGlyphConverter();
                // vhal and vpal are requested with true, and halt and palt with false.
                vhal = fontInfo.GetHalfAdjustmentMetrics(true);
                vpal = fontInfo.GetProportionalAdjustmentMetrics(true);
                halt = fontInfo.GetHalfAdjustmentMetrics(false);
                palt = fontInfo.GetProportionalAdjustmentMetrics(false);
            }
            catch { }
            // Exceptions during the lookup are ignored, and the event is still raised; the fields
            // keep whatever was assigned before the failure.
            if (!interrupt) { return; }
            // The new value carries the selected index, and the old value is always 0.
            var args = new RoutedPropertyChangedEventArgs<int>(0, index, SelectionChangedEvent);
            this.RaiseEvent(args);
        }
        private void RepeatButton1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int index = comboBox1.SelectedIndex;
                // From the first entry, or from no selection, the index wraps to Count, so the
                // post-decrement below lands on the last item.
                if (index <= 0)
                {
                    index = comboBox1.Items.Count;
                }
                // index-- hands the unchanged value to SelectedIndex and then lowers index, so
                // SelectedItem picks the entry one before; starting from 3, the selection ends on
                // item 2.
                comboBox1.SelectedIndex = index--;
                comboBox1.SelectedItem = comboBox1.Items[index];
            }
            catch { }
        }
        private void RepeatButton2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int index = comboBox1.SelectedIndex;
                // From the last entry the index wraps to -1, so the post-increment lands on item
                // 0; starting from 3, the selection ends on item 4.
                if (index >= comboBox1.Items.Count - 1)
                {
                    index = -1;
                }
                comboBox1.SelectedIndex = index++;
                comboBox1.SelectedItem = comboBox1.Items[index];
            }
            catch { }
        }
    }
}
