/*
 * Holds an ordered list of line components plus a single offset, and converts them to and from a
 * PDF array and XML. The PDF form is the offset followed by each component's encoding. The XML
 * form is an Offset attribute plus one Component element per entry, carrying Type and Index.
 * Callers reorder and edit the list through Add, Remove, MoveUp and MoveDown, and Clone builds a
 * new instance through the copy constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using DradeZa.PDFGraphics.Line.Components;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line
{
	public class LineData : IEnumerable<ALineComponent>, IEnumerable, ICloneable
	{
		internal LineData(float pOffset)
		{
			this.components = new List<ALineComponent>();
			this.offset = pOffset;
		}

		internal LineData(PDFArray pArray)
		{
			this.components = new List<ALineComponent>();
			this.offset = 0f;
			this.Decode(pArray);
		}

		internal LineData(XmlNode pNode)
		{
			this.components = new List<ALineComponent>();
			this.offset = 0f;
			this.Load(pNode);
		}

		/// <summary>
		/// Calls Clone on each source component and keeps the results in the same order; the offset
		/// is carried over unchanged.
		/// </summary>
		internal LineData(LineData pCopyFrom)
		{
			this.components = new List<ALineComponent>();
			this.offset = pCopyFrom.offset;
			foreach (ALineComponent aLineComponent in pCopyFrom.components)
			{
				this.components.Add((aLineComponent.Clone() as ALineComponent));
			}
		}

		public int Count
		{
			get
			{
				return this.components.Count;
			}
		}

		public ALineComponent this[int pIndex]
		{
			get
			{
				return this.components[pIndex];
			}
		}

		public float Offset
		{
			get
			{
				return this.offset;
			}
		}

		internal void SetOffset(float pOffset)
		{
			this.offset = pOffset;
		}

		/// <summary>
		/// The layout is [offset, c0, c1, ...], so offset 1.5 with two components gives a
		/// three-entry array, which Decode reads back.
		/// </summary>
		internal DradeZa.PDFTypes.PDFArray Encode()
		{
			DradeZa.PDFTypes.PDFArray pdfarray = new DradeZa.PDFTypes.PDFArray();
			pdfarray.Add(this.offset);
			foreach (ALineComponent aLineComponent in this.components)
			{
				pdfarray.Add(aLineComponent.Encode());
			}
			return pdfarray;
		}

		internal void Save(XmlTextWriter pXmlWriter)
		{
			// The offset is written with PDFUtil.NFI, the same format Load parses it with.
			pXmlWriter.WriteAttributeString("Offset", this.offset.ToString(PDFUtil.NFI));
			int index = 0;
			foreach (ALineComponent aLineComponent in this.components)
			{
				pXmlWriter.WriteStartElement("Component");
				pXmlWriter.WriteAttributeString("Type", aLineComponent.Key);
				pXmlWriter.WriteAttributeString("Index", index.ToString());
				aLineComponent.Save(pXmlWriter);
				pXmlWriter.WriteEndElement();
				index++;
			}
		}

		private void Decode(DradeZa.PDFTypes.PDFArray pArray)
		{
			this.components.Clear();
			this.offset = 0f;
			// An empty array leaves offset 0 and no components; otherwise entry 0 has to be a
			// PDFNumber, or the ValueFloat access throws.
			if (pArray.Length <= 0)
			{
				return;
			}
			this.offset = (pArray[0] as PDFNumber).ValueFloat;
			for (int i = 1; i < pArray.Length; i++)
			{
				PDFObject data = pArray[i];
				ALineComponent item = ALineComponent.ᐁ(data);
				if (item != null)
				{
					this.components.Add(item);
				}
			}
		}

		private void Load(XmlNode pNode)
		{
			this.components.Clear();
			XmlNode namedItem = pNode.Attributes.GetNamedItem("Offset");
			this.offset = ((namedItem != null) ? float.Parse(namedItem.Value, PDFUtil.NFI) : 0f);
			// Components are keyed by their Index attribute and added in ascending key order, so
			// element order in the file does not matter. A repeated Index keeps the last one and
			// gaps close up, e.g. indices 0, 2, 2 give two components.
			Dictionary<int, ALineComponent> dictionary = new Dictionary<int, ALineComponent>();
			XmlNodeList xmlNodeList = pNode.SelectNodes("Component");
			foreach (XmlNode xmlNode in xmlNodeList)
			{
				// The Index and Type attributes are required; if one is missing, GetNamedItem
				// returns null and the Value access throws.
				int key = int.Parse(xmlNode.Attributes.GetNamedItem("Index").Value);
				string value = xmlNode.Attributes.GetNamedItem("Type").Value;
				ALineComponent aLineComponent = ALineComponent.ᐁ(xmlNode, value);
				dictionary[key] = aLineComponent;
			}
			List<int> list = new List<int>(dictionary.Keys);
			list.Sort();
			foreach (int key2 in list)
			{
				this.components.Add(dictionary[key2]);
			}
		}

		public IEnumerator<ALineComponent> GetEnumerator()
		{
			// Iterates the live list, so changing it during enumeration makes the List enumerator
			// throw InvalidOperationException.
			foreach (ALineComponent aLineComponent in this.components)
			{
				yield return aLineComponent;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public void Remove(ALineComponent pLineComponent)
		{
			this.components.Remove(pLineComponent);
		}

		public object Clone()
		{
			return new LineData(this);
		}

		public ALineComponent Add(LineStyleCustomComponentEnu pType)
		{
			ALineComponent aLineComponent = ALineComponent.ᐁ(pType);
			this.components.Add(aLineComponent);
			return aLineComponent;
		}

		public void MoveUp(ALineComponent pLineComponent)
		{
			int index = this.components.IndexOf(pLineComponent);
			// The first item stays put, and so does one not in the list (index -1).
			if (index > 0)
			{
				this.components.RemoveAt(index);
				this.components.Insert(index - 1, pLineComponent);
			}
		}

		public void MoveDown(ALineComponent pLineComponent)
		{
			int index = this.components.IndexOf(pLineComponent);
			// The last item stays put.
			if (index < this.components.Count - 1)
			{
				this.components.RemoveAt(index);
				this.components.Insert(index + 1, pLineComponent);
			}
		}

		private List<ALineComponent> components;

		private float offset;
	}
}
