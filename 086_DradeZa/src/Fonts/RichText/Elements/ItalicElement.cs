using System.Xml;
using System.Xml.Linq;

namespace DradeZa.Fonts.RichText.Elements
{
	/// <summary>
	/// Defines an element which causes any text within it to be displayed in italics.
	/// </summary>
	public class ItalicElement : AElement
	{
		/// <summary>
		/// Initializes a new <see cref="ItalicElement"/>
		/// </summary>
		/// <param name="pRichText">Parent <see cref="PDFRichText"/> element.</param>
		/// <param name="pParent">Parent <see cref="AElement"/>, or <c>null</c> if top-most element.</param>
		/// <param name="pElement">The <see cref="XElement"/> to parse, or <c>null</c> if building an element from scratch.</param>
		internal ItalicElement(PDFRichText pRichText, AElement pParent, XElement pElement) 
			: base(pRichText, pParent, pElement)
		{
		}
		
		/// <summary>
		/// Initializes an empty <see cref="ItalicElement"/> from scratch.
		/// </summary>
		/// <param name="pRichText">Parent <see cref="PDFRichText"/> element.</param>
		/// <param name="pParent">Parent <see cref="AElement"/>, or <c>null</c> if top-most element.</param>
		public ItalicElement(PDFRichText pRichText, AElement pParent) 
			: base(pRichText, pParent)
		{
		}

		/// <summary>
		/// See <see cref="AElement.ImplicitItalic"/>.
		/// </summary>
		public override bool ImplicitItalic
		{
			get { return true; }
		}

		/// <summary>
		/// For serialization: Saves markup to a specified <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="pWriter"><see cref="XmlWriter"/> instance to save markup to.</param>
		internal override void SaveXML(XmlWriter pWriter)
		{
			// When HasText is false, nothing is written, not even the children, so no empty "i"
			// tag appears in the saved markup.
			if (!HasText)
				return;

			pWriter.WriteStartElement("i");

			// Each child writes itself, in list order, between the opening and closing tag.
			foreach (AElement oElement in m_oObjects)
				oElement.SaveXML(pWriter);

			// Closes the "i" opened above, so the two calls must stay paired.
			pWriter.WriteEndElement();
		}
	}
}
