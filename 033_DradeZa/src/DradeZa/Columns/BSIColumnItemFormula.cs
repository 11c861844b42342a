/*
 * Defines a formula column that stores an expression string in bua and parses it on demand into an
 * ExpressionEvaluator. The evaluator is built lazily on first access to Evaluator, and Init clears
 * it so the next access reparses. Every path that changes the expression (the XML constructor,
 * SetData and the Expression setter) calls Init afterwards. A parse error is reported and recorded
 * in m_bInvalid rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Util;

namespace DradeZa.Columns
{
    public class BSIColumnItemFormula : BSIColumnItemNumeric
    {
        /// <summary>
        /// Cached evaluator; null means the expression has not been parsed since the last change.
        /// </summary>
        private ExpressionEvaluator m_oEvaluator;
        /// <summary>
        /// Set only when Evaluator parses the expression, so InvalidExpression reads false until
        /// Evaluator has been accessed at least once after a change.
        /// </summary>
        private bool m_bInvalid;

        internal BSIColumnItemFormula(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex) : base (pColumns, pDict, pRealIndex)
        {
            Init();
        }

        internal BSIColumnItemFormula(BSIColumns pColumns, XmlNode pXmlNode) : base (pColumns, pXmlNode)
        {
            XmlNode expressionNode = pXmlNode.SelectSingleNode("Expression");
            if (expressionNode != null)
            {
                // An Expression element with no text yields an empty expression.
                bua["Expression"] = new PDFString(expressionNode.InnerText);
            }

            Init();
        }

        internal override void SaveToXml(XmlTextWriter pXmlTextWriter)
        {
            base.SaveToXml(pXmlTextWriter);

            pXmlTextWriter.WriteElementString("Expression", Expression);
        }

        protected override void GetData(Dictionary<string, string> pData)
        {
            base.GetData(pData);

            pData.Add("Expression", Expression);
        }

        protected internal override void SetData(Dictionary<string, string> pData)
        {
            base.SetData(pData);

            string expressionStr;
            // A missing Expression key keeps the current expression, but Init still discards the
            // cached evaluator.
            if (pData.TryGetValue("Expression", out expressionStr))
            {
                bua["Expression"] = new PDFString(expressionStr);
            }

            Init();
        }

        internal override string Subtype { get { return "Formula"; } }
        internal override Columns.BSIColumnItem.BSIColumnItemType Type { get { return BSIColumnItemType.Formula; } }

        public string Expression
        {
            get
            {
                PDFString str = bua["Expression"] as PDFString;
                if (str != null)
                {
                    return str.Value;
                }

                return string.Empty; 
            }
            set
            {
                m_oColumns.docInternal.Edit();

                bua["Expression"] = new PDFString(value);

                Init();
            }
        }

        /// <summary>
        /// On a parse failure the exception goes to PDFUtil.Report.Err and the evaluator is still
        /// cached and returned, so later accesses do not parse again until Init runs.
        /// </summary>
        public ExpressionEvaluator Evaluator
        {
            get 
            {
                if (m_oEvaluator == null)
                {
                    m_oEvaluator = new ExpressionEvaluator();
                    try
                    {
                        m_oEvaluator.Parse(Expression, false);
                        m_bInvalid = false;
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                        m_bInvalid = true;
                    }
                }

                return m_oEvaluator;
            }
        }

        void Init()
        {
            m_oEvaluator = null;
            m_bInvalid = false;
        }

        public bool InvalidExpression
        {
            get
            {
                return m_bInvalid;
            }
        }
    }
}
