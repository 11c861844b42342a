/*
 * Holds a part's name and parent transform together with a style source: either a fixed style
 * index or graphics information whose elements are read in turn. GetStyleIndex advances a cursor
 * stored on the graphics object, so the order of calls matters.
 */
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.NORTEVEX.Meshing
{
	public class Part3DData
	{
		public string Name;
		private int m_iStyleIndex;
		public BBMatrix44 ParentTransform;

		private PRCGraphicsInformation m_oGraphics;
		private PRCTopoContext m_oContext;

		public Part3DData(string pName, BBMatrix44 pParentTransform, int pStyleIndex)
		{
			Name = pName;
			ParentTransform = pParentTransform;
			m_iStyleIndex = pStyleIndex;
			m_oGraphics = null;
			m_oContext = null;
		}

		public Part3DData(string pName, BBMatrix44 pParentTransform, PRCGraphicsInformation pGraphics, PRCTopoContext pContext)
		{
			Name = pName;
			ParentTransform = pParentTransform;
			m_iStyleIndex = -1;
			m_oGraphics = pGraphics;
			m_oContext = pContext;
		}

		/// <summary>
		/// With graphics, each call consumes the next element and returns its line style index when
		/// it has graphics and the index is not -1, otherwise 0. Once the elements run out, every
		/// call returns 0.
		/// </summary>
		public int GetStyleIndex()
		{
			if (m_oGraphics == null)
			{
				return m_iStyleIndex;
			}
			if (m_oGraphics.ElementIndex >= m_oGraphics.ElementCount)
			{
				return 0;
			}
			var _element = m_oGraphics.Elements[m_oGraphics.ElementIndex++];
			if (_element.HasGraphics && _element.Graphics.IndexOfLineStyle != -1)
			{
				return _element.Graphics.IndexOfLineStyle;
			}
			return 0;
		}
	}
}
