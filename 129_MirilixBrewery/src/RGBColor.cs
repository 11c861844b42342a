/*
 * Holds a colour as three doubles. The int constructor unpacks a packed integer with red in the
 * low byte, green in the next and blue in the third, each scaled by 255. The other constructors
 * pass each component through Utilities.ZeroToOne. PdfArrayStr and ArrayStr format the values in
 * red, green, blue order.
 */
using System;

namespace Mirilix.Brewery
{
    public class RGBColor
    {
        public double Red;
        public double Green;
        public double Blue;

        public void ColorToRGB(int Color)
        {
            // Each byte is masked, shifted down by division and scaled. For 0x0000FF00, red is 0
            // and green is 65280/256/255 = 1.0. Bits above 0x00FFFFFF are ignored.
            Red = (((Color) & 0x000000FF)) / 255.0;
            Green = (((Color) & 0x0000FF00)) / 256.0 / 255.0;
            Blue = (((Color) & 0x00FF0000)) / 65536.0 / 255.0;
        }

        public RGBColor(int pColor)
        {
            this.ColorToRGB(pColor);
        }

        public RGBColor(String pRed, String pGreen, String pBlue)
        {
            this.Red = Utilities.ZeroToOne(pRed);
            this.Green = Utilities.ZeroToOne(pGreen);
            this.Blue = Utilities.ZeroToOne(pBlue);
        }

        public RGBColor(double pRed, double pGreen, double pBlue)
        {
            this.Red = Utilities.ZeroToOne(pRed);
            this.Green = Utilities.ZeroToOne(pGreen);
            this.Blue = Utilities.ZeroToOne(pBlue);
        }

        public String PdfArrayStr()
        {
            return Utilities.PdfArrayStr(new object[] { Red, Green, Blue });
        }

        public String ArrayStr()
        {
            return Utilities.ArrayStr(new object[] { Red, Green, Blue });
        }
    }
}
