/*
 * Adapts an MText entity to ITextHandler, passing its style name, contents, height, rotation and
 * the entity itself through from the wrapped MText.
 */
using SelviDex;
using Mirilix.Interop.acad;
using Autodesk.AutoCAD.DatabaseServices;

namespace Mirilix.AcadAddin.Common
{
	class MTextHandler : ITextHandler
	{
		private MText m_oText = null;

		public MTextHandler(MText text)
		{
			m_oText = text;
		}
		#region ITextHandler Members

		public string TextStyleName
		{
			get
			{
				AcadMText mtext = m_oText.AcadObject.As<AcadMText>();
				return m_oText.TextStyleName;
			}
		}

		public string Text
		{
			get { return m_oText.Text; }
		}

		/// <summary>
		/// Height and rotation are narrowed from double to float.
		/// </summary>
		public float TextHeight
		{
			get { return (float)m_oText.TextHeight; }

		}

		public float Rotation
		{
			get { return (float)m_oText.Rotation; }
		}


		public Entity AcadEntity
		{
			get { return m_oText; }
		}
		#endregion
	}
}
