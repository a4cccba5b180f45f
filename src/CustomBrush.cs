/*
 * Turns a comma-separated brush description into a WPF brush. SetData resets its parsed fields to
 * defaults, overwrites them from the text when there are at least six fields, converts both color
 * names, and builds a solid, vertical linear, horizontal linear or radial gradient brush from the
 * type code. The last parsed t stays in the instance, so GetOpacity reports it after SetData, and
 * each call builds a new brush object.
 */
using System.Windows;
using System.Windows.Media;

public class CustomBrush
{
    Color color1;
    Color color2;

    Brush br1;
    LinearGradientBrush br2;
    RadialGradientBrush br3;

    int type=1;
    string colorName1 = "Black";
    string colorName2 = "Green";
    double x = 0.5;
    double y = 0.5;
    double t = 1;
    public BrushConverter brushConverter = new BrushConverter();

    public CustomBrush()
    {
    }
    
    /// <summary>
    /// Expects "type,color1,color2,x,y,t". With fewer than six fields the defaults give a solid
    /// Black brush. A number field that fails to parse becomes 0, so an unreadable type falls
    /// through to null.
    /// </summary>
    public Brush SetData(string data)
    {
        type = 1;
        colorName1 = "Black";
        colorName2 = "Green";
        x = 0.5;
        y = 0.5;
        t = 1;

        string[] c = data.Split(new char[] { ',' });
        if(c.Length>=6)
        {
            int.TryParse(c[0], out type);
            colorName1 = c[1];
            colorName2 = c[2];
            double.TryParse(c[3], out x);
            double.TryParse(c[4], out y);
            double.TryParse(c[5], out t);
        }

        // Both names are converted even when only color1 is used, and a name the converter does
        // not recognize makes the call throw.
        color1 = (Color)ColorConverter.ConvertFromString(colorName1);
        color2 = (Color)ColorConverter.ConvertFromString(colorName2);

        if(type==1)
        {
            br1 = new SolidColorBrush(color1);
            return br1;
        }
        if (type == 2)
        {
            if (y == 1)
            {
                br1 = new SolidColorBrush(color1);
                return br1;
            }
            else
            {
                // Maps y onto the span the gradient covers: y=0.3 gives 0 to 0.6 and y=0.8 gives
                // 0.6 to 1, so a larger y pushes the blend downward.
                double sy = 0;
                double ey = 1;
                if (y <= 0.5)
                {
                    sy = 0;
                    ey = y * 2;
                }
                else
                {
                    sy = (y - 0.5) * 2;
                    ey = 1;
                }

                br2 = new LinearGradientBrush();
                br2.StartPoint = new Point(0.5, sy);  // 上下
                br2.EndPoint = new Point(0.5, ey);
                br2.GradientStops.Add(new GradientStop(color1, 0.0));
                br2.GradientStops.Add(new GradientStop(color2, 1.0));
                return br2;
            }
        }
        if (type == 3)
        {
            if (x == 1)
            {
                br1 = new SolidColorBrush(color1);
                return br1;
            }
            else
            {
                double sx = 0;
                double ex = 1;
                if (x <= 0.5)
                {
                    sx = 0;
                    ex = x * 2;
                }
                else
                {
                    sx = (x - 0.5) * 2;
                    ex = 1;
                }

                br2 = new LinearGradientBrush();
                br2.StartPoint = new Point(sx,0.5);  // 左右
                br2.EndPoint = new Point(ex, 0.5);
                br2.GradientStops.Add(new GradientStop(color1, 0.0));
                br2.GradientStops.Add(new GradientStop(color2, 1.0));
                return br2;
            }
        }
        if (type == 4)
        {
            br3 = new RadialGradientBrush();
            // The parsed x and y move only the focal point, while the center stays fixed in the
            // middle of the shape.
            br3.GradientOrigin = new Point(x, y);
            br3.Center = new Point(0.5, 0.5);
            br3.GradientStops.Add(new GradientStop(color1, 0.0));
            br3.GradientStops.Add(new GradientStop(color2, 1.0));
            return br3;
        }
        // Any type code other than 1 to 4, including 0 from a failed parse, yields null.
        return null;
    }
    public double GetOpacity()
    {
        return t;
    }
}
