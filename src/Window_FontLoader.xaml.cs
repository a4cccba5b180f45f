/*
 * Shows a progress window while every installed font family is scanned on a BackgroundWorker and
 * collected into iFont. Callers must set iFont and mainWindow before showing it. Loaded reads a
 * symbol-font list from the document folder and then starts the worker. The worker adds one entry
 * per family to iFont.fontList1, sorts that list and copies the sorted entries into fontList2,
 * while progress events turn the running count into dial angles. The user cannot close the window
 * until the worker completes; at that point, setting DialogResult closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Interop;
using System.ComponentModel;

namespace チケットクリエーター
{
    public partial class Window_FontLoader : Window, IDisposable
    {
        public MainWindow mainWindow;
        public FontInfoClass iFont;

        BackgroundWorker worker;

        /// <summary>
        /// Set only when the worker finishes; OnClosing refuses to close until then.
        /// </summary>
        bool completed = false;

        public bool b範囲内 = false;
        /// <summary>
        /// Number of system font families, used as the full-circle total for angle3.
        /// </summary>
        int count = 0;

        public Window_FontLoader()
        {
            InitializeComponent();
            iFont = null;
        }
        //-------------------------------------------------------------------
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr handle = new WindowInteropHelper(this).Handle;
            unchecked
            {
                // Clearing the WS_SYSMENU style bit removes the title-bar system menu and close
                // button, so the window ends only through the scan's completion.
                uint e3 = (uint)Win32API.GetWindowLong(handle, Win32API.GWL_STYLE);
                e3 &= ~0x00080000u;
                Win32API.SetWindowLong(handle, Win32API.GWL_STYLE, e3);
            }
        }
        //------------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string szPath;

            // Without iFont there is nowhere to store results, so the dialog closes at once with a
            // false result.
            if (iFont == null)
            {
                this.DialogResult = false;
                return;
            }

            szPath = mainWindow.documentPath + "\\絵文字フォント.csv";
            iFont.LoadSymbolList(szPath);

            count = Fonts.SystemFontFamilies.Count;

            worker = new BackgroundWorker();
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            worker.WorkerSupportsCancellation = true;
            worker.WorkerReportsProgress = true;
            worker.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            worker.DoWork += new DoWorkEventHandler(bw_DoWork);
            worker.RunWorkerAsync();
        }
        //----------------------------------------------------------------
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {

            FontDataInfo fontdata;
            // Japanese language key used to look up each family's localized name.
            XmlLanguage lang = XmlLanguage.GetLanguage("ja-jp");
            int n = 0;
            foreach (var item in Fonts.SystemFontFamilies)
            {
                fontdata = new FontDataInfo();
                string szName = item.ToString();
                fontdata.GetData(szName);
                //--get Jp name
                LanguageSpecificStringDictionary lssd = item.FamilyNames;
                // The name is chosen in this order: the Japanese name when present (which also
                // sets Jp), else the second entry of FamilyNames when there is more than one, else
                // the family's ToString text.
                if (lssd.ContainsKey(lang))
                {
                    fontdata.Jp = 1;
                    fontdata.Name = item.FamilyNames[lang];
                }
                else if (lssd.Count > 1)
                {
                    var kvps = new KeyValuePair<XmlLanguage, string>[lssd.Count];
                    lssd.CopyTo(kvps, 0);
                    fontdata.Name = kvps[1].Value;
                }
                else
                    fontdata.Name = szName;
                //check Symbol
                if (fontdata.Symbol)
                {
                    fontdata.comboFont = "MS ゴシック";
                }
                else if (iFont.CheckSymbolList(szName))
                {
                    fontdata.comboFont = "MS ゴシック";
                    fontdata.Symbol = true;
                }

                iFont.fontList1.Add(fontdata);

                n++;
                // Reports the running count, not a percentage; bw_ProgressChanged does its own
                // scaling.
                worker.ReportProgress(n);
            }
            // The sort uses FontDataInfo's own ordering, and fontList2 then receives the same
            // entries in that order.
            iFont.fontList1.Sort();

            foreach (var data in iFont.fontList1)
            {
                iFont.fontList2.Add(data);
            }
            e.Result = "完了";
        }
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            label.Content = e.ProgressPercentage;

            // angle1 advances one degree per font, angle2 turns backwards 3.6 degrees per font,
            // and angle3 sweeps once over the whole list. With count 200 and 50 fonts done, angle3
            // = 360 - 18000 / 200 = 270.
            angle1.Angle = e.ProgressPercentage % 360;
            angle2.Angle = (360 - ((e.ProgressPercentage * 3.6) % 360));
            angle3.Angle = (360 - ((e.ProgressPercentage * 360) / count));
        }
        /// <summary>
        /// BackgroundWorker が完了する時に発生します。
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            completed = true;
            // On a dialog shown with ShowDialog, setting DialogResult closes it. completed is set
            // first so OnClosing lets this close through.
            this.DialogResult = true;
        }
        //-----------------------------------------------
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!completed)
            {
                // Blocks closing while the scan is still running.
                e.Cancel = true;
            }
        }
        //--------------
        public void Dispose()
        {

            Dispose(true);
        }
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
