/*
 * Builds a print preview of ticket sheets and prints it, and also holds a small startup dialog and
 * application-wide single-instance and crash handling. Window_Print works out how many labels fit
 * on one sheet and how many sheets the requested count needs. For each sheet it creates a
 * Window_Print10, whose DataPaint draws the labels and cut marks onto canvas1, and CreatePage
 * moves that canvas into a FixedPage. After the pages are built, the stored text of serial-number
 * parts is reset to a run of nines. Window placement and zoom are restored on SourceInitialized
 * and saved on Closing under the same setting keys.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps.Serialization;

namespace チケットクリエーター 
{
    public partial class Window_Print : Window 
    {
        /// <summary>
        /// Must be assigned before the window is shown, because SourceInitialized and Loaded both
        /// read its settings and parts.
        /// </summary>
        public MainWindow mainWindow;
        /// <summary>
        /// Filled by CreateImage and read again by CommandBinding_Executed, so printing relies on
        /// the preview having been built first.
        /// </summary>
        int sheetNo;
        int sheetWidth;
        int sheetHight;

        public Window_Print()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Restores the placement saved by Window_Closing under "DV位置". An empty string means
        /// nothing was saved, so the default placement is kept.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e) {
            string s = mainWindow.setting.GetValue("DV位置", "");
            if (s != "") Win32API.SetWindowPlacement(this, s);
            docViewer.Zoom = mainWindow.setting.GetDoubleValue("DVZoom", "100.0");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            CreateImage();
        }

        private void CreateImage() 
        {
            // Sheet, margin and label sizes share one unit here; they only become canvas sizes
            // after SheetClass.MillitoDot.
            mainWindow.parts.GetSheetSize(out sheetNo, out sheetWidth, out sheetHight);
            int tMargin, bMargin, lMargin, rMargin;
            mainWindow.parts.GetSheetMarginSize(out tMargin, out bMargin, out lMargin, out rMargin);

            int partW, partH;
            // Only label 0's size sets the grid, and DataPaint uses the same size for the back
            // side too.
            mainWindow.parts.GetLabelSize(0, out partW, out partH);

            int h = sheetHight - (tMargin + bMargin);
            int w = sheetWidth - (lMargin + rMargin);
            int nStyle, nBack, nNum;
            mainWindow.parts.GetLabelCutData(0, out nStyle, out nBack, out nNum);
            // A label count outside 0..500 falls back to 50. A count of 0 gives sheetCount 0 and
            // an empty document.
            if (nNum < 0 || nNum > 500) nNum = 50;
            // Worked example: h=257 and partH=50 give 5 rows, and w=180 and partW=90 give 2
            // columns, so 10 cells per sheet. With nNum=23, the division gives 2 with remainder 3,
            // so sheetCount rounds up to 3.
            int rowCount = h / partH;
            int colCount = w / partW;
            // As in DataPaint, a label larger than the printable area still takes one cell.
            if (h < partH) rowCount = 1;
            if (w < partW) colCount = 1;
            int totalPartsCount = rowCount * colCount;
            int sheetCount = nNum / totalPartsCount;
            if ((nNum % totalPartsCount) != 0) sheetCount++;

            FixedDocument acFixedDocument = new FixedDocument();
            for (int rep = 0; rep < sheetCount; rep++)
            {
                // page tells DataPaint which block of serial numbers this sheet carries, and nMax
                // stops it after the last requested label.
                Window_Print10 win = new Window_Print10() { mainWindow = mainWindow, sheetHight = sheetHight, sheetWidth = sheetWidth, page = rep, nMax = nNum };
                // grid1 is emptied before painting. CreatePage then makes canvas1 a child of a
                // FixedPage, and a WPF element can have only one parent.
                win.grid1.Children.Clear();
                win.DataPaint(0);
                Canvas canvas = win.canvas1;
                canvas.Width = SheetClass.MillitoDot(sheetWidth);
                canvas.Height = SheetClass.MillitoDot(sheetHight);
                // Every page has the same size, so setting the paginator's page size again on each
                // pass leaves the same value.
                acFixedDocument.DocumentPaginator.PageSize = new System.Windows.Size(canvas.Width, canvas.Height);
                PageContent acPageContent = CreatePage(0, canvas, 0,0);
                acFixedDocument.Pages.Add(acPageContent);
                win.Close();
                // The back flag adds a back page after each front page, drawn from label 1 and
                // shifted by the saved OffsetX/OffsetY.
                if (nBack == 1)
                {
                    Window_Print10 win2 = new Window_Print10() { mainWindow = mainWindow, sheetHight = sheetHight, sheetWidth = sheetWidth, page = rep, nMax = nNum };
                    win2.grid1.Children.Clear();
                    win2.DataPaint(1);
                    Canvas canvas2 = win2.canvas1;
                    canvas2.Width = SheetClass.MillitoDot(sheetWidth);
                    canvas2.Height = SheetClass.MillitoDot(sheetHight);
                    int nOffsetX = mainWindow.setting.GetIntValue("OffsetX", 0);
                    int nOffsetY = mainWindow.setting.GetIntValue("OffsetY", 0);
                    PageContent acPageContent2 = CreatePage(1, canvas2, nOffsetX, nOffsetY);
                    acFixedDocument.Pages.Add(acPageContent2);
                    win2.Close();
                }
            }
            docViewer.Document = acFixedDocument;
            docViewer.FitToWidth();

            // DataPaint wrote each printed number into text field 2 of the serial-number parts.
            // This walk puts a placeholder back: nKeta digits of nine, with widths outside 2..5
            // treated as 5, so a width of 3 stores "999". The walk runs from the last part down
            // and stops at the first empty slot (type 0).
            for (int i = mainWindow.parts.GetPartsCount(0); i >= 1; i--)
            {
                int t = mainWindow.parts.GetPartsType(0, i);
                if (t == 0) break;//空白行は除く
                if (t == PartsProperty.PartsClass.PartsSerialNumber)
                {
                    int nKeta, nInit, nType;
                    mainWindow.parts.GetIntData(0, i, 17, out nKeta, out nInit, out nType);
                    if (nKeta < 2 || nKeta > 5) nKeta = 5;
                    mainWindow.parts.SetStringData(0, i, 2, "99999".Substring(0, nKeta));
                }
            }
            // The back label (tab 1) only gets the same reset when a back side was printed.
            if (nBack == 1)
            {
                for (int i = mainWindow.parts.GetPartsCount(1); i >= 1; i--)
                {
                    int t = mainWindow.parts.GetPartsType(1, i);
                    if (t == 0) break;//空白行は除く
                    if (t == PartsProperty.PartsClass.PartsSerialNumber)
                    {
                        int nKeta, nInit, nType;
                        mainWindow.parts.GetIntData(1, i, 17, out nKeta, out nInit, out nType);
                        if (nKeta < 2 || nKeta > 5) nKeta = 5;
                        mainWindow.parts.SetStringData(1, i, 2, "99999".Substring(0, nKeta));
                    }
                }
            }
        }

        /// <summary>
        /// The command is always enabled. The handler stops routing here so no outer binding
        /// handles it.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) 
        {
            try
            {
                e.CanExecute = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "FF302", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            e.ContinueRouting = false;
            e.Handled = true;
        }

        /// <summary>
        /// Prints the document already shown in the viewer. CreateImage must have run first,
        /// because both the page size and the document come from it.
        /// </summary>
        private void CommandBinding_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            PrintDialog dlg = new PrintDialog();
            // 用紙サイズはシートの設定から
            SheetClass.PageSizeSet(sheetNo, sheetWidth, sheetHight, dlg.PrintTicket);
            if (dlg.ShowDialog() == false)
            {
                return;
            }
            // The dialog may have been confirmed before any document existed, and then there is
            // nothing to write.
            if (docViewer.Document == null) { return; }

            System.Windows.Xps.XpsDocumentWriter xpsWriter = System.Printing.PrintQueue.CreateXpsDocumentWriter(dlg.PrintQueue);

            // 印刷ダイアログで選ばれた設定を使う
            xpsWriter.WritingPrintTicketRequired += (sender1, args) =>
            {
                if (args.CurrentPrintTicketLevel == PrintTicketLevel.FixedDocumentSequencePrintTicket)
                    args.CurrentPrintTicket = dlg.PrintTicket;
            };

            try
            {
                // An IOException from the queue is reported as a short message and the print is
                // abandoned. Any other exception goes to the application-wide handler.
                xpsWriter.Write(docViewer.Document.DocumentPaginator);
            }
            catch (System.IO.IOException)
            {
                MessageBox.Show("印刷できる状態になっていません。");
            }
        }

        /// <summary>
        /// Saves placement and zoom under the keys that Window_SourceInitialized reads, then
        /// persists the settings at once.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e) 
        {
            string s = Win32API.SaveWindowPlacement(this);
            mainWindow.setting.SetValue("DV位置", s);
            mainWindow.setting.SetValue("DVZoom", docViewer.Zoom);
            mainWindow.setting.Save();
        }

        /// <summary>
        /// Wraps a painted canvas in a FixedPage sized to the canvas. Method 1 (back pages) shifts
        /// the canvas by the offsets times 0.37795, so an offset of 10 moves it 3.7795 units. The
        /// page is measured, arranged and laid out before it is added, so it has final layout when
        /// the viewer or printer reads it.
        /// </summary>
        public static PageContent CreatePage(int nPrintMethod,Canvas printCanvas, int adjustX, int adjustY)
        {
            PageContent acPageContent = new PageContent();
            FixedPage acFixedPage = new FixedPage();

            if (nPrintMethod == 1)
            {
                FixedPage.SetLeft(printCanvas, adjustX * 0.37795);
                FixedPage.SetTop(printCanvas, adjustY * 0.37795);
            }
            acFixedPage.Width = printCanvas.Width;
            acFixedPage.Height = printCanvas.Height;
            acFixedPage.Children.Add(printCanvas);

            Size size = new Size(printCanvas.Width, printCanvas.Height);
            acFixedPage.Measure(size);
            acFixedPage.Arrange(new Rect(new Point(), size));
            acFixedPage.UpdateLayout();
            ((System.Windows.Markup.IAddChild)acPageContent).AddChild(acFixedPage);
            return acPageContent;
        }

    }

    public partial class Window_Print10 : Window
    {
        /// <summary>
        /// Source of the parts data, settings, brush lookup and licence flag that DataPaint relies
        /// on.
        /// </summary>
        public MainWindow mainWindow;//呼び出し元
        public int sheetHight;
        public int sheetWidth;
        /// <summary>
        /// Zero-based sheet index. Multiplied by the cells per sheet, it gives the first serial
        /// offset on this sheet.
        /// </summary>
        public int page;
        /// <summary>
        /// Total number of labels wanted. Painting stops once the running index reaches it.
        /// </summary>
        public int nMax;
        /// <summary>
        /// Set at the start of DataPaint and used by CreateLine and CreateBorder, so those helpers
        /// draw correctly only after DataPaint has begun.
        /// </summary>
        Brush lineBrush;
        public bool IsLicense;

        public Window_Print10()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Paints one sheet for label tab (0 front, 1 back) onto canvas1. The grid is centred: with
        /// h=257, partH=50 and 5 rows, the spare 7 is halved by integer division to 3, and tMargin
        /// is added. If a label is larger than the printable area, it gets one cell placed at 0.
        /// Cut marks are drawn for the front only. Coordinates stay in sheet units until
        /// CreateParts, CreateLine or CreateBorder convert them with MillitoDot.
        /// </summary>
        public void DataPaint(int tab) 
        {
            IsLicense = mainWindow.IsLicense;
            canvas1.Children.Clear();
            int partW, partH;
            mainWindow.parts.GetLabelSize(0, out partW, out partH);

            int tMargin, bMargin, lMargin, rMargin;
            mainWindow.parts.GetSheetMarginSize(out tMargin, out bMargin, out lMargin, out rMargin);

            int h = sheetHight - (tMargin + bMargin);
            int w = sheetWidth - (lMargin + rMargin);

            lineBrush = mainWindow.GetBrush(mainWindow.parts.GetGuidLineColor());

            int rowCount = h / partH;
            int colCount = w / partW;
            int offsetY = (h - (partH * rowCount)) / 2 + tMargin;
            int offsetX = (w - (partW * colCount)) / 2 + lMargin;
            if (h < partH) { offsetY = 0; rowCount = 1; }
            if (w < partW) { offsetX = 0; colCount = 1; }

            // t is the index of this sheet's first cell across all sheets, and pageNum counts the
            // cells painted so far on this sheet.
            int t = page * (rowCount * colCount);
            int pageNum = 0;
            for (int n1 = 0; n1 < rowCount; n1++)
            {
                for (int n2 = 0; n2 < colCount; n2++)
                {
                    int partX = offsetX + (partW * (n2));
                    int partY = offsetY + (partH * (n1));
                    // If the label has no content, the column loop for this row exits without
                    // counting the cell.
                    if (mainWindow.parts.LabelExistCheck(tab) == false) break;
                    for (int i = mainWindow.parts.GetPartsCount(tab); i >= 1; i--)
                    {
                        int nPartsType = mainWindow.parts.GetPartsType(tab, i);

                        if (nPartsType == 0) break;//空白行は除く

                        if (nPartsType == PartsProperty.PartsClass.PartsSerialNumber)
                        {
                            int nKeta, nInit, nType;
                            mainWindow.parts.GetIntData(tab, i, 17, out nKeta, out nInit, out nType);
                            // Worked example: page 1 with 10 cells per sheet gives t=10. The third
                            // cell has pageNum=2, and with nInit=1 the number is 13. The modulo
                            // for widths 2–5 wraps values that have too many digits, so with width
                            // 2, 113 becomes 13.
                            int n = t + pageNum + nInit;
                            if (nKeta == 2) n %= 100;
                            if (nKeta == 3) n %= 1000;
                            if (nKeta == 4) n %= 10000;
                            if (nKeta == 5) n %= 100000;
                            // Field 2 holds the text the serial part displays. It is overwritten
                            // for every cell, which is why CreateImage resets it afterwards.
                            mainWindow.parts.SetStringData(tab, i, 2, n.ToString());
                        }
                        CreateParts(tab, i, nPartsType, SheetClass.MillitoDot(partX), SheetClass.MillitoDot(partY));
                    }
                    pageNum++;
                    // Painting ends once the next index would reach nMax. With nMax=23, the last
                    // sheet stops after three cells, and the outer check ends the row loop too.
                    if (t + pageNum > nMax - 1) break;
                }
                if (t + pageNum > nMax - 1) break;
            }

            if (tab == 0)
            {
                double startX = offsetX;
                double startY = offsetY;
                double endX = offsetX + (partW) * colCount;
                double endY = offsetY + (partH) * rowCount;

                int nStyle, nBack, nNum;
                mainWindow.parts.GetLabelCutData(0, out nStyle, out nBack, out nNum);
                // Style 0 draws lines in the margins only, at each column and row boundary, from
                // the sheet edge up to the grid, leaving the label area clear.
                if (nStyle == 0)
                {
                    double x = offsetX;
                    double y = offsetY + (partH) * rowCount;
                    CreateLine(x, x, 0, offsetY, 1, 0);
                    CreateLine(x, x, y, sheetHight, 1, 0);
                    for (int n1 = 0; n1 < colCount; n1++)
                    {
                        x += partW;
                        CreateLine(x, x, 0, offsetY, 1, 0);
                        CreateLine(x, x, y, sheetHight, 1, 0);
                    }
                    double y1 = offsetY;
                    double x1 = offsetX + (partW) * colCount;
                    CreateLine(0, offsetX, y1, y1, 1, 0);
                    CreateLine(x1, sheetWidth, y1, y1, 1, 0);
                    for (int n1 = 0; n1 < rowCount; n1++)
                    {
                        y1 += partH;
                        CreateLine(0, offsetX, y1, y1, 1, 0);
                        CreateLine(x1, sheetWidth, y1, y1, 1, 0);
                    }
                }
                // Style 1 draws corner brackets with pairs of one-sided Borders at the four grid
                // corners, plus short ticks just outside the grid at each inner row and column
                // boundary.
                if (nStyle == 1)
                {
                    CreateBorder(startX - 6, startY - 9, 6, 6, 0, 0, 1, 1);
                    CreateBorder(startX - 9, startY - 6, 6, 6, 0, 0, 1, 1);
                    CreateBorder(endX, startY - 9, 6, 6, 1, 0, 0, 1);
                    CreateBorder(endX + 3, startY - 6, 6, 6, 1, 0, 0, 1);
                    CreateBorder(startX - 6, endY + 3, 6, 6, 0, 1, 1, 0);
                    CreateBorder(startX - 9, endY, 6, 6, 0, 1, 1, 0);
                    CreateBorder(endX + 3, endY, 6, 6, 1, 1, 0, 0);
                    CreateBorder(endX, endY + 3, 6, 6, 1, 1, 0, 0);
                    double y1 = offsetY + (partH);
                    for (int n1 = 0; n1 < rowCount - 1; n1++)
                    {
                        CreateLine(startX - 9, startX - 3, y1, y1, 1, 0);
                        CreateLine(endX + 3, endX + 9, y1, y1, 1, 0);
                        y1 += partH;
                    }
                    double x0 = offsetX + (partW);
                    for (int n1 = 0; n1 < colCount - 1; n1++)
                    {
                        CreateLine(x0, x0, startY - 9, startY - 3, 1, 0);
                        CreateLine(x0, x0, endY + 3, endY + 9, 1, 0);
                        x0 += partW;
                    }
                }
                // Style 2 draws short marks along the grid's outer edges and a small cross at each
                // inner corner. The first and last rows and columns skip the perpendicular stroke.
                if (nStyle == 2)
                {
                    double x = offsetX;
                    double y = offsetY;
                    for(int n1 =0;n1<= rowCount; n1++)
                    {
                        CreateLine(x,x+5,y,y,1,0);
                        CreateLine(endX-5, endX, y, y, 1, 0);
                        if(n1!=0 && n1!=rowCount)
                        {
                            CreateLine(x, x, y-5, y+5, 1, 0);
                            CreateLine(endX, endX, y-5, y+5, 1, 0);
                        }
                        y += partH;
                    }
                    y = offsetY;
                    for (int n1 = 0; n1 <= colCount ; n1++)
                    {
                        CreateLine(x, x, y, y+5, 1, 0);
                        CreateLine(x, x, endY -5 , endY , 1, 0);
                        if (n1 != 0 && n1 != colCount)
                        {
                            CreateLine(x - 5, x+5, y, y, 1, 0);
                            CreateLine(x - 5, x+5, endY, endY, 1, 0);
                        }
                        x += partW;
                    }
                    y = offsetY+partH;
                    for(int n1=0;n1<rowCount-1; n1++)
                    {
                        x = offsetX+partW;
                        for (int n2 = 0; n2 < colCount-1; n2++)
                        {
                            CreateLine(x-5, x+5, y, y, 1, 0);
                            CreateLine(x, x , y-5, y+5, 1, 0);
                            x += partW;
                        }
                        y += partH;
                    }
                }
                // Style 3 draws thin dashed lines across the whole sheet at every column and row
                // boundary, including through the labels.
                if (nStyle == 3)
                {
                    double x = offsetX;
                    CreateLine(x, x, 0, sheetHight, 0.5, 4);
                    for (int n1 = 0; n1 < colCount; n1++)
                    {
                        x += partW;
                        CreateLine(x, x, 0, sheetHight, 0.5, 4);
                    }
                    double y = offsetY;
                    CreateLine(0, sheetWidth, y, y, 0.5, 4);
                    for (int n1 = 0; n1 < rowCount; n1++)
                    {
                        y += partH;
                        CreateLine(0, sheetWidth, y, y, 0.5, 4);
                    }
                }
            }
            // Without a licence, a translucent red sample text is laid over the whole grid area.
            // Its font size is a quarter of the grid width in dots.
            if (IsLicense == false)
            {
                System.Windows.Controls.ContentControl contentControl = new System.Windows.Controls.ContentControl();
                System.Windows.Controls.Canvas.SetLeft(contentControl, SheetClass.MillitoDot(offsetX));
                System.Windows.Controls.Canvas.SetTop(contentControl, SheetClass.MillitoDot(offsetY));
                contentControl.Width = SheetClass.MillitoDot(partW * colCount);
                contentControl.Height = SheetClass.MillitoDot(partH * rowCount);
                TextBlock textBlock = new TextBlock();
                textBlock.Text =" "+  "サンプル" + " ";
                textBlock.FontSize = SheetClass.MillitoDot(partW * colCount) / 4;

                System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush();
                brush.Color = System.Windows.Media.Color.FromArgb(255, 255, 0, 0);
                brush.Opacity = 0.3;
                textBlock.Foreground = brush;
                textBlock.HorizontalAlignment = HorizontalAlignment.Center;
                textBlock.VerticalAlignment = VerticalAlignment.Center;
                contentControl.Content = textBlock;
                canvas1.Children.Add(contentControl);
            }
        }

        /// <summary>
        /// Coordinates are in sheet units and converted with MillitoDot. Thickness d1 is used as
        /// is. A non-zero d2 makes equal dashes and gaps of that length.
        /// </summary>
        private void CreateLine(double x1, double x2, double y1, double y2, double d1, double d2)
        {
            System.Windows.Shapes.Line line = new System.Windows.Shapes.Line();
            line.X1 = SheetClass.MillitoDot(x1);
            line.X2 = SheetClass.MillitoDot(x2);
            line.Y1 = SheetClass.MillitoDot(y1);
            line.Y2 = SheetClass.MillitoDot(y2);
            line.StrokeThickness = d1;
            if (d2 != 0)
            {
                line.StrokeDashArray = new System.Windows.Media.DoubleCollection(new double[] { d2, d2 });
            }
            line.Stroke = lineBrush;
            canvas1.Children.Add(line);
        }

        /// <summary>
        /// Negative sizes are clamped to 0. t1..t4 are the left, top, right and bottom edge widths,
        /// so a corner mark shows only two of its sides. The border is placed through its Margin
        /// rather than through Canvas.Left and Canvas.Top.
        /// </summary>
        private void CreateBorder(double x, double y, double ww, double hh, int t1, int t2, int t3, int t4)
        {
            if (ww < 0) ww = 0;
            if (hh < 0) hh = 0;
            System.Windows.Controls.Border border = new System.Windows.Controls.Border();
            border.Margin = new System.Windows.Thickness(SheetClass.MillitoDot(x), SheetClass.MillitoDot(y), 0, 0);
            border.Width = SheetClass.MillitoDot(ww);
            border.Height = SheetClass.MillitoDot(hh);
            border.BorderBrush = lineBrush;
            border.BorderThickness = new Thickness(t1, t2, t3, t4);
            canvas1.Children.Add(border);
        }

        /// <summary>
        /// Picks the control for the part type. For a type with no match, nothing is drawn.
        /// SetInitial must come before Paint so the control knows which part to read. The stored
        /// location is shifted by the cell origin, which the caller passes already in dots.
        /// </summary>
        public void CreateParts(int labelNo,int partsNo,int partsType,double offsetW,double offsetH)
        {
            UserControl w = null;
            if(partsType == PartsProperty.PartsClass.PartsLine)
            {
                w = new PartsUnit11();
            }
            if (partsType == PartsProperty.PartsClass.PartsRectangle)
            {
                w = new PartsUnit12();
            }
            if (partsType == PartsProperty.PartsClass.PartsCircle)
            {
                w = new PartsUnit13();
            }
            if (partsType == PartsProperty.PartsClass.PartsImage)
            {
                w = new PartsUnit16();
            }
            if (partsType == PartsProperty.PartsClass.PartsTextVertical ||
                partsType == PartsProperty.PartsClass.PartsTextHorizontal ||
                partsType == PartsProperty.PartsClass.PartsTextClockwise)
            {
                w = new PartsUnit31();
            }
            if (partsType == PartsProperty.PartsClass.PartsSymbol)
            {
                w = new PartsUnit36();
            }
            if (partsType == PartsProperty.PartsClass.PartsBarcode)
            {
                w = new PartsUnit41();
            }
            if (partsType == PartsProperty.PartsClass.PartsBarcodeVertical)
            {
                w = new PartsUnit42();
            }
            if (partsType == PartsProperty.PartsClass.PartsQrCode)
            {
                w = new PartsUnit43();
            }
            if (partsType == PartsProperty.PartsClass.PartsSerialNumber)
            {
                w = new PartsUnit57();
            }
            if (w == null) return;
            double left, top;
            double width, height;
            mainWindow.parts.GetPartsLocation(labelNo, partsNo, out left, out top, out width, out height);
            ((IPartsUnitInterface)w).SetInitial(mainWindow, labelNo, partsNo, partsType);

            w.Width = width;
            w.Height = height;
            canvas1.Children.Add(w);
            w.SetValue(Canvas.LeftProperty, left + offsetW);
            w.SetValue(Canvas.TopProperty, top + offsetH);
            ((IPartsUnitInterface)w).Paint();
        }
        
    }

    public partial class Window_StartUp : Window
    {
        public bool b範囲内;
        public MainWindow mainWindow;

        public Window_StartUp()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns true to its
            // caller.
            this.DialogResult = true;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {

        }
    }


    public partial class App : Application
    {
        // フォアグラウンドウィンドウを指定する
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        // ウィンドウを通常表示する
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        // 指定したウィンドウがアイコン化しているか調べる
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);
        // ウィンドウを通常表示する
        private const int SW_RESTORE = 9;


        /// <summary>
        /// If another instance of the same executable is running, its main window is restored when
        /// minimized and brought to the front, and this instance shuts down.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Process other = GetPreviousProcess();
            if (other != null)
            {
                //メインウィンドウを探し、アクティブにする。
                IntPtr hWnd = other.MainWindowHandle;
                if (IsIconic(hWnd))
                {
                    ShowWindowAsync(hWnd, SW_RESTORE);
                }
                SetForegroundWindow(hWnd);
                Shutdown();
            }
        }

        /// <summary>
        /// Any exception that reaches the dispatcher is shown with its message and marked handled,
        /// so the default crash handling does not run. The application then shuts down.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(
               "回復不可能なエラーが発生しました\n" +
               "製造元に連絡ください。\n" +
               e.Exception.Message, "System", MessageBoxButton.OK, MessageBoxImage.Stop);
            e.Handled = true;
            this.Shutdown();

        }

        /// <summary>
        /// Finds a process with the same name but a different id whose executable path matches this
        /// one, ignoring case. It returns the first such process, or null when none matches.
        /// </summary>
        public static Process GetPreviousProcess()
        {
            Process curr = Process.GetCurrentProcess();
            Process[] procs = Process.GetProcessesByName(curr.ProcessName);
            foreach (Process p in procs)
            {
                if ((p.Id != curr.Id) && (string.Compare(p.MainModule.FileName, curr.MainModule.FileName, true) == 0))
                {
                    return p;
                }
            }
            return null;
        }
    }
}
