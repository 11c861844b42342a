/*
 * Holds a colour operator that sets a shading pattern, keeping its second colour and the pattern
 * so a colour swap can be written back into the shading.
 */
using Mirilix.Core.Graphics;
using DradeZa.Fonts.TextData;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
	internal class ParseCommandItemShadingColors : ParseCommandItemColor
	{
		private CSPattern m_oCSPattern;
		protected BBColor m_oColor2;

		public ParseCommandItemShadingColors(int pCmd, int pIndexTop, int pCount, PDFBlockStream[] pData, BBColor pColor, BBColor pColor2, CSPattern pCSPattern)
			: base(pCmd, pIndexTop, pCount, pData, pColor)
		{
			m_oColor2 = pColor2;
			m_oCSPattern = pCSPattern;
		}

		public BBColor Color2
		{
			get { return m_oColor2; }
		}

		/// <summary>
		/// Acts only when the pattern is a PatternShading. Either or both colours equal to
		/// pOldColor under == take pNewColor, and SetColors then receives both current colours.
		/// m_oCSPattern must be set, since it is read unchecked.
		/// </summary>
		internal void ChangeColor(IDocumentEditor pEditor, BBColor pOldColor, BBColor pNewColor)
		{
			if (m_oCSPattern.Pattern is PatternShading)
			{
				bool bChanged = false;
				if (pOldColor == m_oColor)
				{
					m_oColor = pNewColor;
					bChanged = true;
				}

				if (pOldColor == m_oColor2)
				{
					m_oColor2 = pNewColor;
					bChanged = true;
				}

				if (bChanged)
					(m_oCSPattern.Pattern as PatternShading).SetColors(pEditor, m_oColor, m_oColor2);
			}
		}

		internal override void MakeTransparent()
		{
		}

		public override bool IsFill()
		{
			return false;
		}
	}
}
