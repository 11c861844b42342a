/*
 * Builds a two-stop gradient brush whose direction follows two dragged points, expressed relative
 * to a fixed rectangle given at construction. Convert expects x1, x2, y1, y2 and a template brush,
 * in that order. It also writes corner endpoints back into the template brush passed in.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public class MultiGradientConverter : IMultiValueConverter
    {
        private Rect m_oRect;

        public MultiGradientConverter(Rect pRect)
        {
            this.m_oRect = pRect;
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double xold = (double)values[0];
            double xnew = (double)values[1];
            double yold = (double)values[2];
            double ynew = (double)values[3];
            LinearGradientBrush base_brush = values[4] as LinearGradientBrush;
            LinearGradientBrush ret = new LinearGradientBrush();

            // First, see which diretcion the gradient goes in by comparing x and y values.
            int xmax = 0;
            int xmin = 0;
            int ymax = 0;
            int ymin = 0;
            // On each axis the start coordinate is 1 when the old value exceeds the new one. For
            // example, xold 80 and xnew 20 give a start x of 1 and an end x of 0.
            if (xold > xnew)
            {
                xmax = 1;
            }
            else
            {
                xmin = 1;
            }
            if (yold > ynew)
            {
                ymax = 1;
            }
            else
            {
                ymin = 1;
            }
            base_brush.StartPoint = new Point(xmax, ymax);
            base_brush.EndPoint = new Point(xmin, ymin);

            // Now create the actual brush
            ret.GradientStops.Add(new GradientStop(base_brush.GradientStops[0].Color, 0.0));
            ret.GradientStops.Add(new GradientStop(base_brush.GradientStops[1].Color, 1.0));
            // Converts absolute to relative coordinates: with rect (10,10,100,50), xold 20 and
            // yold 35 give (0.1, 0.5). A rectangle with zero width or height divides by zero here.
            ret.StartPoint = new Point((xold - this.m_oRect.X) / this.m_oRect.Width, (yold - this.m_oRect.Y) / this.m_oRect.Height);
            ret.EndPoint = new Point((xnew - this.m_oRect.X) / this.m_oRect.Width, (ynew - this.m_oRect.Y) / this.m_oRect.Height);
            return ret;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
