/*
 * Offers every named color of the WPF Colors class in a combo box, with two repeat buttons that
 * step the selection backward and forward with wrap-around. The list is the array of static
 * properties read by reflection, so each item's Name is a color name that ColorConverter can parse
 * back. A selection change made while the handlers are enabled stores that name and its Color in
 * the public fields and raises the bubbling SelectionChanged event. Owners can preselect a color
 * with SelectColor and read the current one with GetSelectColorName.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace チケットクリエーター
{
    /// <summary>
    /// UserColorComboBox.xaml の相互作用ロジック
    /// </summary>
    public partial class UserColorComboBox : UserControl
    {
        /// <summary>
        /// Set only by the selection handler, so it keeps default(Color) until the first selection
        /// made while interrupt is true.
        /// </summary>
        public Color selectColor;      // カラーコード取得用
        public string selectColorName; // カラー名取得用

        /// <summary>
        /// The selection and button handlers return early while this is false. It is false only
        /// during construction, so selecting index 0 there stores nothing and raises no event.
        /// </summary>
        private bool interrupt = true;

        /// <summary>
        /// This is the same array as the combo box's ItemsSource, so an index into it matches a
        /// combo box index.
        /// </summary>
        private System.Reflection.PropertyInfo[] colorProps;

        public UserColorComboBox()
        {
            InitializeComponent();

            interrupt = false;

            // 色のプロパティ取得
            colorProps = typeof(System.Windows.Media.Colors).GetProperties();

            comboBox1.ItemsSource = colorProps;
            comboBox1.SelectedIndex = 0;

            interrupt = true;
        }

        // 選択値が変更された場合に発生する
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectionChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(UserColorComboBox));

        public event RoutedPropertyChangedEventHandler<int> SelectionChanged
        {
            add { this.AddHandler(SelectionChangedEvent, value); }
            remove { this.RemoveHandler(SelectionChangedEvent, value); }
        }

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index check comes before the interrupt check; the index is -1 when the selection
            // is cleared.
            int nNo = comboBox1.SelectedIndex;
            if (nNo < 0)
            {
                return;
            }

            try
            {
                if (!interrupt)
                {
                    return;
                }

                // カラー名の取得
                System.Reflection.PropertyInfo idx = (System.Reflection.PropertyInfo)comboBox1.Items[nNo];

                selectColorName = idx.Name;

                // カラーの取得
                selectColor = Colors.Black;
                // The reflected property name is parsed back into a Color. Black is kept if the
                // conversion yields no Color, and a thrown conversion error goes to the empty
                // catch, which skips the event.
                Color? color = ColorConverter.ConvertFromString(selectColorName) as Color?;
                if (color != null)
                {
                    selectColor = (Color)color;
                }

                // カラー変更イベント発生
                RoutedPropertyChangedEventArgs<int> arg = new RoutedPropertyChangedEventArgs<int>(0, 0, SelectionChangedEvent);
                // Both old and new values are 0, so listeners must read selectColor or
                // selectColorName rather than the arguments.
                this.RaiseEvent(arg);
            }
            catch
            {
            }
        }

        //左ボタンが押されたイベント
        private void RepeatButton1_Click(object sender, RoutedEventArgs e)
        {
            if (!interrupt)
            {
                return;
            }

            try
            {
                int n = comboBox1.SelectedIndex;
                // Wraps from the first item to the last: at index 0 (or -1), n becomes Count and
                // the decrement gives Count-1.
                if (n <= 0)
                {
                    n = comboBox1.Items.Count;
                }
                --n;

                comboBox1.SelectedIndex = n;
                comboBox1.SelectedItem = colorProps[n].Name;
            }
            catch
            {
            }
        }

        //右ボタンが押されたイベント
        private void RepeatButton2_Click(object sender, RoutedEventArgs e)
        {
            if (!interrupt)
            {
                return;
            }

            try
            {
                int n = comboBox1.SelectedIndex;
                // Wraps from the last item to the first: at Count-1, n becomes -1 and the
                // increment gives 0.
                if (n >= comboBox1.Items.Count - 1)
                {
                    n= -1;
                }
                ++n;

                comboBox1.SelectedIndex = n;
                comboBox1.SelectedItem = colorProps[n].Name;
            }
            catch
            {
            }
        }

        public void SelectColor(string name)
        {
            try
            {
                // Linear search by exact, case-sensitive property name. Selecting the match goes
                // through the selection handler, which updates the fields and raises
                // SelectionChanged when the index actually changes.
                for (int i = 0; i < colorProps.Length; i++)
                {
                    if (colorProps[i].Name == name)
                    {
                        // カラー名の取得
                        System.Reflection.PropertyInfo idx = colorProps[i];

                        string a = idx.ToString();

                        comboBox1.SelectedIndex = i;
                        comboBox1.SelectedItem = colorProps[i].Name;
                        comboBox1.SelectedIndex = i;
                        return;
                    }
                }

                // A name that matches no color, including null, falls back to the first color.
                comboBox1.SelectedIndex = 0;
                comboBox1.SelectedItem = colorProps[0].Name;
            }
            catch
            {
            }
        }

        public string GetSelectColorName()
        {
            // Reads the name from the reflected array, not from selectColorName, so it works
            // before any event has fired. No selection (-1) is reported as the first color.
            int nNo = comboBox1.SelectedIndex;
            if (nNo==-1)
            {
                nNo = 0;
            }

            return colorProps[nNo].Name;
        }
    }
}
