/*
 * Shows and edits the position and size of one part through four numeric boxes holding x, y, width
 * and height. The owner calls SetInitialData to bind the window and the label and part numbers;
 * this also loads the current values through SetLocation. It calls SetLocationMax to take limits
 * from the canvas size. Each user edit is parsed, adjusted for square mode and bounds, stored with
 * SetPartsLocation and announced through the bubbling LocationChanged event. SetLocation also
 * raises that event after loading.
 */
using System.Windows;
using System.Windows.Controls;

namespace チケットクリエーター
{
    /// <summary>
    /// UserControPosition.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControPosition : UserControl
    {
        MainWindow mainWindow;
        int labelNo;
        int partsNo;

        /// <summary>
        /// False while the boxes are filled in code, so SizeBox_ValueChanged ignores those changes.
        /// </summary>
        private bool interrupt = true;          // 割り込み禁止（一部の割り込みイベントを禁止したい場合）

        // 最大値調整
        public double xMax;
        /// <summary>
        /// Canvas width and height used as bounds. They stay 1300 until SetLocationMax reads the
        /// canvas.
        /// </summary>
        public double yMax;

        /// <summary>
        /// When this is 1, editing the width or the height copies it to the other dimension. Any
        /// other value keeps them independent.
        /// </summary>
        public int Square;                      // 正方形状態

        public UserControPosition()
        {
            InitializeComponent();

            // Until SetInitialData runs, these sentinels make SetLocation and the edit handler
            // return at once.
            mainWindow = null;
            labelNo = -1;
            partsNo = -1;

            // いったん、エラー防止の為の禁止
            interrupt = false;

            sizeBox1.Value = 0;
            sizeBox2.Value = 0;
            sizeBox3.Value = 0;
            sizeBox4.Value = 0;

            interrupt = true;

            xMax = 1300;
            yMax = 1300;
        }

        // ロケーション変更イベント発生
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "LocationChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(UserControPosition));
        public event RoutedPropertyChangedEventHandler<int> LocationChanged
        {
            add { this.AddHandler(ValueChangedEvent, value); }
            remove { this.RemoveHandler(ValueChangedEvent, value); }
        }
        private void EventSet()
        {
            RoutedPropertyChangedEventArgs<int> arg = new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            this.RaiseEvent(arg);
        }

        // 初期化
        public void SetInitialData(MainWindow main,int lNo,int pNo)
        {
            mainWindow = main;

            labelNo = lNo;
            partsNo = pNo;

            // A position may start up to 30 units left of or above the canvas; width and height
            // must be at least 1.
            sizeBox1.Minimum = -30;
            sizeBox2.Minimum = -30;
            sizeBox3.Minimum = 1;
            sizeBox4.Minimum = 1;

            SetLocation();
        }

        //ロケーションの最大位置のセット
        public void SetLocationMax()
        {
            if (mainWindow==null)
            {
                return;
            }

            // いったん、エラー防止の為の禁止
            interrupt = false;

            try
            {
                // Fractional canvas sizes are truncated for the box limits. Sizes may exceed the
                // canvas by 60 units, room for the overhang the edit handler allows on both sides.
                xMax = mainWindow.panel.canvas1.Width;
                yMax = mainWindow.panel.canvas1.Height;

                sizeBox1.Maximum = (int)xMax;
                sizeBox2.Maximum = (int)yMax;
                sizeBox3.Maximum = (int)xMax+60;
                sizeBox4.Maximum = (int)yMax+60;

            }
            catch
            {
            }
            interrupt = true;
        }

        // 初期表示
        public void SetLocation()
        {
            if (mainWindow == null)
            {
                return;
            }

            if (labelNo < 0)
            {
                return;
            }

            // Part numbers start at 1 here, while label 0 is accepted.
            if (partsNo < 1)
            {
                return;
            }

            // いったん、エラー防止の為の禁止
            interrupt = false;

            // 対象パーツの位置設定
            try
            {
                double x, y, w, h;

                mainWindow.parts.GetPartsLocation(labelNo, partsNo, out x, out y, out w, out h);

                // Values are truncated for display, so a stored 12.7 shows as 12.
                sizeBox1.Text = ((int)x).ToString();
                sizeBox2.Text = ((int)y).ToString();
                sizeBox3.Text = ((int)w).ToString();
                sizeBox4.Text = ((int)h).ToString();
            }
            catch
            {
            }
            interrupt = true;

            // Raised even when reading failed, after the handlers are back on.
            EventSet();
        }

        // ロケーション変更イベント
        private void SizeBox_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!interrupt)
            {
                return;
            }

            if (mainWindow == null)
            {
                return;
            }

            if (labelNo < 0)
            {
                return;
            }

            if (partsNo < 1)
            {
                return;
            }

            try
            {
                // 変更値の取得
                double x;
                // A box whose text does not parse contributes 0, because the TryParse results are
                // ignored.
                double.TryParse(sizeBox1.Text, out x);
                double y;
                double.TryParse(sizeBox2.Text, out y);
                double w;
                double.TryParse(sizeBox3.Text, out w);
                double h;
                double.TryParse(sizeBox4.Text, out h);

                // 正方形固定の場合
                if (Square==1)
                {
                    // 横幅変更
                    if (sender==sizeBox3)
                    {
                        // In square mode, the edited dimension is copied to the other one and
                        // shown there, so the part stays square.
                        h = w;
                        sizeBox4.Text = ((int)h).ToString();
                    }

                    // 縦幅変更
                    if (sender == sizeBox4)
                    {
                        w = h;
                        sizeBox3.Text = ((int)w).ToString();
                    }
                }

                // 境界チェック
                // 左上点
                if (x<-29)
                {
                    // x and y are clamped to at least -29, and to one less than the canvas size if
                    // they lie beyond it. The clamped values are stored but not shown in the
                    // boxes.
                    x = -29;
                }
                if (y<-29)
                {
                    y = -29;
                }

                // 右下点
                if (x> xMax)
                {
                    x = xMax - 1;
                }
                if (y > yMax)
                {
                    y = yMax - 1;
                }

                // 横と縦のサイズ
                if (x+w > xMax + 30)
                {
                    // If the right edge would pass 30 units beyond the canvas, the edited box is
                    // set one lower and nothing is stored. Example: xMax 1300, x 1000 and w 400
                    // give 1400 > 1330, so the width box becomes 399. An edit in any other box is
                    // simply dropped.
                    if (sender == sizeBox1)
                    {
                        sizeBox1.Text = ((int)x - 1).ToString();
                    }
                    if (sender == sizeBox3)
                    {
                        sizeBox3.Text = ((int)w - 1).ToString();
                    }

                    return;
                }
                // The same rule applies vertically, with y plus h checked against yMax + 30.
                if (y + h > yMax + 30)
                {
                    if (sender == sizeBox2)
                    {
                        sizeBox2.Text = ((int)y - 1).ToString();
                    }
                    if (sender == sizeBox4)
                    {
                        sizeBox4.Text = ((int)h - 1).ToString();
                    }

                    return;
                }


                // 決定データのセット
                mainWindow.parts.SetPartsLocation(labelNo, partsNo, x, y, w, h);

                // Reached only after every check passed, so the event follows a successful store.
                EventSet();
            }
            catch
            {
            }
        }
    }
}
