/*
 * Edits the paint settings of one item, identified by label, parts and item numbers, in the brush
 * data held by mainWindow.parts. SetInitial must run first because it stores the window and the
 * original grid row heights. SetData then loads the stored paint type, two color names and two
 * slider values into five radio buttons, two color combo boxes and two sliders. Each later user
 * change in those controls writes the whole set back with SetBrushData and raises the bubbling
 * ValueChanged event. The paint type decides through RowSizeSet which grid rows are visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// UserControColorSelect.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControColorSelect : UserControl
    {
        public MainWindow mainWindow;

        private bool nonColor;
        public bool NonColor
        {
            get
            {
                return nonColor;
            }
            set
            {
                if (value == true)
                {
                    // When true, row 1 is shown at a fixed 20 pixels; otherwise it is collapsed.
                    // The setter acts on the grid at once, so the grid must already have at least
                    // two rows.
                    grid.RowDefinitions[1].Height = new GridLength(20);       // 背景表示
                }
                else
                {
                    grid.RowDefinitions[1].Height = new GridLength(0);      // 背景非表示
                }

                this.nonColor = value;
            }
        }

        private bool oneColor;
        public bool OneColor {
            get
            {
                return oneColor;
            }
            set
            {
                // The logic is inverted relative to NonColor: row 2 is shown when OneColor is
                // false.
                if (value == false)
                {
                    grid.RowDefinitions[2].Height = new GridLength(20);      // 1色のみ表示
                }
                else
                {
                    grid.RowDefinitions[2].Height = new GridLength(0);      // 1色のみ非表示

                    // Forces the cached paint type to 1 without calling RowSizeSet or
                    // SetBrushData, so it only affects later writes. A following SetData replaces
                    // it with the stored type.
                    type = 1;       // ペイント処理のタイプ
                }
                this.oneColor = value;
            }
        }

        public int LabelNo { get; set; }            // ラベル番号
        public int PartsNo { get; set; }            // パート番号
        public int ItemNo { get; set; }             // アイテム番号

        // 設定変更用のデータ
        private int type;                           // ペイントタイプ
        /// <summary>
        /// These are local copies of the brush data. Every handler sends all of them back in one
        /// SetBrushData call, so each must hold its current value. t is only loaded by SetData and
        /// is returned unchanged.
        /// </summary>
        private string color1;                      // 色1
        private string color2;                      // 色2
        private double x;                           // ポジション範囲距離
        private double y;                           // ポジション範囲角度
        private double t;                           // タイリング

        /// <summary>
        /// False while SetData or Radio_Click change controls in code, so the change handlers
        /// neither write back nor raise ValueChanged.
        /// </summary>
        private bool interrupt = true;

        // 値変更イベント発生
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(UserControColorSelect));
        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { this.AddHandler(ValueChangedEvent, value); }
            remove { this.RemoveHandler(ValueChangedEvent, value); }
        }

        // カラー変更イベント発生
        private void EventSet()
        {
            // Old and new values are both 0, so listeners learn only that something changed.
            RoutedPropertyChangedEventArgs<int> arg = new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            this.RaiseEvent(arg);
        }

        /// <summary>
        /// Zero height used to collapse rows; it is assigned in SetInitial.
        /// </summary>
        private GridLength rowZero;

        //　行ごとの高さの初期値
        private GridLength[] originRow = new GridLength[13];

        public UserControColorSelect()
        {
            InitializeComponent();
        }

        // 初期化
        // main         ：retMainWindow
        // lable        ：ラベル番号
        // parts        ：パート番号
        public void SetInitial(object main,int lable, int parts, int item)
        {
            // The cast throws if main is not a MainWindow. It runs before the try block, so that
            // exception reaches the caller.
            mainWindow = (MainWindow)main;

            LabelNo = lable;
            PartsNo = parts;
            ItemNo = item;

            // Nullを0に初期化
            try
            {
                rowZero = new GridLength(0);

                // 行の高さの初期値を取得しておく
                for (int i = 0; i < originRow.Length; i++)
                {
                    // Captures the XAML heights of the first 13 rows so RowSizeSet can restore
                    // them. With fewer rows, the copy stops at the first missing row through the
                    // caught exception, and later entries keep their default.
                    originRow[i] = grid.RowDefinitions[i].Height;
                }
            }
            catch
            {
            }

        }

        // 情報のセット
        public void SetData()
        {
            // 設定対象のデータを取得
            mainWindow.parts.GetBrushData(LabelNo, PartsNo, ItemNo, out type, out color1, out color2, out x, out y, out t);

            // The handlers are disabled while the controls are filled, because SelectColor and the
            // slider assignments trigger the same change handlers. Otherwise those handlers would
            // write half-loaded values back. The flag is restored after the catch, so it comes
            // back on even if loading fails.
            interrupt = false;
            try
            {
                // ペイントタイプの設定
                if (type == 0)
                {
                    // Exactly one radio ends up checked for types 0 to 4; any other type leaves
                    // all five unchecked.
                    Radio1.IsChecked = true;
                }
                else
                {
                    Radio1.IsChecked = false;
                }
                if (type == 1)
                {
                    Radio2.IsChecked = true;
                }
                else
                {
                    Radio2.IsChecked = false;
                }
                if (type == 2)
                {
                    Radio3.IsChecked = true;
                }
                else
                {
                    Radio3.IsChecked = false;
                }
                if (type == 3)
                {
                    Radio4.IsChecked = true;
                }
                else
                {
                    Radio4.IsChecked = false;
                }
                if (type == 4)
                {
                    Radio5.IsChecked = true;
                }
                else
                {
                    Radio5.IsChecked = false;
                }
                // Example: a stored type 2 shows rows 4 to 12 except rows 8 and 9.
                RowSizeSet(type);

                // A name that matches no color selects the first entry in that combo box.
                colorList1.SelectColor(color1);
                colorList2.SelectColor(color2);

                // The sliders may coerce these values into their own ranges. The x and y fields
                // keep the loaded values until the next slider change.
                slider1.Value = x;
                slider2.Value = y;

            }
            catch
            {
            }
            interrupt = true;

        }

        // 塗色タイプ変更ボタン押下
        private void Radio_Click(object sender, RoutedEventArgs e)
        {
            if (!interrupt)
            {
                return;
            }

            // Only the clicked radio sets the new type; a sender that is none of the five leaves
            // type unchanged.
            try
            {
                // 現在のタイプの取得
                if (sender == Radio1)
                {
                    type = 0;
                }
                if (sender == Radio2)
                {
                    type = 1;
                }
                if (sender == Radio3)
                {
                    type = 2;
                }
                if (sender == Radio4)
                {
                    type = 3;
                }
                if (sender == Radio5)
                {
                    type = 4;
                }

                // IsChecked is set in code with the handlers disabled, and they are re-enabled
                // before the write-back.
                interrupt = false;

                // ペイントタイプの設定
                if (type == 0)
                {
                    Radio1.IsChecked = true;
                }
                else
                {
                    Radio1.IsChecked = false;
                }
                if (type == 1)
                {
                    Radio2.IsChecked = true;
                }
                else
                {
                    Radio2.IsChecked = false;
                }
                if (type == 2)
                {
                    Radio3.IsChecked = true;
                }
                else
                {
                    Radio3.IsChecked = false;
                }
                if (type == 3)
                {
                    Radio4.IsChecked = true;
                }
                else
                {
                    Radio4.IsChecked = false;
                }
                if (type == 4)
                {
                    Radio5.IsChecked = true;
                }
                else
                {
                    Radio5.IsChecked = false;
                }

                interrupt = true;

                RowSizeSet(type);

                // 取得したデータを設定
                mainWindow.parts.SetBrushData(LabelNo, PartsNo, ItemNo, type, color1, color2, x, y, t);
            }
            catch
            {
            }

            // Raised outside the try, so listeners are notified even if the write-back failed.
            EventSet();
        }


        // コンボボックス変更
        private void ColorList_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // Runs for either combo box through its bubbling SelectionChanged. Both names are
            // re-read, so the write-back always carries both current colors.
            if (!interrupt)
            {
                return;
            }

            // 現在の色番号の取得
            color1 = colorList1.GetSelectColorName();
            color2 = colorList2.GetSelectColorName();

            // 取得したデータを設定
            mainWindow.parts.SetBrushData(LabelNo, PartsNo, ItemNo, type, color1, color2, x, y, t);

            EventSet();
        }

        // スライダー変更
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Both slider values are re-read whichever slider moved.
            if (!interrupt)
            {
                return;
            }

            // 現在のスライダーの位置取得
            x = slider1.Value;
            y = slider2.Value;

            // 取得したデータを設定
            mainWindow.parts.SetBrushData(LabelNo, PartsNo, ItemNo, type, color1, color2, x, y, t);

            EventSet();
        }

        // 各行の縦幅のセット
        private void RowSizeSet(int nType)
        {
            try
            {
                // Works from the type field, which every caller has just set to the value it
                // passes. Rows 0 to 3 are never changed, and a type outside 0 to 4 leaves the
                // layout as it was.
                if (type == 0)
                { 
                    for (int i = 4; i < originRow.Length; i++)
                    {
                            grid.RowDefinitions[i].Height = rowZero;
                    }
                }
                else if (type == 1)
                {
                    // Type 1 shows only rows 4 and 5 and collapses rows 6 to 12.
                    label1.Content = "塗色";
                    grid.RowDefinitions[4].Height = originRow[4];
                    grid.RowDefinitions[5].Height = originRow[5];
                    for (int i = 6; i < originRow.Length; i++)
                    {
                        grid.RowDefinitions[i].Height = rowZero;
                    }
                }
                else if (type == 2)
                {
                    label1.Content = "塗色1";
                    for (int i = 4; i < originRow.Length; i++)
                    {
                        grid.RowDefinitions[i].Height = originRow[i];
                    }
                    // Type 2 restores rows 4 to 12 and then collapses rows 8 and 9. Type 3
                    // collapses rows 10 and 11 instead, and type 4 shows all of them.
                    grid.RowDefinitions[8].Height = rowZero;
                    grid.RowDefinitions[9].Height = rowZero;
                }
                else if (type == 3)
                {
                    label1.Content = "塗色1";
                    for (int i = 4; i < originRow.Length; i++)
                    {
                        grid.RowDefinitions[i].Height = originRow[i];
                    }
                    grid.RowDefinitions[10].Height = rowZero;
                    grid.RowDefinitions[11].Height = rowZero;
                }
                else if (type == 4)
                {
                    label1.Content = "塗色1";
                    for (int i = 4; i < originRow.Length; i++)
                    {
                        grid.RowDefinitions[i].Height = originRow[i];
                    }
                }
            }
            catch
            {
            }
        }
    }
}
