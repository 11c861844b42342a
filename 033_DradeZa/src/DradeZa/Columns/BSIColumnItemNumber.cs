/*
 * Defines a number column with optional minimum and maximum limits stored in bua under "Min" and
 * "Max". Whether a limit is present is shown only by whether its key exists, because the getters
 * return 0 for a missing limit. Each source (XML, dictionary or setters) parses the value as a
 * decimal and stores it as a single-precision PDFNumber, so a value with more digits than a float
 * holds is rounded.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using DradeZa.PDFTypes;

namespace DradeZa.Columns
{
    public class BSIColumnItemNumber : BSIColumnItemNumeric
    {
        internal BSIColumnItemNumber(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex) : base(pColumns, pDict, pRealIndex)
        {
        }

        internal BSIColumnItemNumber(BSIColumns pColumns, XmlNode pXmlNode) : base(pColumns, pXmlNode)
        {
            decimal limitValue;
            // The indexer looks up a direct child element named Min; text that does not parse as a
            // decimal in the current culture leaves the limit unset.
            XmlNode minNode = pXmlNode["Min"];
            if (minNode != null && decimal.TryParse(minNode.InnerText, out limitValue))
            {
                bua["Min"] = new PDFNumber(Decimal.ToSingle(limitValue));
            }
            XmlNode maxNode = pXmlNode["Max"];
            if (maxNode != null && decimal.TryParse(maxNode.InnerText, out limitValue))
            {
                bua["Max"] = new PDFNumber(Decimal.ToSingle(limitValue));
            }
        }

        internal override void SaveToXml(XmlTextWriter pXmlTextWriter)
        {
            base.SaveToXml(pXmlTextWriter);

            if (HasMin)
            {
                // Min.ToString uses the current culture, the same culture decimal.TryParse uses
                // when the file is read back.
                pXmlTextWriter.WriteElementString("Min", Min.ToString());
            }
            if (HasMax)
            {
                pXmlTextWriter.WriteElementString("Max", Max.ToString());
            }
        }

        protected override void GetData(Dictionary<string, string> pData)
        {
            base.GetData(pData);

            if (HasMin)
            {
                pData["Min"] = Min.ToString();
            }
            if (HasMax)
            {
                pData["Max"] = Max.ToString();
            }
        }

        /// <summary>
        /// A missing or unparsable Min or Max removes that limit, so SetData always replaces both
        /// limits instead of merging them.
        /// </summary>
        protected internal override void SetData(Dictionary<string, string> pData)
        {
            base.SetData(pData);

            string minStr;
            if (pData.TryGetValue("Min", out minStr))
            {
                decimal minValue;
                if (decimal.TryParse(minStr, out minValue))
                {
                    bua["Min"] = new PDFNumber(Decimal.ToSingle(minValue));
                }
                else
                {
                    bua.Remove("Min");
                }
            }
            else
            {
                bua.Remove("Min");
            }

            string maxStr;
            if (pData.TryGetValue("Max", out maxStr))
            {
                decimal maxValue;
                if (decimal.TryParse(maxStr, out maxValue))
                {
                    bua["Max"] = new PDFNumber(Decimal.ToSingle(maxValue));
                }
                else
                {
                    bua.Remove("Max");
                }
            }
            else
            {
                bua.Remove("Max");
            }
        }

        internal override string Subtype { get { return "Number"; } }
        internal override Columns.BSIColumnItem.BSIColumnItemType Type { get { return BSIColumnItemType.Number; } }

        public bool HasMin
        {
            get
            {
                return bua.ContainsKey("Min");
            }
        }

        public void ClearMin()
        {
            m_oColumns.docInternal.Edit();

            bua.Remove("Min");
        }

        /// <summary>
        /// Returns 0 when no minimum is stored; HasMin tells an unset limit from a real limit of 0.
        /// </summary>
        public decimal Min
        {
            get
            {
                PDFNumber min = bua["Min"] as PDFNumber;
                if (min != null)
                {
                    return min.ToDecimal();
                }

                return new decimal(0);
            }
            set
            {
                m_oColumns.docInternal.Edit();

                bua["Min"] = new PDFNumber(Decimal.ToSingle(value));
            }
        }

        public bool HasMax
        {
            get
            {
                return bua.ContainsKey("Max");
            }
        }

        public void ClearMax()
        {
            m_oColumns.docInternal.Edit();

            bua.Remove("Max");
        }

        /// <summary>
        /// Returns 0 when no maximum is stored; HasMax tells an unset limit from a real limit of 0.
        /// </summary>
        public decimal Max
        {
            get
            {
                PDFNumber max = bua["Max"] as PDFNumber;
                if (max != null)
                {
                    return max.ToDecimal();
                }

                return new decimal(0);
            }
            set
            {
                m_oColumns.docInternal.Edit();

                bua["Max"] = new PDFNumber(Decimal.ToSingle(value));
            }
        }
    }
}
