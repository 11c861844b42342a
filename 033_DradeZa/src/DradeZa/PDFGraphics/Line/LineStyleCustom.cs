/*
 * Defines a user-named line style with an optional description wrapped around a LineStyleData,
 * which can be read from and written to XML. Save writes a Name attribute, then the data, then a
 * Description element when one is set, and Load reads that layout back. DrawItem paints the data's
 * preview before the base drawing.
 */
using DradeZa.Annotations;
using System.Drawing;
using System.Xml;

namespace DradeZa.PDFGraphics.Line
{
	public class LineStyleCustom : ALineStyle
	{
		public LineStyleCustom(string pName, string pDescription)
		{
			this.name = pName;
			this.description = pDescription;
			this.data = new LineStyleData();
		}

		/// <summary>
		/// All fields come from Load. A missing Name attribute makes GetNamedItem return null, and
		/// the Value access then throws.
		/// </summary>
		public LineStyleCustom(XmlNode pNode)
		{
			this.Load(pNode);
		}

		public override string Name
		{
			get
			{
				return this.name;
			}
		}

		public override string Description
		{
			get
			{
				return this.description;
			}
		}

		public void SetName(string pName)
		{
			this.name = pName;
		}

		public void SetDescription(string pDescription)
		{
			this.description = pDescription;
		}

		/// <summary>
		/// An XmlTextWriter needs attributes before child content, so Name is written first.
		/// </summary>
		public void Save(XmlTextWriter pXmlWriter)
		{
			pXmlWriter.WriteAttributeString("Name", this.name);
			this.data.ᐁ(pXmlWriter);
			if (this.description != null)
			{
				pXmlWriter.WriteElementString("Description", this.description);
			}
		}

		public void Load(XmlNode pNode)
		{
			XmlNode namedItem = pNode.Attributes.GetNamedItem("Name");
			this.name = namedItem.Value;
			this.data = new LineStyleData(pNode);
			namedItem = pNode.SelectSingleNode("Description");
			// Description stays null when the element is absent or has no child node, as with an
			// empty element.
			this.description = ((namedItem != null && namedItem.FirstChild != null) ? namedItem.FirstChild.Value : null);
		}

		public LineStyleData Data
		{
			get
			{
				return this.data;
			}
		}

		public LineStyleData CloneData()
		{
			return this.data.Clone() as LineStyleData;
		}

		public void SetData(LineStyleData pNewData)
		{
			this.data = pNewData;
		}

		public override void DrawItem(Graphics pGraphics, Rectangle pRectangle, Point p1, Point p2, bool pSelected, bool pDisabled, Annotation.LineEndEnum pStart, Annotation.LineEndEnum pEnd, Color pLineColor)
		{
			this.data.DrawPreview(pGraphics, pLineColor, pRectangle, p1, p2, -1);
			base.DrawItem(pGraphics, pRectangle, p1, p2, pSelected, pDisabled, pStart, pEnd, pLineColor);
		}

		private string name;

		private string description;

		private LineStyleData data;
	}
}
