using System.Xml;
using System.Xml.Linq;

namespace DradeZa.Fonts.RichText.Elements
{
	/// <summary>
	/// Defines an element which causes any text within it to be displayed bold.
	/// </summary>
	public class BoldElement : AElement
	{
		/// <summary>
		/// Initializes a new <see cref="BoldElement"/>.
		/// </summary>
		/// <param name="pRichText">Parent <see cref="PDFRichText"/> element.</param>
		/// <param name="pParent">Parent <see cref="AElement"/>, or <c>null</c> if top-most element.</param>
		/// <param name="pElement">The <see cref="XElement"/> to parse, or <c>null</c> if building an element from scratch.</param>
		public BoldElement(PDFRichText pRichText, AElement pParent, XElement pElement) 
			: base(pRichText, pParent, pElement)
		{
		}

		/// <summary>
		/// Initializes an empty <see cref="BoldElement"/> from scratch.
		/// </summary>
		/// <param name="pRichText">Parent <see cref="PDFRichText"/> element.</param>
		/// <param name="pParent">Parent <see cref="AElement"/>, or <c>null</c> if top-most element.</param>
		public BoldElement(PDFRichText pRichText, AElement pParent) 
			: base(pRichText, pParent)
		{
		}

		/// <summary>
		/// See <see cref="AElement.ImplicitBold"/>.
		/// </summary>
		public override bool ImplicitBold
		{
			// Always true, whatever the parent reports.
			get { return true; }
		}

		/// <summary>
		/// For serialization: Saves markup to a specified <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="pWriter"><see cref="XmlWriter"/> instance to save markup to.</param>
		internal override void SaveXML(XmlWriter pWriter)
		{
			// When HasText is false, neither the tag nor any child is written, so the element
			// drops out of the saved markup instead of leaving an empty tag.
			if (!HasText)
				return;

			pWriter.WriteStartElement("b");

			// Children are written inside the tag in list order, each through its own SaveXML.
			foreach (AElement oElement in m_oObjects)
				oElement.SaveXML(pWriter);

			pWriter.WriteEndElement();
		}
	}
}
