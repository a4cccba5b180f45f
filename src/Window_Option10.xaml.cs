/*
 * Shows two font lists from the main window's font store, lets the user move a selected font from
 * one list to the other, and saves the symbol list to a CSV file. The lists are built in
 * Window_Loaded and rebuilt after each move, so mainWindow must be set before the window is shown.
 */
using System.Windows;
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// Window_Option10.xaml の相互作用ロジック
    /// </summary>
    public partial class Window_Option10 : Window
    {
        /// <summary>
        /// Must be assigned by the caller before the window loads, because every handler reads
        /// mainWindow.iFont or documentPath.
        /// </summary>
        public MainWindow mainWindow = null;

        private SortableCollection   fontList1;
        private SortableCollection   fontList2;

        public Window_Option10()
        {
            InitializeComponent();
        }

        // 起動時の処理
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both lists come from the same Filter call and differ only in its last argument, 0 or
            // 1.
            mainWindow.iFont.Filter( 0,0,0,0, ref fontList1 );
            listBox1.ItemsSource = fontList1;

            mainWindow.iFont.Filter(0, 0, 0, 1, ref fontList2);
            listBox2.ItemsSource = fontList2;
        }

        // ボタン１Cliｃｋイベントハンドラ
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            FontDataInfo font = (FontDataInfo)listBox1.SelectedItem;
            if ( font == null ) return;

            // Marks the font as a symbol font and gives it a fixed combo font name.
            font.Symbol   = true;
            font.comboFont = "MS ゴシック";

            mainWindow.iFont.Filter(0, 0, 0, 0, ref fontList1);
            listBox1.ItemsSource = fontList1;
            // Refresh redraws the list even when Filter refilled the same collection, since
            // reassigning an unchanged ItemsSource alone does not redraw it.
            listBox1.Items.Refresh();

            mainWindow.iFont.Filter(0, 0, 0, 1, ref fontList2);
            listBox2.ItemsSource = fontList2;
            listBox2.Items.Refresh();
        }

        // ボタン２Cliｃｋイベントハンドラ
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            FontDataInfo font = (FontDataInfo)listBox2.SelectedItem;
            if (font == null) return;

            // Undoes the first button: clears the symbol flag and restores the font's own name.
            font.Symbol   = false;
            font.comboFont = font.Name;

            mainWindow.iFont.Filter(0, 0, 0, 0, ref fontList1);
            listBox1.ItemsSource = fontList1;
            listBox1.Items.Refresh();
            
            mainWindow.iFont.Filter(0, 0, 0, 1, ref fontList2);
            listBox2.ItemsSource = fontList2;
            listBox2.Items.Refresh();
        }

        // ボタン３Cliｃｋイベントハンドラ
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            string path = mainWindow.documentPath + @"\絵文字フォント.csv";
            mainWindow.iFont.SaveSymbolList(path);

            // Setting DialogResult to true closes the dialog as confirmed.
            this.DialogResult = true;
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FontDataInfo data = (FontDataInfo)listBox1.SelectedItem;
            // Selection becomes null when nothing is selected, so the label is cleared.
            if (data == null) 
            {
                label1.Content = "";
                return;
            }       

            label1.Content = data.Name;
        }
    }
}
