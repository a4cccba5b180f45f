/*
 * Draws one label of a sheet onto canvas1. Each stored part becomes a control placed from the
 * parts data of the owning MainWindow. The label outline, corner marks and optional guides are
 * drawn over the parts, and one ThumbUnit is added last as the selection frame. SetInitial must
 * run first, since Painting does nothing while mainWindow is null. ctrlPtr maps part numbers to
 * controls, so clicks, thumb moves and repaints can find a part. The selection is held in thumbSel
 * and is passed on to mainWnd3 so its view follows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace チケットクリエーター
{
  public partial class MainWnd1 : UserControl
  {
    public MainWindow mainWindow;
    public int labelNo;
    public int partsNo;

    public ThumbUnit thumbUnit;
    /// <summary>
    /// Part number currently selected, or -1 when none; Painting re-selects it after rebuilding the
    /// canvas.
    /// </summary>
    public int thumbSel;

    /// <summary>
    /// Brush for outline marks and guides, taken from the guide line colour in OutLine.
    /// </summary>
    private Brush lineBrush;

    /// <summary>
    /// Guide style drawn by OutLine: 1 centre lines, 2 thirds, 3, 4 and 5 grids of 3, 5 and 10 mm;
    /// any other value draws no guides.
    /// </summary>
    public int guidLine;

    /// <summary>
    /// Controls indexed by part number. Part numbers start at 1, so the lookups here never read
    /// slot 0, and the 21 slots hold part numbers 1 to 20.
    /// </summary>
    object[] ctrlPtr = new object[21];


    public MainWnd1()
    {
      InitializeComponent();
      this.guidLine = 0;
      this.thumbUnit = new ThumbUnit();
      // Each move or resize of the thumb runs ThumbChanged, which brings the selected part into
      // line with it.
      this.thumbUnit.LocationChanged += ThumbChanged;

    }

    public void SetInitial(object main, int lable, int parts)
    {
      this.mainWindow = (MainWindow)main;
      this.labelNo = lable;
      this.partsNo = parts;
    }

    public void Painting()
    {

      // Without SetInitial there is no parts store to read, so nothing is drawn.
      if(this.mainWindow == null)
      {
        return;
      }

      try
      {
        // すべてクリア

        this.canvas1.Children.Clear();

        int maxNo = mainWindow.parts.GetPartsCount(this.labelNo);

        // The clear above also removed the thumb. With no parts, only the outline is drawn and the
        // thumb is not added back.
        if(maxNo == 0)
        {
          this.OutLine();
          return;
        }

        // Parts are added from the highest number down, so with equal ZIndex the lower-numbered
        // parts, added later, draw on top. The first part whose type is zero or less ends the
        // loop, and parts numbered below it are not created in this pass.
        for(int no = maxNo; no >= 1; no--)
        {
          int type = mainWindow.parts.GetPartsType(this.labelNo, no);
          if(type <= 0)
          {
            break;
          }

          this.CreateParts(no, type);
        }


        // The outline and guides are added after the parts, so they draw above them.
        this.OutLine();


        // The thumb goes in last so it sits above every part and guide; its movement limits are
        // the canvas size.
        this.thumbUnit.SetInitial(this.mainWindow, this.labelNo, this.thumbSel);
        this.thumbUnit.xMax = this.canvas1.Width;
        this.thumbUnit.yMax = this.canvas1.Height;
        canvas1.Children.Add(thumbUnit);

        // Restores the previous selection; when thumbSel is -1, SetThumb only hides the guide.
        this.SetThumb(this.thumbSel, 1);



      }
      catch (Exception ex)
      {

        MessageBox.Show(" [FF41] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);


      }
    }

    public void OutLine()
    {
      try
      {
        int sizeX, sizeY;

        // Label size in millimetres. Only the width is converted to dots; sizeY is only printed in
        // the side caption, and every vertical extent below uses the canvas height.
        this.mainWindow.parts.GetLabelSize(this.labelNo, out sizeX, out sizeY);

        // 絵の大きさを計算

        double sizex = SheetClass.MillitoDot(sizeX);

        // y基準寸法を計算

        int sizesx, wsp, hsp;
        this.mainWindow.parts.GetSheetSize(out sizesx, out wsp, out hsp);

        // 線の色

        string linebrush = this.mainWindow.parts.GetGuidLineColor();
        // lineBrush must be set here, before any CreateBorder or CreateLine call below uses it.
        this.lineBrush = this.mainWindow.GetBrush(linebrush);

        // 切取り

        int cutStyle, back, count;
        // cutStyle picks the corner marks: 0 gives L-shaped marks outside each corner, 1 two marks
        // per corner, 2 marks inside each corner, and any other value dashed crop lines.
        this.mainWindow.parts.GetLabelCutData(this.labelNo, out cutStyle, out back, out count);

        if(cutStyle != 3)
        {
          // Unless cutStyle is 3, a grey rectangle marks the label edge. Its width comes from the label
          // size in dots and its height from the canvas height.
          CreateRect(0, 0, sizex, this.canvas1.Height, 1, 0, Brushes.DarkGray);
        }


        //;'---枠線---

        CreateText(sizeX.ToString() + "mm", (sizex - 100.0) / 2, -20, 100, TextAlignment.Center);

        // The width caption is a 100-wide centred block at (sizex-100)/2, 20 above the top; for
        // sizex 300 it starts at 100 and centres on 150. The height caption is rotated, so the +16
        // gap leaves room for its line height, which extends left of x.
        CreateTextVt(sizeY.ToString() + "mm", sizex + 16, (this.canvas1.Height - 100.0) / 2, 100, TextAlignment.Center);

        // コーナー

        if(cutStyle == 0)
        {
          //        ;'---切り取りコーナー---
          //                ;'矢印
          CreateBorder(-20, -20, 20, 20, 0, 0, 1, 1);
          // Each call draws a 20x20 Border with only the sides whose thickness is 1, in the order
          // left, top, right, bottom. The top-left mark at (-20,-20) uses right and bottom so its
          // corner touches the label's corner, and this top-right one uses left and bottom.
          CreateBorder(sizex, -20, 20, 20, 1, 0, 0, 1);
          CreateBorder(-20, this.canvas1.Height, 20, 20, 0, 1, 1, 0);
          CreateBorder(sizex, this.canvas1.Height, 20, 20, 1, 1, 0, 0);
        }
        else if(cutStyle == 1)
        {
          //        ;---外向き矢印---
          CreateBorder(-40, -20, 20, 20, 0, 0, 1, 1);
          // Two marks per corner, one shifted horizontally and one vertically away from the label.
          CreateBorder(-20, -40, 20, 20, 0, 0, 1, 1);
          CreateBorder(sizex + 10, -20, 20, 20, 1, 0, 0, 1);
          CreateBorder(sizex, -40, 20, 20, 1, 0, 0, 1);

          CreateBorder(-40, this.canvas1.Height, 20, 20, 0, 1, 1, 0);
          CreateBorder(-20, this.canvas1.Height + 10, 20, 20, 0, 1, 1, 0);
          CreateBorder(sizex + 10, this.canvas1.Height, 20, 20, 1, 1, 0, 0);
          CreateBorder(sizex, this.canvas1.Height + 10, 20, 20, 1, 1, 0, 0);
        }
        else if(cutStyle == 2)
        {
          //        ;---内向き矢印---
          CreateBorder(0, 0, 20, 20, 1, 1, 0, 0);
          // The marks sit inside the label, so those on the right and bottom are pulled in by
          // their size of 20.
          CreateBorder(sizex - 20, 0, 20, 20, 0, 1, 1, 0);
          CreateBorder(0, this.canvas1.Height - 20, 20, 20, 1, 0, 0, 1);
          CreateBorder(sizex - 20, this.canvas1.Height - 20, 20, 20, 0, 0, 1, 1);
        }
        else
        {
          //        ;---角トンボ---
          CreateLine(-20, sizex + 20, 0, 0, 0.5, 4);
          // Dashed lines run along each edge and 20 past both ends; this branch covers cutStyle 3
          // and any value other than 0 to 2.
          CreateLine(-20, sizex + 20, this.canvas1.Height, this.canvas1.Height, 0.5, 4);
          CreateLine(0, 0, -20, this.canvas1.Height + 20, 0.5, 4);
          CreateLine(sizex, sizex, -20, this.canvas1.Height + 20, 0.5, 4);
        }


        //        ;---天地センター補助線---
        double yh;


        if(this.guidLine == 1)
        {
          // Centre lines: for sizex 300 the vertical line is at 150, and the horizontal one is at
          // half the canvas height.
          yh = sizex / 2;
          CreateLine(yh, yh, 0, this.canvas1.Height, 0.3, 5);
          yh = this.canvas1.Height / 2;
          CreateLine(0, sizex, yh, yh, 0.3, 5);
        }
        else if(this.guidLine == 2)
        {
          //        ;---天地1/3補助線---
          yh = sizex / 3;
          // Thirds: for sizex 300 the vertical lines are at 100 and 200, and the horizontal ones
          // split the canvas height the same way.
          CreateLine(yh, yh, 0, this.canvas1.Height, 0.3, 5);
          CreateLine(yh + yh, yh + yh, 0, this.canvas1.Height, 0.3, 5);
          yh = this.canvas1.Height / 3;
          CreateLine(0, sizex, yh, yh, 0.3, 5);
          CreateLine(0, sizex, yh + yh, yh + yh, 0.3, 5);
        }
        else if(this.guidLine == 3 || this.guidLine == 4 || this.guidLine == 5)
        {
          //        ;---グリッド---
          double sp = 0.0;            // grd spacing
          if(this.guidLine == 3)
          {
            sp = SheetClass.MillitoDot(3);
          }

          if(this.guidLine == 4)
          {
            sp = SheetClass.MillitoDot(5);
          }

          if(this.guidLine == 5)
          {
            sp = SheetClass.MillitoDot(10);
          }

          // Lines start one spacing in from the edge and stop before the canvas edge. Horizontal
          // lines span only the label width, but vertical ones are laid across the whole canvas
          // width.
          double yp = sp;
          while (yp < this.canvas1.Height)
          {
            CreateLine(0, sizex, yp, yp, 0.2, 5);
            yp += sp;
          }

          double xp = sp;
          while (xp < this.canvas1.Width)
          {
            CreateLine(xp, xp, 0, this.canvas1.Height, 0.2, 5);
            xp += sp;
          }
        }

      }
      catch(Exception ex)
      {
        MessageBox.Show(" [FF42] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
      }

    }

    //----------------
    private void CreateBorder(double x, double y, double ww, double hh, int t1, int t2, int t3, int t4)
    {
      // WPF rejects a negative Width or Height, so negative sizes become 0.
      if(ww < 0)
      {
        ww = 0;
      }

      if(hh < 0)
      {
        hh = 0;
      }

      // Position is given as a Margin from the canvas origin, not as Canvas.Left and Top; the four
      // ints are the left, top, right and bottom side thicknesses.
      Thickness mar = new Thickness(x, y, 0.0, 0.0);
      Thickness tic = new Thickness(t1, t2, t3, t4);

      Border bo = new Border();
      bo.Margin = mar;
      bo.Width = ww;
      bo.Height = hh;
      bo.BorderBrush = this.lineBrush;
      bo.BorderThickness = tic;
      this.canvas1.Children.Add(bo);
    }

    private void CreateLine(double x1, double x2, double y1, double y2, double d1, int d2)
    {
      // d1 is the stroke width. A non-zero d2 gives equal dash and gap lengths, which WPF measures
      // in multiples of the stroke width, so 4 means dashes four strokes long.
      Line ln = new Line();
      ln.X1 = x1;
      ln.X2 = x2;
      ln.Y1 = y1;
      ln.Y2 = y2;
      ln.StrokeThickness = d1;
      if(d2 != 0)
      {
        double[] da = { d2, d2 };
        DoubleCollection dc = new DoubleCollection(da);
        ln.StrokeDashArray = dc;
      }

      ln.Stroke = this.lineBrush;
      this.canvas1.Children.Add(ln);
    }

    private void CreateRect(double x, double y, double wx, double wy, double d1, int d2, Brush brush)
    {
      // Same clamping as CreateBorder, but the stroke uses the brush passed in rather than
      // lineBrush.
      if(wx < 0)
      {
        wx = 0;
      }

      if(wy < 0)
      {
        wy = 0;
      }

      Thickness mar = new Thickness(x, y, 0.0, 0.0);

      Rectangle ln = new Rectangle();
      ln.Margin = mar;
      ln.Width = wx;
      ln.Height = wy;
      ln.StrokeThickness = d1;
      if(d2 != 0)
      {
        double[] da = { d2, d2 };
        DoubleCollection dc = new DoubleCollection(da);
        ln.StrokeDashArray = dc;
      }

      ln.Stroke = brush;
      this.canvas1.Children.Add(ln);
    }

    private void CreateText(String text, double x, double y, double w, TextAlignment direction)
    {
      Thickness mar = new Thickness(x, y, 0.0, 0.0);
      TextBlock tx = new TextBlock();
      tx.Margin = mar;
      tx.Width = w;
      tx.TextAlignment = direction;
      tx.Foreground = Brushes.Black;
      tx.Text = text;

      this.canvas1.Children.Add(tx);
    }


    private void CreateTextVt(String text, double x, double y, double w, TextAlignment direction)
    {
      // The render transform turns the block about its top-left corner, so the text runs downward
      // from the given y.
      RotateTransform rt = new RotateTransform(90);

      Thickness mar = new Thickness(x, y, 0.0, 0.0);
      TextBlock tx = new TextBlock();
      tx.Margin = mar;
      tx.Width = w;
      tx.TextAlignment = direction;
      tx.Foreground = Brushes.Black;

      tx.RenderTransform = rt;

      tx.Text = text;

      this.canvas1.Children.Add(tx);
    }



    public void ObjectReset()
    {
      // Empties every slot, slot 0 included; the controls stay on the canvas until it is cleared.
      for(int no = 0; no < ctrlPtr.Length; no++)
      {
        this.ctrlPtr[no] = null;
      }
    }

    //--------------------------
    public void CreateParts(int no, int type)
    {
      try
      {
        // A type of -1 asks this method to read the type from the parts store.
        if(type == -1)
        {
          type = this.mainWindow.parts.GetPartsType(this.labelNo, no);
        }

        double x, y, w, h;
        this.mainWindow.parts.GetPartsLocation(this.labelNo, no, out x, out y, out w, out h);

        // Types 31, 32 and 33 all use PartsUnit31; an unlisted type creates no control.
        if(type == 11)
        {
          ctrlPtr[no] = new PartsUnit11();
        }
        else if(type == 12)
        {
          ctrlPtr[no] = new PartsUnit12();
        }
        else if(type == 13)
        {
          ctrlPtr[no] = new PartsUnit13();
        }
        else if(type == 16)
        {
          ctrlPtr[no] = new PartsUnit16();
        }
        else if(type == 31)
        {
          ctrlPtr[no] = new PartsUnit31();
        }
        else if(type == 32)
        {
          ctrlPtr[no] = new PartsUnit31();
        }
        else if(type == 33)
        {
          ctrlPtr[no] = new PartsUnit31();
        }
        else if(type == 36)
        {
          ctrlPtr[no] = new PartsUnit36();
        }
        else if(type == 41)
        {
          ctrlPtr[no] = new PartsUnit41();
        }
        else if(type == 42)
        {
          ctrlPtr[no] = new PartsUnit42();
        }
        else if(type == 43)
        {
          ctrlPtr[no] = new PartsUnit43();
        }
        else if(type == 57)
        {
          ctrlPtr[no] = new PartsUnit57();
        }
        // If the slot is empty, the part is skipped and nothing is added.
        if(this.ctrlPtr[no] == null)
        {
          return;
        }

        ((IPartsUnitInterface)(this.ctrlPtr[no])).SetInitial(this.mainWindow, this.labelNo, no, type);

        ((UserControl)this.ctrlPtr[no]).Width = w;
        ((UserControl)this.ctrlPtr[no]).Height = h;
        ((UserControl)this.ctrlPtr[no]).MouseDown += Parts_MouseDown;

        // The control is initialised and sized before it is added, then positioned with
        // Canvas.Left and Top, and painted last once it is in the tree. Its MouseDown handler lets
        // a click select it.
        this.canvas1.Children.Add((UserControl)ctrlPtr[no]);
        ((UserControl)ctrlPtr[no]).SetValue(Canvas.LeftProperty, x);
        ((UserControl)ctrlPtr[no]).SetValue(Canvas.TopProperty, y);

        ((IPartsUnitInterface)(this.ctrlPtr[no])).Paint();

      }
      catch(Exception ex)
      {

        MessageBox.Show(" [FF44] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);

      }
    }

    /// <summary>
    /// Moves and resizes the control for pno, and also the thumb, to the box held in the parts
    /// store.
    /// </summary>
    public void PartsLocation(int pno)
    {
      if(this.ctrlPtr[pno] == null)
      {
        return;
      }

      try
      {
        int type = this.mainWindow.parts.GetPartsType(this.labelNo, pno);
        if(type <= 0)
        {
          return;
        }

        double x, y, w, h;
        this.mainWindow.parts.GetPartsLocation(this.labelNo, pno, out x, out y, out w, out h);
        UserControl ctrl = (UserControl)this.ctrlPtr[pno];
        ctrl.Width = w;
        ctrl.Height = h;
        ctrl.SetValue(Canvas.LeftProperty, x);
        ctrl.SetValue(Canvas.TopProperty, y);

        if(type != 42)
        {
          thumbUnit.Width = w;
          thumbUnit.Height = h;
          thumbUnit.SetValue(Canvas.LeftProperty, x);
          thumbUnit.SetValue(Canvas.TopProperty, y);
        }
        else
        {
          // For type 42 the thumb swaps width and height but keeps the part's centre. For x 10, y
          // 20, w 100, h 40 the centre is (60, 40), giving a 40x100 thumb at left 40, top -10.
          thumbUnit.Width = h;
          thumbUnit.Height = w;
          double xx = x + w / 2;
          double yy = y + h / 2;
          thumbUnit.SetValue(Canvas.LeftProperty, xx - h / 2);
          thumbUnit.SetValue(Canvas.TopProperty, yy - w / 2);
        }

      }
      catch(Exception ex)
      {
        MessageBox.Show(" [FF46] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
      }

    }

    /// <summary>
    /// Repaints a part. Outside zoom mode, some types then take their size from the control's wd
    /// and hi, store it back, and refresh mainWnd3 and the thumb.
    /// </summary>
    public void PartsPaint(int pno)
    {

      if(this.ctrlPtr[pno] == null)
      {
        return;
      }

      try
      {
        ((IPartsUnitInterface)(this.ctrlPtr[pno])).Paint();

        int type = this.mainWindow.parts.GetPartsType(this.labelNo, pno);
        if(type <= 0)
        {
          return;
        }

        // Types 31 and 33 keep the right edge fixed: x 50 with w 100 gives right 150, and a new
        // width of 80 moves x to 70. Only the control's Canvas.Left is updated here.
        if(type == 31 || type == 33)
        {
          if(((PartsUnit31)this.ctrlPtr[pno]).zoomMode == false)
          {
            double x, y, w, h;
            this.mainWindow.parts.GetPartsLocation(this.labelNo, pno, out x, out y, out w, out h);
            // 右端を基準にする
            double right = x + w;
            h = ((PartsUnit31)this.ctrlPtr[pno]).hi;
            w = ((PartsUnit31)this.ctrlPtr[pno]).wd;
            x = right - w;
            ((PartsUnit31)this.ctrlPtr[pno]).SetValue(Canvas.LeftProperty, x);

            // Writing the box back keeps PartsLocation and SetThumb, which read the store, in step
            // with the drawn control.
            this.mainWindow.parts.SetPartsLocation(this.labelNo, pno, x, y, w, h);

            this.mainWindow.mainWnd3.ThumbChange();

            this.SetThumb(pno, 1);
          }
          else
          {
            // 拡大移動
            this.SetThumb(pno, 1);

          }

        }
        else if(type == 32)
        {
          // Type 32 keeps x, so the left edge stays put. The cast works because type 32 parts are
          // created as PartsUnit31.
          if(((PartsUnit31)this.ctrlPtr[pno]).zoomMode == false)
          {

            double x, y, w, h;
            this.mainWindow.parts.GetPartsLocation(this.labelNo, pno, out x, out y, out w, out h);
            h = ((PartsUnit31)this.ctrlPtr[pno]).hi;
            w = ((PartsUnit31)this.ctrlPtr[pno]).wd;
            this.mainWindow.parts.SetPartsLocation(this.labelNo, pno, x, y, w, h);
            this.mainWindow.mainWnd3.ThumbChange();
            this.SetThumb(pno, 1);
          }
          else
          {
            // 拡大移動
            this.SetThumb(pno, 1);

          }
        }
        else if(type == 36)
        {
          // Like type 32, the left edge stays fixed and only the size is taken from the control.
          if(((PartsUnit36)this.ctrlPtr[pno]).zoomMode == false)
          {
            double x, y, w, h;
            this.mainWindow.parts.GetPartsLocation(this.labelNo, pno, out x, out y, out w, out h);
            h = ((PartsUnit36)this.ctrlPtr[pno]).hi;
            w = ((PartsUnit36)this.ctrlPtr[pno]).wd;
            this.mainWindow.parts.SetPartsLocation(this.labelNo, pno, x, y, w, h);
            this.mainWindow.mainWnd3.ThumbChange();
            this.SetThumb(pno, 1);
          }
          else
          {
            // 拡大移動
            this.SetThumb(pno, 1);

          }
        }
        else if(type == 41)
        {
          // Types 41 to 43 keep their stored size; only the thumb is refreshed.
          this.SetThumb(pno, 1);
        }
        else if(type == 42)
        {
          this.SetThumb(pno, 1);
        }
        else if(type == 43)
        {
          this.SetThumb(pno, 1);
        }
        else if(type == 57)
        {
          if(((PartsUnit57)this.ctrlPtr[pno]).zoomMode == false)
          {

            double x, y, w, h;
            this.mainWindow.parts.GetPartsLocation(this.labelNo, pno, out x, out y, out w, out h);
            h = ((PartsUnit57)this.ctrlPtr[pno]).hi;
            w = ((PartsUnit57)this.ctrlPtr[pno]).wd;
            this.mainWindow.parts.SetPartsLocation(this.labelNo, pno, x, y, w, h);
            this.mainWindow.mainWnd3.ThumbChange();
            this.SetThumb(pno, 1);
          }
          else
          {
            // 拡大移動
            this.SetThumb(pno, 1);

          }
        }


      }
      catch(Exception ex)
      {
        MessageBox.Show(" [FF48] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
      }

    }


    public void SetThumb(int parts, int mode)
    {
      try
      {
        // A part below 1 or mode 0 clears the selection: thumbSel becomes -1 and the guide is
        // hidden.
        if(parts < 1 || mode == 0)
        {
          thumbSel = -1;
          thumbUnit.SetGuide(false);
          return;
        }

        int type = this.mainWindow.parts.GetPartsType(this.labelNo, parts);
        // A part whose type is 0 is cleared the same way.
        if(type == 0)
        {
          this.thumbSel = -1;
          thumbUnit.SetGuide(false);
          return;
        }
        this.thumbSel = parts;

        double x, y, w, h;
        this.mainWindow.parts.GetPartsLocation(this.labelNo, parts, out x, out y, out w, out h);

        thumbUnit.PartsNo = parts;
        thumbUnit.SetGuide(true);

        // Same placement as in PartsLocation, including the swapped box for type 42.
        if(type != 42)
        {
          thumbUnit.Width = w;
          thumbUnit.Height = h;
          thumbUnit.SetValue(Canvas.LeftProperty, x);
          thumbUnit.SetValue(Canvas.TopProperty, y);
        }
        else
        {
          thumbUnit.Width = h;
          thumbUnit.Height = w;
          double xx = x + w / 2;
          double yy = y + h / 2;
          thumbUnit.SetValue(Canvas.LeftProperty, xx - h / 2);
          thumbUnit.SetValue(Canvas.TopProperty, yy - w / 2);
        }

      }
      catch(Exception ex)
      {
        MessageBox.Show(" [FF4A] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
      }
    }

    // thub event

    private void ThumbChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
    {
      try
      {
        // PartsLocation reads the selected part's box from the parts store and moves both the part
        // and the thumb there.
        this.PartsLocation(this.thumbSel);

        // spotlightも動かす
        this.mainWindow.mainWnd3.ThumbChange();

        // Type 11 is only repainted. The listed types go through PartsPaint, which may resize them
        // and write their size back. Other types are not repainted here.
        int type = this.mainWindow.parts.GetPartsType(this.labelNo, this.thumbSel);

        if(type == 11)
        {
          if(this.ctrlPtr[thumbSel] == null)
          {
            return;
          }

          IPartsUnitInterface ctrl = (IPartsUnitInterface)this.ctrlPtr[thumbSel];

          ctrl.Paint();
        }
        else if(type == 31 || type == 32 || type == 33 || type == 36 || type == 41 || type == 42 || type == 43 || type == 57)
        {
          this.PartsPaint(this.thumbSel);
        }
      }
      catch(Exception ex)
      {

        MessageBox.Show(" [FF4B] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);


      }

    }

    //--------------------------
    private void Parts_MouseDown(object sender, MouseButtonEventArgs e)
    {
      // マウスの左側

      if(e.ChangedButton == MouseButton.Left)
      {
        // すべて表示

        for(int no = 1; no < ctrlPtr.Length; no++)
        {
          try
          {
            // Slots are scanned from 1 and the scan stops at the first empty one, so only parts
            // before that slot can be matched.
            if(ctrlPtr[no] == null)
            {
              break;
            }

            // sender is compared by reference to find the clicked part.
            if(sender != ctrlPtr[no])
            {
              continue;
            }

            // 該当あり

            this.SetThumb(no, 1);

            // spotlightも動かす
            this.mainWindow.mainWnd3.ExpanderSelect(no);

            // Keyboard focus moves to the thumb. Marking the event handled stops it bubbling up to
            // MouseDown handlers on ancestors, such as one that clears the selection.
            Keyboard.Focus(this.thumbUnit);
            e.Handled = true;

          }
          catch(Exception ex)
          {
            // An error on one slot is reported, and the scan moves on to the next.
            MessageBox.Show(" [FF4C] " + ex.Message, "Error Message ", MessageBoxButton.OK, MessageBoxImage.Error);
            continue;
          }

          // Reached only after the clicked part was found, so the scan ends there.
          break;

        }

      }

      return;
    }

    private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
    {
      // 選択状態を解除します
      if(e.ChangedButton == MouseButton.Left)
      {
        // Mode 0 clears the selection, and -1 tells mainWnd3 that no part is selected.
        this.SetThumb(-1, 0);

        // spotlightも動かす
        this.mainWindow.mainWnd3.ExpanderSelect(-1);

      }

    }

    /// <summary>
    /// Paste and load are handled by mainWnd3; this control only forwards the menu clicks.
    /// </summary>
    private void MenuItem_PartsPaste_Click(object sender, RoutedEventArgs e)
    {
      // 貼り付け

      this.mainWindow.mainWnd3.PartsPaste(-1);

    }

    private void MenuItem_PartsLoad_Click(object sender, RoutedEventArgs e)
    {
      // 読み込み

      this.mainWindow.mainWnd3.PartsLoad();
    }


  }
}
