/*
 * Edits one stored image part. A file chosen through a dialog is loaded as a bitmap to size the
 * part, and its full path, a checkbox flag and a slider value are kept in mainWindow.parts under
 * labelNo and partsNo. SetInitial must run before SetData. SetData seeds defaults for a new part,
 * copies stored values into the controls while interrupt is false, and then, for a new part only,
 * presses selectButton through UI Automation. In this panel interrupt also silences both outgoing
 * events, so nothing is announced while SetData loads the controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Microsoft.Win32;

namespace チケットクリエーター
{
    /// <summary>
    /// SetPanel16.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPanel16 : UserControl,SetPanelInterface
    {
        public MainWindow mainWindow;
        public int labelNo { get; set; }
        public int partsNo { get; set; }
        public int PartsType { get; set; }

        /// <summary>
        /// Cleared during SetData; while false, the slider handler, EventSet and the location relay
        /// all return without acting.
        /// </summary>
        bool interrupt = true;
        public static readonly RoutedEvent ValueChangedEvent =
         EventManager.RegisterRoutedEvent("ValueChanged",
         RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel16));

        public event RoutedPropertyChangedEventHandler<int> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }
        public static readonly RoutedEvent LocationChangedEvent =
        EventManager.RegisterRoutedEvent("LocationChanged",
        RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(SetPanel16));

        public event RoutedPropertyChangedEventHandler<int> LocationChanged
        {
            add { AddHandler(LocationChangedEvent, value); }
            remove { RemoveHandler(LocationChangedEvent, value); }
        }

        public SetPanel16()
        {
            InitializeComponent();
        }
        public void SetInitial(object main, int lable, int parts, int type)
        {
            this.mainWindow = (MainWindow)main;
            this.labelNo = lable;
            this.partsNo = parts;
            this.PartsType = type;

        }

        public void SetData()
        {
            posBox.SetInitialData(mainWindow, labelNo, partsNo);
            // Set only after every default for a new part has been written, so a failure partway
            // keeps the automatic button press from running.
            bool isNew = false;
            interrupt = false;
            try
            {
                // Empty slot 2 marks a part this panel has not set up; slot 3 starts empty, so
                // textBox1 shows nothing until a file is chosen.
                if (mainWindow.parts.GetStringData(labelNo, partsNo, 2) == "")
                {
                    mainWindow.parts.SetStringData(labelNo, partsNo, 2, "1"); //拡大して表示 最近点補間
                    mainWindow.parts.SetPartsLocation(labelNo, partsNo, 0, 0, 100, 100);
                    mainWindow.parts.SetStringData(labelNo, partsNo, 3, "");　//ファイル名
                    mainWindow.parts.SetIntData(labelNo, partsNo, 4, 1);         //マスクON

                    mainWindow.parts.SetDoubleData(labelNo, partsNo, 6, 0);  //ぼかし
                    isNew = true;
                }
                string s = mainWindow.parts.GetStringData(labelNo, partsNo, 3);
                // Only the file name is shown, while slot 3 keeps the full path returned by the
                // dialog.
                textBox1.Text = System.IO.Path.GetFileName(s);
                int a = mainWindow.parts.GetIntData(labelNo, partsNo, 4);
                checkBox1.IsChecked = (a != 0);

                double d= mainWindow.parts.GetDoubleData(labelNo, partsNo, 6);
                slider2.Value = d;

            }
            catch (Exception eg)
            {
                // A failure while reading or seeding is reported with the [FF40] tag and execution
                // continues, so interrupt is still restored below.
                MessageBox.Show(" [FF40] " + eg.Message,
 "Error Message ", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            interrupt = true;
            if (isNew == false) return;
            // Runs after interrupt is back to true, so changes made through the pressed button can
            // be saved and announced.
            PerformClick(selectButton);
        }
        public void SetLocationMax()
        {
            posBox.SetLocationMax();
        }
        public void SetLocation()
        {
            posBox.SetLocation();
        }
        private void PosBox_LocationChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            if (interrupt == false) return;
            RoutedPropertyChangedEventArgs<int> args =
           new RoutedPropertyChangedEventArgs<int>(0, 0, LocationChangedEvent);
            RaiseEvent(args);

        }
        private void EventSet()
        {
            if (interrupt == false) return;
            RoutedPropertyChangedEventArgs<int> args =
                    new RoutedPropertyChangedEventArgs<int>(0, 0, ValueChangedEvent);
            RaiseEvent(args);

        }

        /// <summary>
        /// Loads the chosen file as a BitmapImage both to check that it decodes and to read its
        /// size; only if that succeeds are the path stored and ValueChanged raised.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            
            ofd.InitialDirectory = mainWindow.documentPath + @"\イメージ";

            ofd.Title = "bmp,ico,JPEG,PNG,GIF,TIFF";
            ofd.DefaultExt = ".*";
            ofd.CheckFileExists = true;

            ofd.Filter =
              "All Files (*.*)|*.*" +
              "|JPEG|*.jpg" +
              "|BMP|*.bmp";

            bool? result = ofd.ShowDialog();
            if (result == true)
            {
                try {
                    BitmapImage bimg = new BitmapImage();
                    bimg.BeginInit();
                    bimg.UriSource = new Uri(ofd.FileName);
                    bimg.EndInit();
                    double wx, wy, ww, wh;
                    // The stored x and y are kept; only width and height are replaced from the
                    // image.
                    mainWindow.parts.GetPartsLocation(labelNo, partsNo, out wx, out wy, out ww, out wh);
                    ww= bimg.Width;
                    // Each side is capped at 300 on its own, so an 800 by 200 image becomes 300 by
                    // 200 and its aspect ratio is not kept.
                    if (ww>300) ww = 300;
                    wh = bimg.Height;
                    if (wh> 300) wh = 300;


                    mainWindow.parts.SetPartsLocation(labelNo, partsNo,wx,wy ,ww,wh);
                    posBox.SetLocation();
                }
                catch
                {
                    // Any exception from decoding or from updating the location lands here;
                    // returning skips storing the path, so slot 3 keeps its earlier file.
                    MessageBox.Show("有効なイメージファイルではありません\n" +
                        "このファイルを画像として表示することができません。", "エラー",
                           MessageBoxButton.OK, MessageBoxImage.Hand);
                    
                    return;
                }

                mainWindow.parts.SetStringData(labelNo, partsNo,3,ofd.FileName);
                this.textBox1.Text = System.IO.Path.GetFileName(ofd.FileName);
                EventSet();

            }

        }

        /// <summary>
        /// Gets the automation peer for element and calls its Invoke pattern, which for a button
        /// raises Click as a real press would; an element without that pattern is left alone.
        /// </summary>
        public static void PerformClick(UIElement element)
        {
            IInvokeProvider button = UIElementAutomationPeer.CreatePeerForElement(element)
                                .GetPattern(PatternInterface.Invoke) as IInvokeProvider;
            if (button != null)
                button.Invoke();
        }

        private void checkBox1_Click(object sender, RoutedEventArgs e)
        {
            int s = 0;
            // A null IsChecked counts as unchecked, so slot 4 only ever receives 1 or 0 from here.
            if (checkBox1.IsChecked == true) s = 1;
            mainWindow.parts.SetIntData(labelNo, partsNo, 4,s);
            EventSet();
        }

        private void slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Guards a change that arrives before SetInitial has stored the window; the interrupt
            // check then skips values loaded by SetData.
            if (mainWindow == null) return;
            if (interrupt == false) return;

            double s = e.NewValue;
            mainWindow.parts.SetDoubleData(labelNo, partsNo, 6, s);
            EventSet();
        }
    }
}
