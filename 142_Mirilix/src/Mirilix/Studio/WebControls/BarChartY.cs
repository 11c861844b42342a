/*
 * Renders a horizontal bar chart as an HTML table inside a sized, colored div, with one table row
 * per value. Values and Dates are parallel lists read by the same index, and Render needs a date
 * for every value because each row's first cell spells that date out. Render scans Values for the
 * maximum first. For each index it then writes a right-aligned date cell and a cell holding a bar,
 * whose width is a percentage of the maximum, followed by the value as text. Attribute calls queue
 * for the next RenderBeginTag, so each one must come before the tag it targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Globalization;

namespace Mirilix.Studio.WebControls
{
    [ToolboxData("<{0}:BarChartY runat=server></{0}:BarChartY>")]

    public class BarChartY : WebControl, INamingContainer
    {
        Color _backgroundColor = Color.LightGray;
        Color _barColor = Color.FromArgb(26, 135, 213);
        Color _chartGridColor = Color.FromArgb(231, 231, 231);
        /// <summary>
        /// The header color draws the top border of the first row and the right border of each date
        /// cell.
        /// </summary>
        Color _chartGridColorHeader = Color.FromArgb(153, 153, 153);

        int _chartHeight = 200;
        int _chartWidth = 400;
        /// <summary>
        /// Bars run horizontally, so this value sets the bar's thickness (its CSS height) rather
        /// than its length.
        /// </summary>
        int _barWidth = 13;


        public Color BackgroundColor { get { return _backgroundColor; } set { _backgroundColor = value; } }
        public Color BarColor { get { return _barColor; } set { _barColor = value; } }
        public Color ChartGridColor { get { return _chartGridColor; } set { _chartGridColor = value; } }
        public Color ChartGridColorHeader { get { return _chartGridColorHeader; } set { _chartGridColorHeader = value; } }

        public int ChartHeight { get { return _chartHeight; } set { _chartHeight = value; } }
        public int ChartWidth { get { return _chartWidth; } set { _chartWidth = value; } }
        public int BarWidth { get { return _barWidth; } set { _barWidth = value; } }


        List<DateTime> dates;
        /// <summary>
        /// Lazily filled with three sample dates ending today, which pair with the sample Values by
        /// index.
        /// </summary>
        public List<DateTime> Dates
        {
            get
            {
                // see if it's empty, if so initialize it
                if (dates == null)
                {
                    dates = new List<DateTime>();

                    dates.Add(DateTime.Today.AddDays(-2));
                    dates.Add(DateTime.Today.AddDays(-1));
                    dates.Add(DateTime.Today);
                }


                return dates;
            }

            set
            {
                dates = value;
            }
        }


        List<double> values;
        public List<double> Values
        {
            get
            {
                // see if it's empty, if so initialize it
                if (values == null)
                {
                    values = new List<double>();

                    values.Add(5);
                    values.Add(15);
                    values.Add(10);
                }

                return values;
            }

            set
            {
                values = value;
            }
        }




        protected override void Render(HtmlTextWriter writer)
        {
            // Only maxValue feeds the bar scale; it stays 0 for an empty list, which leaves the
            // divisor at 1.
            int numValues = Values.Count();

            // Get maximum value and sum of all values
            double maxValue = 0;
            double sumValues = 0;
            for (int i = 0; i < numValues; i++)
            {
                if (maxValue < Values[i])
                {
                    maxValue = Values[i];
                }

                sumValues += Values[i];
            }




            #region Render main table
            // A ChartWidth of 0 lets the chart fill its container.
            if (ChartWidth != 0)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, ChartWidth + "px");
            }
            else
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            }

            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(this._backgroundColor));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);



            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            #endregion





            #region Render chart
            // Only the first row gets a top border in the header color; later rows reset it to
            // empty, so the line is drawn once along the top.
            string borderBack = "";
            for (int i = 0; i < numValues; i++)
            {
                if (i == 0)
                {
                    borderBack = "border-top: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColorHeader) + ";";
                }
                else
                {
                    borderBack = "";
                }


                #region Render graph row
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                writer.AddAttribute(HtmlTextWriterAttribute.Width, "100%");
                // This attribute is queued after the Tr has opened, so it styles the date Td
                // opened below.
                writer.AddAttribute(HtmlTextWriterAttribute.Style, "border-left: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColor) + "; border-right: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColorHeader) + "; " + borderBack);





                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingTop, "5px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingBottom, "5px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "right");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);




                writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Arial");
                writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.5px");
                // The fixed 120 px width keeps the bar cells lined up from row to row.
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "120px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight, "5px");



                writer.RenderBeginTag(HtmlTextWriterTag.Div);


                System.Globalization.DateTimeFormatInfo dfi = CultureInfo.CurrentCulture.DateTimeFormat;

                string monthStr = dfi.GetMonthName(Dates[i].Month);
                // The weekday comes from the enum name, so it is not localized, while the month
                // name follows the current culture; the text reads weekday, month, day, year.
                string dayOfWeek = Dates[i].DayOfWeek.ToString();

                string dateText = dayOfWeek.ToString() + ", " + monthStr + " " + Dates[i].Day + ", " + Dates[i].Year;
                writer.Write(dateText);

                writer.RenderEndTag();
                writer.RenderEndTag();
                #endregion




                #region Render bar row
                // The bar cell uses the ordinary grid color on both sides and repeats the first
                // row's top border.
                writer.AddAttribute(HtmlTextWriterAttribute.Style, "border-left: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColor) + "; border-right: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColor) + "; " + borderBack);


                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingTop, "5px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingBottom, "5px");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);



                // Each bar gets a width in percent of 80 * value / (max + 1). With the samples
                // (max 15, divisor 16), 15 gives 1200 / 16 = 75%, 10 gives 50% and 5 gives 25%, so
                // no bar reaches 80%.
                double barWidthRatio = 80 * Values[i];

                double barWidth = barWidthRatio / (maxValue + 1);


                // InvariantCulture keeps the decimal point a dot (e.g. 37.5%) even in cultures
                // that write a comma, which would break the CSS value.
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, barWidth.ToString(CultureInfo.InvariantCulture) + "%");
                writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(this._barColor));
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, this._barWidth + "px");



                // A fixed-color bottom border, independent of BarColor, underlines each bar.
                writer.AddStyleAttribute("border-bottom", "1px solid #005CA3");

                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                writer.Write(" ");
                writer.RenderEndTag();




                writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Arial");
                writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.5px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingLeft, "5px");


                writer.RenderBeginTag(HtmlTextWriterTag.Span);

                string valueText = "";
                // The cast truncates the value toward zero, so 7.9 shows as 7.
                valueText = ((int)Values[i]).ToString();

                
                writer.Write(valueText);
                writer.RenderEndTag();
                #endregion


               






                // Closes the bar cell, then the row.
                writer.RenderEndTag();

                writer.RenderEndTag();
            }

            writer.RenderEndTag();


            #endregion


            writer.RenderEndTag();

        }


    }






}
