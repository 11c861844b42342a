/*
 * Renders a vertical bar chart as an HTML table inside a sized, colored div. Values and Dates are
 * parallel lists matched by index. Render first scans Values for the maximum and the total, then
 * writes three rows. The first row holds the total and one grid cell per value, the second holds
 * bars scaled against the maximum, and the third holds axis labels taken from ValuesText or, if
 * that is unset, from the Mondays in Dates. Attribute calls queue on the writer and apply to the
 * next RenderBeginTag, and each RenderEndTag closes the most recently opened tag, so the order of
 * calls fixes the nesting of the markup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

namespace Mirilix.Studio.WebControls
{
    [
        ToolboxData("<{0}:BarChartX runat=server></{0}:BarChartX>")
    ]

    public class BarChartX : WebControl, INamingContainer
    {
        /// <summary>
        /// _backgroundColor fills the outer div, _barColor fills the bars and colors the label
        /// text, and _chartGridColor draws the cell borders.
        /// </summary>
        Color _backgroundColor = Color.LightGray;
        Color _weekColor = Color.FromArgb(110, 182, 219);
        Color _barColor = Color.FromArgb(26, 135, 213);
        Color _chartGridColor = Color.FromArgb(231, 231, 231);

        /// <summary>
        /// ChartHeight sets each bar cell's height, and the bars scale into that height less 15 px
        /// for the value label; a ChartWidth of 0 makes the chart fill its container.
        /// </summary>
        int _chartHeight = 200;
        int _chartWidth = 400;
        int _barWidth = 5;
        /// <summary>
        /// Chooses whether Monday labels show the abbreviated month and day or only a blank.
        /// </summary>
        bool _displayMonths = true;


        public Color BackgroundColor { get { return _backgroundColor; } set { _backgroundColor = value; } }
        public Color WeekColor { get { return _weekColor; } set { _weekColor = value; } }
        public Color BarColor { get { return _barColor; } set { _barColor = value; } }
        public Color ChartGridColor { get { return _chartGridColor; } set { _chartGridColor = value; } }

        public int ChartHeight { get { return _chartHeight; } set { _chartHeight = value; } }
        public int ChartWidth { get { return _chartWidth; } set { _chartWidth = value; } }
        public int BarWidth { get { return _barWidth; } set { _barWidth = value; } }


        /// <summary>
        /// Optional per-column labels; when set, Render writes ValuesText[i] under column i instead
        /// of a date label, so it needs an entry for each value.
        /// </summary>
        List<string> valuesText;
        public List<string> ValuesText { get { return valuesText; } set { valuesText = value; } }


        List<DateTime> dates;
        /// <summary>
        /// On the first read while unset, the getter fills three sample dates (two days ago,
        /// yesterday, today) so an unbound control still renders; assigning null brings the samples
        /// back on the next read.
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
        /// <summary>
        /// Lazily filled with the sample values 5, 15 and 10, which match the three sample dates by
        /// index.
        /// </summary>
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

            // maxValue starts at 0, so for an empty list or all-negative values it stays 0 and the
            // bar scale divides by 1.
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
            // A width of 0 means no fixed size, and the div then stretches to 100% of its
            // container.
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



            #region Render horizontal grid

            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            // This attribute is queued after the Tr has opened, so it lands on the Td below and
            // gives the total cell its bottom grid line.
            writer.AddAttribute(HtmlTextWriterAttribute.Style, "border-bottom: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColor) + ";");
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Arial");
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "11px");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            // The header cell shows the sum of all values, e.g. 30 for the samples 5, 15 and 10.
            writer.Write(sumValues);
            writer.RenderEndTag();
            writer.RenderEndTag();

            for (int i = 0; i < numValues; i++)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                // This style is queued after the Td has opened, so the left and bottom grid lines
                // go on the inner div rather than on the cell.
                writer.AddAttribute(HtmlTextWriterAttribute.Style, "border-left: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColor) + "; border-bottom: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColor) + ";");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                writer.Write(" ");
                writer.RenderEndTag();
                writer.RenderEndTag();
            }

            writer.RenderEndTag();

            #endregion



            #region Render values
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            // The empty leading cell keeps the bar columns under the header row's grid cells, one
            // column per value.
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            writer.RenderEndTag();

            // Get the height available for the chart (minus the height of the labels)
            int labelsHeight = 15;
            // 15 px are reserved for the numeric label above each bar, so with the default
            // ChartHeight of 200 the bars scale into 185 px.
            int chartHeightForValues = ChartHeight - labelsHeight;

            for (int i = 0; i < numValues; i++)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Height, ChartHeight + "px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");
                writer.RenderBeginTag(HtmlTextWriterTag.Td);

                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, ChartHeight + "px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingLeft, "5px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.PaddingRight, "5px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");

                writer.RenderBeginTag(HtmlTextWriterTag.Div);


                // calc the bar height
                int valueHeight = (int)(chartHeightForValues * Values[i] / (maxValue + 1));


                // valueHeight above scales each value against maxValue + 1. With the samples (max
                // 15, divisor 16), a value of 15 gives 185 * 15 / 16 = 173.4, truncated to 173 px,
                // and 5 gives 57 px. The + 1 keeps even the largest bar below the full 185 px and
                // makes the divisor 1 when all values are 0. This spacer takes the leftover height
                // (12 px for the 15), which pushes the label and the bar to the bottom of the
                // cell.
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, this._barWidth + "px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, (chartHeightForValues - valueHeight) + "px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, "0 auto");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                writer.RenderEndTag();


                // Make the value label wider than the bar so its text doesn't wrap
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, this._barWidth * 3 + "px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, labelsHeight + "px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Arial");
                writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "8.5px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, "0 auto");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                // The cast truncates toward zero, so 7.9 shows as 7; the tooltip below keeps the
                // full value.
                writer.Write((int)Values[i]);
                writer.RenderEndTag();


                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, this._barWidth + "px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(this._barColor));
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, valueHeight + "px");

                // The tooltip pairs the value with the date at the same index, e.g. "15: "
                // followed by the current culture's short date; without a date at that index it
                // shows only the value.
                if (Dates != null && Dates.Count > i)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Title, Values[i] + ": " + Dates[i].ToShortDateString());
                }
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Title, String.Format("{0}", Values[i]));
                }
                

                writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, "0 auto");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                writer.RenderEndTag();


                // Closes the column's div, then its Td.
                writer.RenderEndTag();

                writer.RenderEndTag();
            }

            writer.RenderEndTag();


            #endregion









            #region Render labels
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // The leading label cell sits under the total column and carries the same top grid
            // line as the value columns.
            writer.AddAttribute(HtmlTextWriterAttribute.Style, "border-left: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColor) + "; border-top: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColor) + ";");
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Arial");
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "11px");
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "bold");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "5px");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.Write(" ");
            writer.RenderEndTag();
            writer.RenderEndTag();

            for (int i = 0; i < numValues; i++)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Td);

                writer.AddAttribute(HtmlTextWriterAttribute.Style, "border-left: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColor) + "; border-top: 1px solid " + System.Drawing.ColorTranslator.ToHtml(this._chartGridColor) + ";");

                writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "Arial");
                writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "11px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "bold");
                writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, "center");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "5px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Color, System.Drawing.ColorTranslator.ToHtml(this._barColor));

                writer.RenderBeginTag(HtmlTextWriterTag.Div);

                // When ValuesText is set, it takes precedence over dates for every column.
                if(this.ValuesText != null)
                {
                    writer.Write(ValuesText[i]);
                }
                else
                {
                    DateTime d = this.Dates[i];
                    // Only Mondays get a date label, which gives one tick per week; other days
                    // write a single space.
                    if (d.DayOfWeek == DayOfWeek.Monday)
                    {
                        if (_displayMonths)
                        {
                            string monthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(this.Dates[i].Month);
                            // The first three letters of the culture's month name run straight
                            // into the day number with no separator, e.g. "Mar" and 4 give "Mar4".
                            string str = monthName.Substring(0, 3) + "" + this.Dates[i].Day;
                            writer.Write(str);
                        }
                        else
                        {
                            writer.Write(" ");
                        }
                    }
                    else
                    {
                        writer.Write(" ");
                    }
                }

                writer.RenderEndTag();

                writer.RenderEndTag();
            }

            writer.RenderEndTag();

            #endregion


            // Closes the table, and the next call closes the outer div opened first.
            writer.RenderEndTag();


            writer.RenderEndTag();

        }


    }






}
