/*
 * Draws one page of a numbered table onto canvas1: a title strip along the top, then a grid of
 * xmax columns by ymax rows in which each cell shows one integer from data. Callers set the sheet
 * size, margins, page, nMax and data, and optionally fontName and title, before calling DataSet.
 * The private helpers only add shapes and text blocks to canvas1 and never clear it, so each
 * DataSet call adds to whatever the canvas already holds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;


namespace チケットクリエーター
{
    public partial class Window_Aggregate10 : Window
    {
        /// <summary>
        /// Rows and columns drawn per page; their product is also the number of data values one
        /// page uses.
        /// </summary>
        public int ymax = 10;
        public int xmax = 10;
        public int sheetHight;
        public int sheetWidth;
        public int marginX;
        public int marginY;
        public int page;
        public int nMax;
        /// <summary>
        /// Flat array of cell values read row by row. A page's first value is at page * xmax *
        /// ymax, and reading stops at index nMax.
        /// </summary>
        public int[] data;

        public string fontName;
        /// <summary>
        /// Built from fontName in DataSet and applied to every text block; it stays null when no
        /// font name is given.
        /// </summary>
        FontFamily fontFamily = null;
        public double fontSize = 12;
        public string title;

        public Window_Aggregate10()
        {
            InitializeComponent();
        }
        //----------------------------------------------------------------------
        public void DataSet()
        {
            double dWidth;
            double dHeight;
            double dX;
            double dY;
            int k;

            if (data == null)
                return;

            if (fontName != null)
                fontFamily = new FontFamily(fontName);

            // Margins apply on both sides, so the usable width is sheetWidth - 2 * marginX before
            // SheetClass.MillitoDot converts it to dots.
            dX = SheetClass.MillitoDot(marginX);
            dWidth = SheetClass.MillitoDot(sheetWidth - marginX * 2);
            dY = SheetClass.MillitoDot(marginY);
            dHeight = SheetClass.MillitoDot(sheetHight - marginY * 2);

            // The usable height is split into ymax + 1 equal bands: the first holds the title and
            // the other ymax are grid rows. With 220 dots of height and ymax 10, each band is 20
            // dots.
            double n = dHeight / (ymax + 1);
            double dw = dWidth / xmax;

            // The frame starts one band down, so the title band has no border.
            CreateBorder(dX, dY + n, dWidth, dHeight - n, 1, 1, 1, 1);
            double yy = dY + n;
            for (int i = 1; i < ymax + 1; i++)
            {
                CreateLine(dX, dX + dWidth, yy, yy, 1, 0);
                yy += n;
            }
            //----
            {
                // yy is reused here as an x position, stepping one column width to draw the xmax -
                // 1 inner vertical lines.
                yy = dX + dw;
                for (int i = 1; i < xmax; i++)
                {
                    CreateLine(yy, yy, dY + n, dY + dHeight, 1, 0);
                    yy += dw;
                }
            }
            CreateText(title, fontSize, Brushes.Black, dX, dY, dWidth, n, HorizontalAlignment.Left, VerticalAlignment.Bottom);
            // From here dWidth is the x position of the current cell and dY is the top of the
            // current row.
            dWidth = dX;
            dY = dY + n;

            // With xmax and ymax at 10, page 2 starts at index 200. If nMax is 250, five full rows
            // are filled and the loops stop once k reaches 250.
            k = page * xmax * ymax;
            for (int i = 0; i < ymax; i++)
            {
                for (int j = 0; j < xmax; j++)
                {
                    string szLabel = data[k].ToString();
                    CreateText(szLabel, fontSize, Brushes.Black, dWidth, dY, dw, n, HorizontalAlignment.Center, VerticalAlignment.Center);

                    dWidth += dw;
                    k++;
                    // The check comes after k is advanced, so the value at nMax - 1 is still
                    // drawn; the outer check then ends the row loop as well.
                    if (k >= nMax)
                        break;
                }
                if (k >= nMax)
                    break;
                dWidth = dX;
                dY += n;
            }
        }
        //-------------------------------------------------------------------
        private void CreateLine(double x1, double x2, double y1, double y2, double d1, double d2)
        {
            var line = new Line();
            line.X1 = x1;
            line.X2 = x2;
            line.Y1 = y1;
            line.Y2 = y2;
            line.StrokeThickness = d1;
            if (d2 != 0)
            {
                // A nonzero d2 gives equal dash and gap lengths; zero draws a solid line.
                line.StrokeDashArray = new DoubleCollection(new double[] { d2, d2 });
            }
            line.Stroke = Brushes.Black;
            canvas1.Children.Add(line);
        }
        //----------------------------------------------------------
        private void CreateBorder(double x, double y, double ww, double hh, int t1, int t2, int t3, int t4)
        {
            // Negative sizes are clamped to zero because WPF rejects a negative Width or Height.
            if (ww < 0) ww = 0;
            if (hh < 0) hh = 0;

            var border = new Border();
            // The border is positioned through Margin because Canvas.Left and Canvas.Top are not
            // set for it.
            border.Margin = new Thickness(x, y, 0, 0);
            border.Width = ww;
            border.Height = hh;
            border.BorderBrush = Brushes.Black;
            border.BorderThickness = new Thickness(t1, t2, t3, t4);
            canvas1.Children.Add(border);
        }
        //---------------------------------------------------------
        void CreateText(string text, double fontSize, Brush brush, double x, double y, double width,double height,HorizontalAlignment hAlign, VerticalAlignment vAlign)
        {
            // The TextBlock is wrapped in a ContentControl of the given cell size, so hAlign and
            // vAlign place the text inside that cell instead of at its top-left corner.
            var cControl = new ContentControl();
            Canvas.SetLeft(cControl, x);
            Canvas.SetTop(cControl, y);
            cControl.Width = width;
            cControl.Height = height;
            var text1 = new TextBlock();
            text1.Text = text;
            text1.FontFamily = fontFamily;
            text1.FontSize = fontSize;
            text1.Foreground = brush;
            text1.HorizontalAlignment = hAlign;
            text1.VerticalAlignment = vAlign;
            cControl.Content = text1;
            canvas1.Children.Add(cControl);
        }

    }
}
