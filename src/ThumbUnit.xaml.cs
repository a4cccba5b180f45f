/*
 * Provides the drag handles that move and resize one element of a label, along with keyboard and
 * context-menu commands for that element. SetInitial binds the control to the MainWindow and to
 * the element's LabelNo and PartsNo. SetGuide then picks which of the eight edge and corner
 * handles to show from the element's type and zoom flag. Each drag handler reads the element's
 * stored rectangle into the shared fields x, y, w and h, computes a new rectangle and passes it to
 * CheckAndSet, which clamps it, stores it through mainWindow.parts, resizes this control, may
 * recompute data item 5 for text types, and raises the bubbling ThumbChanged event. The Delete key
 * and the context menu items forward the part number to mainWindow.mainWnd3.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace チケットクリエーター
{
    /// <summary>
    /// ThumbUnit.xaml の相互作用ロジック
    /// </summary>
    public partial class ThumbUnit : UserControl
    {
        /// <summary>
        /// Part number of the element being edited. It stays -1 until SetInitial runs, and the
        /// Delete key and the copy, delete and save menu items do nothing while it is below 1.
        /// </summary>
        public int PartsNo = -1;    // 選択項目No 

        /// <summary>
        /// Set by SetInitial. Every handler reaches the element data through mainWindow.parts and
        /// the part commands through mainWindow.mainWnd3, so SetInitial has to run before any of
        /// them.
        /// </summary>
        public MainWindow mainWindow;
        public int LabelNo;
        /// <summary>
        /// Element type code read from mainWindow.parts in SetGuide and again in CheckAndSet. The
        /// drag handlers branch on 42, and the guide and size code branch on 31, 32, 33, 36 and 57.
        /// </summary>
        public int type;    // Parts Type
        /// <summary>
        /// Location and size as stored before the current drag step. Each DragDelta handler refills
        /// these through GetPartsLocation before calling CheckAndSet, which compares against them.
        /// XPichCal and YPichCal read w and h to tell shrinking from growing.
        /// </summary>
        private double x, y, w, h;
        public double xMax, yMax;
        /// <summary>
        /// Copied from type in SetGuide.
        /// </summary>
        private int currentType;      // process中の type

        public ThumbUnit()
        {
            InitializeComponent();
            // Both limits start at 1300 and are public fields.
            xMax = 1300;
            yMax = 1300;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes to the whole window's KeyDown, so Delete works wherever focus is. The
            // control is loaded again on every repaint, so the handler is removed first to keep
            // a single subscription.
            Window.GetWindow(this).KeyDown -= HandleKeyPress;
            Window.GetWindow(this).KeyDown += HandleKeyPress;
        }
        private void HandleKeyPress(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Reacts only to the key-down of Delete. Every loaded instance receives the window's
            // KeyDown, so the visibility check on the next line keeps hidden instances from
            // acting.
            if (e.IsDown && e.Key == System.Windows.Input.Key.Delete)
            {
                if (this.Visibility != Visibility.Visible) return;
                if (PartsNo < 1) return;
                mainWindow.mainWnd3.PartsDel(PartsNo);
                // Leaves the event unhandled, so other KeyDown handlers on the window still see
                // the Delete key.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Binds the control to a window and one element. main is cast directly, so an argument
        /// that is not a MainWindow throws InvalidCastException here.
        /// </summary>
        public void SetInitial(object main, int lable, int parts)
        {
            mainWindow = (MainWindow)main;
            LabelNo = lable;
            PartsNo = parts;
        }

        /// <summary>
        /// Registered as a bubbling routed event, so it travels up from this control through its
        /// parents. The CLR event that exposes it is named LocationChanged, not ThumbChanged.
        /// </summary>
        public static readonly RoutedEvent ThumbChangedEvent = EventManager.RegisterRoutedEvent("ThumbChanged",
        RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<int>), typeof(ThumbUnit));

        public event RoutedPropertyChangedEventHandler<int> LocationChanged
        {
            add { AddHandler(ThumbChangedEvent, value); }
            remove { RemoveHandler(ThumbChangedEvent, value); }
        }

        /// <summary>
        /// Carries x and y, truncated to int, as the old and new values of the event args. Every
        /// call in this file passes 0 and 0, so listeners learn only that the element changed.
        /// </summary>
        private void EventSet(double x, double y)
        {
            RoutedPropertyChangedEventArgs<int> args = new RoutedPropertyChangedEventArgs<int>((int)x, (int)y, ThumbChangedEvent);
            RaiseEvent(args);
        }


        /// <summary>
        /// Shows the handles for the current element when rc is true and hides the whole control
        /// when it is false. Any exception, for example from mainWindow being unset, is swallowed
        /// and the handles stay as they were.
        /// </summary>
        public void SetGuide(bool rc)
        {
            try
            {
                if (!rc)
                {
                    this.Visibility = Visibility.Hidden;
                    return;
                }
                this.Visibility = Visibility.Visible;
                // vs changes only in the zoom-off branch, which returns, so the show-all block at
                // the end always makes all eight handles visible. thumb0 is not touched here.
                Visibility vs = Visibility.Visible;

                this.Cursor = Cursors.Arrow;
                // The element type is cached in type and checked by the drag handlers, which
                // handle the vertical barcode (42) as turned a quarter turn.
                type = mainWindow.parts.GetPartsType(LabelNo, PartsNo);
                currentType = type;

                // Other types, and these text types with zoom on, fall through to the barcode
                // check and then to the show-all block.
                if (type == 31 || type == 32 || type == 33 || type == 36 || type == 57)     //　text, symbol, serial number
                {
                    // Data item 4 is the zoom flag. Without zoom only the handles along the axis
                    // that sets the font size stay visible, and the return skips the show-all code
                    // at the end.
                    if (mainWindow.parts.GetIntData(LabelNo, PartsNo, 4) == 0)  //　zoom off
                    {
                        vs = Visibility.Hidden;
                        thumb1.Visibility = vs;
                        thumb2.Visibility = vs;
                        thumb3.Visibility = vs;
                        thumb4.Visibility = vs;
                        thumb5.Visibility = vs;
                        thumb6.Visibility = vs;
                        thumb7.Visibility = vs;
                        thumb8.Visibility = vs;

                        // Types 31 and 33 keep the left and right handles (thumb3, thumb4), and
                        // 32, 36 and 57 keep the top and bottom handles (thumb1, thumb2). This
                        // matches CheckAndSet, which sizes 31 and 33 from the width and the others
                        // from the height.
                        if (type == 31) // vertical text
                        {
                            thumb3.Visibility = Visibility.Visible;
                            thumb4.Visibility = Visibility.Visible;
                        }
                        if (type == 32) // horizontal text
                        {
                            thumb1.Visibility = Visibility.Visible;
                            thumb2.Visibility = Visibility.Visible;
                        }
                        if (type == 33) // clockwise text
                        {
                            thumb3.Visibility = Visibility.Visible;
                            thumb4.Visibility = Visibility.Visible;
                        }
                        if (type == 36)
                        {
                            thumb1.Visibility = Visibility.Visible;
                            thumb2.Visibility = Visibility.Visible;
                        }
                        if (type == 57)
                        {
                            thumb1.Visibility = Visibility.Visible;
                            thumb2.Visibility = Visibility.Visible;
                        }

                        return;
                    }
                }
                // The vertical barcode shows only the four edge handles; the corner handles are
                // hidden.
                if (type == 42) //　vertical barcode
                {
                    thumb1.Visibility = Visibility.Visible;
                    thumb2.Visibility = Visibility.Visible;
                    thumb3.Visibility = Visibility.Visible;
                    thumb4.Visibility = Visibility.Visible;
                    thumb5.Visibility = Visibility.Hidden;
                    thumb6.Visibility = Visibility.Hidden;
                    thumb7.Visibility = Visibility.Hidden;
                    thumb8.Visibility = Visibility.Hidden;
                    return;
                }
                thumb1.Visibility = vs;
                thumb2.Visibility = vs;
                thumb3.Visibility = vs;
                thumb4.Visibility = vs;
                thumb5.Visibility = vs;
                thumb6.Visibility = vs;
                thumb7.Visibility = vs;
                thumb8.Visibility = vs;
            }
            catch { }
        }


        /// <summary>
        /// Moves the element without resizing it: mode 1 tells CheckAndSet to store the new
        /// position and skip the size recalculation.
        /// </summary>
        private void Thumb0_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {

                mainWindow.parts.GetPartsLocation(LabelNo, PartsNo, out x, out y, out w, out h);

                double x1 = x + (int)e.HorizontalChange;
                // Changes are truncated to whole units. The 0.1 added here makes a vertical change
                // of 2.95 become 3 instead of 2.
                double y1 = y + (int)(e.VerticalChange + 0.1);
                CheckAndSet(1, x1, y1, w, h);
            }
            catch { }
        }

        /// <summary>
        /// Top edge handle. It has a separate case for the turned barcode.
        /// </summary>
        private void Thumb1_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                mainWindow.parts.GetPartsLocation(LabelNo, PartsNo, out x, out y, out w, out h);
                // The vertical barcode is turned, so its top handle changes the stored w. Half the
                // change goes to x and to y so the code shrinks or grows around its middle, for
                // example 10 upward grows w by 10 and moves x and y by -5.
                if (type == 42)     // vertical barcode
                {
                    double w1 = w + (int)e.VerticalChange * -1;
                    double y1 = y + (int)e.VerticalChange * 0.5;
                    double x1 = x + (int)e.VerticalChange * 0.5;

                    CheckAndSet(0, x1, y1, w1, h);
                    return;
                }
                // For other types the top edge moves and the bottom edge stays put. Dragging 5
                // down gives h1 = h - 5 and y1 = y + 5, so y + h is unchanged. Downward changes
                // get 0.1 added before truncation; upward changes do not.
                if (e.VerticalChange > 0)
                {
                    double h1 = h + (int)e.VerticalChange * -1;
                    double y1 = y + (int)(e.VerticalChange + 0.1);

                    CheckAndSet(0, x, y1, w, h1);
                }
                else
                {
                    double h1 = h + (int)e.VerticalChange * -1;
                    double y1 = y + (int)(e.VerticalChange * 1);

                    CheckAndSet(0, x, y1, w, h1);
                }
            }
            catch { }
        }
        /// <summary>
        /// Bottom edge handle. For type 42 a drag of 10 down gives w + 10, x - 5 and y + 5. For
        /// other types only h changes, so the top edge stays fixed.
        /// </summary>
        private void Thumb2_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                mainWindow.parts.GetPartsLocation(LabelNo, PartsNo, out x, out y, out w, out h);

                if (type == 42)     // vertical barcode
                {
                    double w1 = w + (int)(e.VerticalChange + 0.1);
                    double y1 = y + (int)e.VerticalChange * 0.5;
                    double x1 = x + (int)e.VerticalChange * -0.5;

                    CheckAndSet(0, x1, y1, w1, h);
                    return;
                }
                double h1 = h + (int)(e.VerticalChange + 0.1);
                CheckAndSet(0, x, y, w, h1);

            }
            catch { }
        }

        /// <summary>
        /// Left edge handle. For type 42 a drag of 10 to the right gives h1 = h - 10 and moves both
        /// x and y by (int)(10 * 0.9) = 9.
        /// </summary>
        private void Thumb3_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                mainWindow.parts.GetPartsLocation(LabelNo, PartsNo, out x, out y, out w, out h);

                if (type == 42)     // vertical barcode
                {
                    double h1 = h + (int)e.HorizontalChange * -1;
                    double x1 = x + (int)(e.HorizontalChange * 0.9);
                    double y1 = y + (int)(e.HorizontalChange * 0.9);

                    CheckAndSet(0, x1, y1, w, h1);
                    return;
                }

                // For other types the left edge moves and the right edge stays. w shrinks by the
                // amount x grows, as with the top handle.
                if (e.HorizontalChange > 0)
                {
                    double w1 = w + (int)e.HorizontalChange * -1;
                    double x1 = x + (int)(e.HorizontalChange + 0.1);

                    CheckAndSet(0, x1, y, w1, h);
                }
                else
                {
                    double w1 = w + (int)e.HorizontalChange * -1;
                    double x1 = x + (int)(e.HorizontalChange * 1);

                    CheckAndSet(0, x1, y, w1, h);
                }
            }
            catch { }
        }

        /// <summary>
        /// Right edge handle.
        /// </summary>
        private void Thumb4_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                mainWindow.parts.GetPartsLocation(LabelNo, PartsNo, out x, out y, out w, out h);

                if (type == 42)     // vertical barcode
                {
                    // For type 42 a rightward drag of 10 gives h + 10, x + 5 and y - 5. A leftward
                    // drag of 10 gives h - 10 and moves x and y by 10 times 1.1 in opposite
                    // directions, which truncates to -11 and 11.
                    if (e.HorizontalChange > 0)
                    {
                        double h1 = h + (int)e.HorizontalChange;
                        double x1 = x + (int)(e.HorizontalChange * 0.5);
                        double y1 = y + (int)(e.HorizontalChange * -0.5);

                        CheckAndSet(0, x1, y1, w, h1);
                    }
                    else
                    {
                        double h1 = h + (int)e.HorizontalChange;
                        double x1 = x + (int)(e.HorizontalChange * 1.1);
                        double y1 = y + (int)(e.HorizontalChange * -1.1);

                        CheckAndSet(0, x1, y1, w, h1);
                    }
                    return;
                }

                // For other types only w changes, so the left edge stays fixed.
                double w1 = w + (int)(e.HorizontalChange + 0.1);
                CheckAndSet(0, x, y, w1, h);
            }
            catch { }
        }

        /// <summary>
        /// Shared by the corner handles: it branches on sender, and a sender other than thumb5 to
        /// thumb8 changes nothing. In each branch the corner opposite the dragged one stays fixed.
        /// For thumb5, a drag of (10, 10) gives x + 10, y + 10, w - 10 and h - 10.
        /// </summary>
        private void Thumb5_DragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                mainWindow.parts.GetPartsLocation(LabelNo, PartsNo, out x, out y, out w, out h);
                if (sender == thumb5)
                {
                    double x1 = x + (int)e.HorizontalChange;
                    double y1 = y + (int)e.VerticalChange;
                    double w1 = w + (int)e.HorizontalChange * -1;
                    double h1 = h + (int)e.VerticalChange * -1;
                    CheckAndSet(0, x1, y1, w1, h1);
                }
                else if (sender == thumb6)
                {
                    // thumb6 moves the top and right edges, thumb7 the left and bottom edges, and
                    // thumb8 only grows or shrinks w and h.
                    double y1 = y + (int)e.VerticalChange;
                    double w1 = w + (int)e.HorizontalChange;
                    double h1 = h + (int)e.VerticalChange * -1;
                    CheckAndSet(0, x, y1, w1, h1);
                }
                else if (sender == thumb7)
                {
                    double x1 = x + (int)e.HorizontalChange;
                    double w1 = w + (int)e.HorizontalChange * -1;
                    double h1 = h + (int)e.VerticalChange;
                    CheckAndSet(0, x1, y, w1, h1);
                }
                else if (sender == thumb8)
                {
                    double w1 = w + (int)e.HorizontalChange;
                    double h1 = h + (int)e.VerticalChange;
                    CheckAndSet(0, x, y, w1, h1);
                }
            }
            catch { }
        }

        /// <summary>
        /// Stores a new rectangle for the element and updates the values that depend on it. mode 1
        /// is a move and 0 is a resize. It relies on x, y, w and h holding the values the caller
        /// has just read.
        /// </summary>
        private void CheckAndSet(int mode, double x1, double y1, double w1, double h1)
        {
            try
            {
                // A step with no change returns at once, before the event at the end. A drag step
                // that truncates to zero in every value therefore stores and raises nothing.
                if (x == x1 && y == y1 && w == w1 && h == h1) return;
                // Re-reads type, so the size rules below use the current type even if SetGuide has
                // not run since it changed.
                type = mainWindow.parts.GetPartsType(LabelNo, PartsNo);

                // Negative sizes are clamped to 0 before being stored, while x and y are kept as
                // computed. For example, h 5 with the top edge dragged down 8 gives h1 = -3,
                // stored as 0 at y + 8.
                if (h1 < 0)
                {
                    h1 = 0;
                }
                // The control's own Height and Width are set only for the axis that changed.
                if (h != h1)
                {
                    this.Height = h1;
                }

                if (w1 < 0)
                {
                    w1 = 0;
                }
                if (w != w1)
                {
                    this.Width = w1;
                }

                // The location is stored before the font size is recalculated, so the math
                // below uses the clamped w1 and h1.
                mainWindow.parts.SetPartsLocation(LabelNo, PartsNo, x1, y1, w1, h1);
                // A move (mode 1) keeps the size as it is, so the font size is not recalculated; the
                // event is still raised so listeners redraw.
                if (mode == 1)
                {
                    EventSet(0, 0);
                    return;
                }

                if (type == 31 || type == 32 || type == 33 || type == 36 || type == 57)
                {
                    if (mainWindow.parts.GetIntData(LabelNo, PartsNo, 4) == 0)      //  zoom off
                    {
                        // Data item 14 is read as a count n and floored at 1, so the divisions
                        // below never use zero or a negative divisor.
                        int n = mainWindow.parts.GetIntData(LabelNo, PartsNo, 14);
                        if (n < 1) n = 1;

                        double XPich, YPich, Kaban;
                        // Data item 11 yields three doubles, of which only XPich and YPich are
                        // used. A zero pitch selects the plain division.
                        mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 11, out XPich, out YPich, out Kaban);

                        if (type == 31)     // vertical text
                        {
                            if (XPich != 0 && n > 1)
                            {
                                XPichCal(w1, XPich, n);
                            }
                            else
                            {
                                // With no pitch value or a single line, the font size is just the
                                // width split evenly, for example 120 / 4 = 30.
                                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, w1 / n);
                            }
                        }

                        if (type == 32)     // horizontal text
                        {
                            if (YPich != 0 && n > 1)
                            {
                                YPichCal(h1, YPich, n);
                            }
                            else
                            {
                                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, h1 / n);
                            }
                        }
                        if (type == 33)     // clockwise text
                        {
                            if (XPich != 0 && n > 1)
                            {
                                XPichCal(w1, XPich, n);
                            }
                            else
                            {
                                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, w1 / n);
                            }
                        }
                        if (type == 36)     // symbol
                        {
                            // The symbol takes the full height as data item 5 with no division: h1
                            // = 40 stores 40.
                            mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, h1);
                        }
                        if (type == 57)     // serial number
                        {
                            if (YPich != 0 && n > 1)
                            {
                                YPichCal(h1, YPich, n);
                            }
                            else
                            {
                                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, h1 / n);
                            }
                        }
                    }
                }
            }
            catch { }
            // Runs after the try block, so listeners are notified even when a step above threw and
            // the rest of the update was skipped.
            EventSet(0, 0);

        }

        // ***************************************

        /// <summary>
        /// マウスカーソルの形状を設定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Sets the cursor for the whole drag to match the dragged handle: four-way for thumb0,
            // vertical for thumb1 and thumb2, horizontal for thumb3 and thumb4, and diagonals for
            // the corners. Thumb_MouseEnter repeats the same mapping, so both need changing
            // together.
            if (sender == thumb0)
            {
                this.Cursor = Cursors.SizeAll;
                return;
            }
            if (sender == thumb1)
            {
                this.Cursor = Cursors.SizeNS;
                return;
            }
            if (sender == thumb2)
            {
                this.Cursor = Cursors.SizeNS;
                return;
            }
            if (sender == thumb3)
            {
                this.Cursor = Cursors.SizeWE;
                return;
            }
            if (sender == thumb4)
            {
                this.Cursor = Cursors.SizeWE;
                return;
            }
            if (sender == thumb5)
            {
                this.Cursor = Cursors.SizeNWSE;
                return;
            }
            if (sender == thumb6)
            {
                this.Cursor = Cursors.SizeNESW;
                return;
            }
            if (sender == thumb7)
            {
                this.Cursor = Cursors.SizeNESW;
                return;
            }
            if (sender == thumb8)
            {
                this.Cursor = Cursors.SizeNWSE;
                return;
            }
        }

        /// <summary>
        /// マウスカーソルの形状を設定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Restores the arrow, which SetGuide also sets, replacing the cursor chosen at drag
            // start.
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Shows the same cursor as Thumb_DragStarted when the pointer enters a handle, so the drag
        /// direction shows before the button is pressed. Only Thumb_DragCompleted and SetGuide set
        /// the arrow back.
        /// </summary>
        private void Thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender == thumb0)
            {
                this.Cursor = Cursors.SizeAll;
                return;
            }
            if (sender == thumb1)
            {
                this.Cursor = Cursors.SizeNS;
                return;
            }
            if (sender == thumb2)
            {
                this.Cursor = Cursors.SizeNS;
                return;
            }
            if (sender == thumb3)
            {
                this.Cursor = Cursors.SizeWE;
                return;
            }
            if (sender == thumb4)
            {
                this.Cursor = Cursors.SizeWE;
                return;
            }
            if (sender == thumb5)
            {
                this.Cursor = Cursors.SizeNWSE;
                return;
            }
            if (sender == thumb6)
            {
                this.Cursor = Cursors.SizeNESW;
                return;
            }
            if (sender == thumb7)
            {
                this.Cursor = Cursors.SizeNESW;
                return;
            }
            if (sender == thumb8)
            {
                this.Cursor = Cursors.SizeNWSE;
                return;
            }
        }

        /// <summary>
        /// Steps the size stored at data item 5 up or down until the computed total width just
        /// passes w1. The direction comes from comparing the old width w with w1. CheckAndSet calls
        /// it only with n above 1 and a nonzero pitch.
        /// </summary>
        void XPichCal(double w1, double xPich, int n)
        {
            // With n at 1 or less nothing is changed here, so the n == 1 branch below never runs
            // and the caller's w1 / n path sets the font size instead.
            if (n <= 1) return;
            try
            {
                // The search starts from the current stored size, so each drag step adjusts from
                // where the previous one ended.
                double fontSize = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);
                if (n == 1)
                {
                    mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, w);
                    return;
                }
                double w2;
                // Equal widths take the raising branch.
                if (w > w1)
                {
                    // Lowers the size in steps of 0.1 until the computed total width w2 = size * (1
                    // + xPich * 0.3) * (n - 1) + size drops below w1. Example: size 2.0, xPich 1, n
                    // 3 gives 2.0 * 1.3 * 2 + 2.0 = 7.2.
                    for (int i = 0; i < 100; i++)
                    {
                        // Shrinking example: w1 = 7, size 2.0, xPich 1 and n 3. One step gives 1.9
                        // * 1.3 * 2 + 1.9 = 6.84, which is below 7, so 1.9 is stored.
                        fontSize = fontSize - 0.1;
                        w2 = fontSize * (1 + xPich * 0.3) * (n - 1) + fontSize;
                        if (w1 > w2) break;
                    }
                }

                else
                {
                    // Raises the size in 0.1 steps until w2 exceeds w1; after 100 steps the size has
                    // changed by at most 10 and the loop stops even if w1 is not reached.
                    for (int i = 0; i < 100; i++)
                    {
                        fontSize = fontSize + 0.1;
                        w2 = fontSize * (1 + xPich * 0.3) * (n - 1) + fontSize;
                        if (w1 < w2) break;
                    }
                }
                // If 100 steps pass without crossing w1, the value after the last step is stored
                // as it is.
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, fontSize);
            }
            catch { }
        }

        /// <summary>
        /// Uses the same stepped search as XPichCal, applied to height. h against h1 chooses the
        /// direction, and the local w2 holds the computed total height.
        /// </summary>
        void YPichCal(double h1, double yPich, int n)
        {
            if (n <= 1) return;
            try
            {

                double fontSize = mainWindow.parts.GetDoubleData(LabelNo, PartsNo, 5);
                if (n == 1)
                {
                    mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, w);
                    return;
                }
                double w2;
                if (h > h1)
                {
                    for (int i = 0; i < 100; i++)
                    {
                        fontSize = fontSize - 0.1;
                        w2 = fontSize * (1 + yPich * 0.3) * (n - 1) + fontSize;
                        if (h1 > w2) break;
                    }
                }

                else
                {
                    // Growing example: h1 = 30, size 4.0, yPich 0.5 and n 5 give w2 = size * 1.15
                    // * 4 + size = 5.6 * size. The loop stops at 5.4 after 14 steps, since 5.3
                    // gives 29.68 and 5.4 gives 30.24.
                    for (int i = 0; i < 100; i++)
                    {
                        fontSize = fontSize + 0.1;
                        w2 = fontSize * (1 + yPich * 0.3) * (n - 1) + fontSize;
                        if (h1 < w2) break;
                    }
                }
                mainWindow.parts.SetDoubleData(LabelNo, PartsNo, 5, fontSize);
            }
            catch { }
        }

        /// <summary>
        /// Context menu commands forward to mainWindow.mainWnd3 and apply only while the control is
        /// visible. Copy, delete and save also need a part number of at least 1, as the Delete key
        /// does.
        /// </summary>
        private void MenuItem_PartsCopy_Click(object sender, RoutedEventArgs e)
        {
            if (this.Visibility != Visibility.Visible) return;
            if (PartsNo < 1) return;
            mainWindow.mainWnd3.PartsCopy(PartsNo);
        }
        /// <summary>
        /// Paste skips the lower-bound check and passes whatever PartsNo holds, including values
        /// below 1.
        /// </summary>
        private void MenuItem_PartsPaste_Click(object sender, RoutedEventArgs e)
        {
            if (this.Visibility != Visibility.Visible) return;
            mainWindow.mainWnd3.PartsPaste(PartsNo);
        }
        private void MenuItem_PartsDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.Visibility != Visibility.Visible) return;
            if (PartsNo < 1) return;
            mainWindow.mainWnd3.PartsDel(PartsNo);
        }

        /// <summary>
        /// Down, up, bottom and top each forward PartsNo to the matching mainWnd3 command, also
        /// without the lower-bound check.
        /// </summary>
        private void MenuItem_PartsDown_Click(object sender, RoutedEventArgs e)
        {
            if (this.Visibility != Visibility.Visible) return;
            mainWindow.mainWnd3.PartsDown(PartsNo);
        }
        private void MenuItem_PartsUp_Click(object sender, RoutedEventArgs e)
        {
            if (this.Visibility != Visibility.Visible) return;
            mainWindow.mainWnd3.PartsUp(PartsNo);
        }

        private void MenuItem_PartsBottom_Click(object sender, RoutedEventArgs e)
        {
            if (this.Visibility != Visibility.Visible) return;
            mainWindow.mainWnd3.PartsBottom(PartsNo);
        }
        private void MenuItem_PartsTop_Click(object sender, RoutedEventArgs e)
        {
            if (this.Visibility != Visibility.Visible) return;
            mainWindow.mainWnd3.PartsTop(PartsNo);
        }

        /// <summary>
        /// Load takes no part number, so it needs only the visibility check.
        /// </summary>
        private void MenuItem_PartsLoad_Click(object sender, RoutedEventArgs e)
        {
            if (this.Visibility != Visibility.Visible) return;
            mainWindow.mainWnd3.PartsLoad();
        }
        private void MenuItem_PartsSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.Visibility != Visibility.Visible) return;
            if (PartsNo < 1) return;
            mainWindow.mainWnd3.PartsSave(PartsNo);
        }
    }
}
