/*
 * A dialog for picking a saved size-and-layout entry from a list that a BinderClass loads from the
 * main window's document path and saves back. Selecting an entry shows its six numbers and two
 * option labels in text boxes. The add, change and delete handlers open MainWnd2_2_2 or ask for
 * confirmation, then edit binderData and save it. OK or a double-click copies the selected entry
 * into the public fields and closes the dialog with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace チケットクリエーター
{
    /// <summary>
    /// MainWnd2_2_1.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWnd2_2_1 : Window
    {
        /// <summary>
        /// Must be assigned before the window loads, because Window_Loaded reads its documentPath.
        /// </summary>
        public MainWindow mainWindow;//親クラス


        // 保存 ///////////////////////////////////////////////////////////
        public int ww;
        /// <summary>
        /// These fields do two jobs: they prefill the add dialog with the last values entered, and
        /// OK or double-click overwrites them with the chosen entry so they carry the selection out
        /// once DialogResult is true.
        /// </summary>
        public int hh;
        public int xl;
        public int xr;
        public int yt;
        public int yb;
        public int c1;
        public int c2;
        ////////////////////////////////////////////////////////////////////


        private BinderClass binder = new BinderClass();

        public MainWnd2_2_1()
        {
            // The text boxes start empty so nothing shows until SelectionChanged fills them for a
            // selected entry.
            InitializeComponent();

            txtW1.Text = "";
            txtW2.Text = "";
            txtW3.Text = "";
            txtW4.Text = "";
            txtW5.Text = "";
            txtW6.Text = "";
            txtC1.Text = "";
            txtC2.Text = "";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            binder.documentPath = mainWindow.documentPath;
            binder.Load();

            // The list binds to binderData, so later edits to that collection reach the list box
            // through this DataContext.
            listBox.DataContext = binder.binderData;

            // Selecting the first entry raises SelectionChanged, which fills the text boxes.
            listBox.SelectedIndex = 0;

            // The watermark stays visible only while there are no entries; add hides it once one
            // exists.
            if (binder.binderData.Count != 0)
            {
                waterMark.Visibility = Visibility.Hidden;
            }
        }

        // 追加
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            MainWnd2_2_2 win = new MainWnd2_2_2();
            win.Owner = this;

            string name = "";
            int n = listBox.SelectedIndex;
            if (n >= 0)
            {
                // The add dialog is prefilled with the selected entry's name, but its numbers come
                // from the fields, which hold whatever was last entered or chosen.
                name = ((BinderInfo)listBox.Items[n]).Name;
            }
            win.SetData(name, ww, hh, xl, xr, yt, yb, c1, c2);

            if (win.ShowDialog() == true)
            {
                win.GetData(out name, out ww, out hh, out xl, out xr, out yt, out yb, out c1, out c2);

                // A non-negative position means an entry already has this name, so the add is
                // refused and nothing is saved.
                n = binder.GetPos(name);
                if (n >= 0)
                {
                    MessageBox.Show("同じ名前が登録されています", "登録", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                binder.Add(name, ww, hh, xl, xr, yt, yb, c1, c2);
                binder.Save();

                // The position is looked up again after Add, not assumed to be the end of the
                // list, because the entry may not have been placed there.
                n = binder.GetPos(name);
                listBox.SelectedIndex = n;
                waterMark.Visibility = Visibility.Hidden;

            }
        }

        // OK
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // An empty list or no selection closes the dialog with false and leaves the fields
            // unchanged.
            if (listBox.Items.Count == 0)
            {
                DialogResult = false;
                return;
            }

            if (listBox.SelectedIndex < 0)
            {
                DialogResult = false;
                return;
            }

            BinderInfo info = (BinderInfo)listBox.SelectedItem;

            ww = info.ww;
            hh = info.hh;
            xl = info.xl;
            xr = info.xr;
            yt = info.yt;
            yb = info.yb;
            c1 = info.C1;
            c2 = info.C2;

            // Setting DialogResult closes the modal window and returns true to the caller of
            // ShowDialog.
            DialogResult = true;
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listBox.SelectedIndex < 0)
            {
                // The boxes are cleared only when the list is empty. When the selection is lost on
                // a non-empty list, they keep the last entry's values.
                if (listBox.Items.Count == 0)
                {
                    txtW1.Text = "";
                    txtW2.Text = "";
                    txtW3.Text = "";
                    txtW4.Text = "";
                    txtW5.Text = "";
                    txtW6.Text = "";
                    txtC1.Text = "";
                    txtC2.Text = "";
                }

                return;
            }

            BinderInfo info = (BinderInfo)listBox.SelectedItem;

            txtW1.Text = info.ww.ToString();
            txtW2.Text = info.hh.ToString();
            txtW3.Text = info.xl.ToString();
            txtW4.Text = info.xr.ToString();
            txtW5.Text = info.yt.ToString();
            txtW6.Text = info.yb.ToString();

            txtC1.Text = "";
            // C1 codes 0 to 3 map to four labels. Any other value leaves the box empty.
            if (info.C1 == 0)
            {
                txtC1.Text = "トンボ1";
            }
            if (info.C1 == 1)
            {
                txtC1.Text = "トンボ2";
            }
            if (info.C1 == 2)
            {
                txtC1.Text = "コーナー";
            }
            if (info.C1 == 3)
            {
                txtC1.Text = "ボックス";
            }

            txtC2.Text = "";
            // C2 codes 0 and 1 map to horizontal and vertical joining. Other values leave the box
            // empty.
            if (info.C2 == 0)
            {
                txtC2.Text = "横接続";
            }
            if (info.C2 == 1)
            {
                txtC2.Text = "縦接続";
            }
        }

        // 追加
        private void MenuItem1_Click(object sender, RoutedEventArgs e)
        {
            // This does the same as Button_Click_2, so a change to one should be made to the
            // other.
            MainWnd2_2_2 win = new MainWnd2_2_2();
            win.Owner = this;

            string name = "";
            int n = listBox.SelectedIndex;
            if (n >= 0)
            {
                name = ((BinderInfo)listBox.Items[n]).Name;
            }
            win.SetData(name, ww, hh, xl, xr, yt, yb, c1, c2);

            if (win.ShowDialog() == true)
            {
                win.GetData(out name, out ww, out hh, out xl, out xr, out yt, out yb, out c1, out c2);

                n = binder.GetPos(name);
                if (n >= 0)
                {
                    MessageBox.Show("同じ名前が登録されています", "登録", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                binder.Add(name, ww, hh, xl, xr, yt, yb, c1, c2);
                binder.Save();

                n = binder.GetPos(name);
                listBox.SelectedIndex = n;
                waterMark.Visibility = Visibility.Hidden;

            }
        }

        // 変更
        private void MenuItem2_Click(object sender, RoutedEventArgs e)
        {
            int n = listBox.SelectedIndex;
            if (n < 0)
            {
                return;
            }

            string name =  ((BinderInfo)listBox.Items[n]).Name;


            MainWnd2_2_2 win = new MainWnd2_2_2();
            win.Owner = this;

            BinderInfo info = (BinderInfo)listBox.Items[n];
            // Unlike add, the change dialog is prefilled from the selected entry itself, not from
            // the fields.
            win.SetData(name, info.ww, info.hh, info.xl, info.xr, info.yt, info.yb, info.C1, info.C2);

            if (win.ShowDialog() == true)
            {
                // Results go into the public fields, so after a change they also prefill the next
                // add.
                win.GetData(out name, out ww, out hh, out xl, out xr, out yt, out yb, out c1, out c2);

                // Only another entry's name is a duplicate; an edit that keeps its own name does
                // not collide with itself, since the edited entry is removed before re-adding.
                int pos = binder.GetPos(name);
                if (pos >= 0 && pos != n)
                {
                    MessageBox.Show("同じ名前が登録されています", "登録", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                binder.binderData.RemoveAt(n);

                binder.Add(name, ww, hh, xl, xr, yt, yb, c1, c2);
                binder.Save();

                n = binder.GetPos(name);

                // Clearing the selection first makes the next line raise SelectionChanged even
                // when the index is the same as before, so the text boxes show the edited values.
                listBox.SelectedIndex = -1;
                listBox.SelectedIndex = n;

            }
        }

        // 削除
        private void MenuItem3_Click(object sender, RoutedEventArgs e)
        {
            int n = listBox.SelectedIndex;
            if (n < 0)
            {
                return;
            }

            if (MessageBox.Show(((BinderInfo)listBox.Items[n]).Name + " を削除しますか ?", "削除",
                        MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                binder.binderData.RemoveAt(n);
                // After Sort, Items.Refresh rebuilds the list view so it shows the reordered
                // collection.
                binder.binderData.Sort();
                listBox.Items.Refresh();

                binder.Save();

                // Nothing is selected once the last entry is gone.
                if (listBox.Items.Count == 0)
                {
                    return;
                }

                // The same index is kept so the entry that moved up takes the selection. If the
                // last entry was removed, the selection moves to the new last one; for example,
                // removing index 4 of 5 selects index 3.
                if (listBox.Items.Count - 1 < n)
                {
                    n = listBox.Items.Count - 1;
                }
                listBox.SelectedIndex = n;



            }
        }

        private void listBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click does the same as OK, except that with no entry or no selection it
            // leaves the dialog open.
            if (listBox.Items.Count == 0)
            {
                return;
            }

            if (listBox.SelectedIndex < 0)
            {
                return;
            }

            BinderInfo info = (BinderInfo)listBox.SelectedItem;

            ww = info.ww;
            hh = info.hh;
            xl = info.xl;
            xr = info.xr;
            yt = info.yt;
            yb = info.yb;
            c1 = info.C1;
            c2 = info.C2;

            DialogResult = true;
        }
    }
}
