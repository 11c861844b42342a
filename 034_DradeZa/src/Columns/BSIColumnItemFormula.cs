/*
 * Implements a formula column that stores an expression text in the column dictionary and builds
 * an ExpressionEvaluator for it on demand. Every path that can change the expression discards the
 * cached evaluator, so the next access to Evaluator parses the current text.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.Columns
{
	public class BSIColumnItemFormula : BSIColumnItemNumeric
	{
		#region Constants

		public const string KEY_EXPRESSION = "Expression";

		#endregion Constants

		#region EnD

		internal BSIColumnItemFormula(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex)
			: base(pColumns, pDict, pRealIndex)
		{
			ResetEvaluator();
		}
		internal BSIColumnItemFormula(BSIColumns pColumns, XElement pXel)
			: base(pColumns, pXel)
		{
			XElement oDataXel = pXel.Element(KEY_EXPRESSION);
			if (oDataXel != null)
			{
				m_oDict[KEY_EXPRESSION] = new PDFTextString(oDataXel.Value).Encode();
			}

			ResetEvaluator();
		}
		internal override void SaveToXml(XmlWriter pXmlTextWriter)
		{
			base.SaveToXml(pXmlTextWriter);

			pXmlTextWriter.WriteElementString(KEY_EXPRESSION, Expression);
		}
		protected override void GetData(Dictionary<string, string> pData)
		{
			base.GetData(pData);

			pData.Add(KEY_EXPRESSION, Expression);
		}
		protected internal override void SetData(Dictionary<string, string> pData)
		{
			base.SetData(pData);

			string strExpression;
			if (pData.TryGetValue(KEY_EXPRESSION, out strExpression))
			{
				m_oDict[KEY_EXPRESSION] = new PDFTextString(strExpression).Encode();
			}

			// Resets even when no expression key is present, so an evaluator from before SetData
			// is never reused.
			ResetEvaluator();
		}

		#endregion EnD

		#region Public Properties

		internal override string Subtype
		{
			get { return KEY_FORMULA; }
		}
		public override BSIColumnItemType Type
		{
			get { return BSIColumnItemType.Formula; }
		}
		public string Expression
		{
			get
			{
				PDFString oString = m_oDict[KEY_EXPRESSION] as PDFString;
				if (oString != null)
				{
					return new PDFTextString(oString).Value;
				}

				return string.Empty;
			}
			set
			{
				m_oColumns.Edit();

				m_oDict[KEY_EXPRESSION] = new PDFTextString(value).Encode();
				ResetEvaluator();
			}
		}

		private ExpressionEvaluator m_oEvaluator;

		/// <summary>
		/// Created and parsed on first access. A parse failure is reported and sets the invalid
		/// flag, yet the evaluator is still returned and cached until the next reset.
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
						m_bInvalidExpression = false;
					}
					catch (System.Exception e)
					{
						PDFUtil.Report.Err(e);
						m_bInvalidExpression = true;
					}
				}

				return m_oEvaluator;
			}
		}

		private void ResetEvaluator()
		{
			m_oEvaluator = null;
			m_bInvalidExpression = false;
		}

		/// <summary>
		/// Reads false after any reset until Evaluator is accessed again, so a new expression only
		/// shows as invalid after that access.
		/// </summary>
		private bool m_bInvalidExpression;
		public bool InvalidExpression => m_bInvalidExpression;

		#endregion Public Properties
	}
}
