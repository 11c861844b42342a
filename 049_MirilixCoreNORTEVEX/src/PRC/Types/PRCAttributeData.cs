using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.Core.NORTEVEX.PRC.Types
{
	/// <summary>
	/// Attribute list with its count. Write takes the count from the list size.
	/// </summary>
	public class PRCAttributeData
	{
		public uint AttributeCount
		{
			get;
			protected set;
		}

		public List<PRCAttribute> Attributes
		{
			get;
			protected set;
		}

		//
		// Constructors
		//

		public PRCAttributeData()
		{
			AttributeCount = 0;
			Attributes     = new List<PRCAttribute>();
		}

		public PRCAttributeData(List<PRCAttribute> pAttributes)
		{
			AttributeCount = (uint) pAttributes.Count;
			Attributes     = pAttributes;
		}

		//
		// Static Methods
		//

		public static PRCAttributeData Read(PRCReader prcReader)
		{
			prcReader.Indent("AttributeData");
			var data = new PRCAttributeData();

			data.AttributeCount = prcReader.ReadUnsignedInteger("AttributeCount");

			// Rejects counts above 500 read from the stream.
			if (data.AttributeCount > 500)
			{
				throw new Exception("attribute count > 500");
			}

			List<PRCAttribute> attributes = null;
			var                length     = (int) data.AttributeCount;

			// A zero count leaves Attributes null rather than empty, so callers must check for
			// null.
			if (length > 0)
			{
				attributes = new List<PRCAttribute>(length);
				for (int i = 0; i < length; i++)
				{
					var attribute = PRCAttribute.Read(prcReader);
					attributes.Add(attribute);
				}
			}

			data.Attributes = attributes;

			prcReader.Dedent("AttributeData");
			return data;
		}

		//
		// Methods
		//

		/// <summary>
		/// Gets the attribute by attribute key.
		/// </summary>
		/// <returns>The attribute, if found or null.</returns>
		/// <param name="pTitle">Attribute Key.</param>
		public PRCAttribute GetAttribute(string pTitle)
		{
			if (Attributes == null)
			{
				return null;
			}
			foreach (var attribute in Attributes)
			{
				// Only string-keyed titles match this overload; integer-keyed titles are skipped.
				if (!attribute.Title.TitleIsInteger && attribute.Title.Key == pTitle)
				{
					return attribute;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the attribute by attribute index within the data structure.
		/// </summary>
		/// <returns>The attribute, if found or null.</returns>
		/// <param name="pTitle">Attribute index.</param>
		public PRCAttribute GetAttribute(uint pTitle)
		{
			if (Attributes == null)
			{
				return null;
			}
			foreach (var attribute in Attributes)
			{
				if (attribute.Title.TitleIsInteger && attribute.Title.Value == pTitle)
				{
					return attribute;
				}
			}
			return null;
		}

		internal void Write(PRCWriter pWriter)
		{
			AttributeCount = Attributes == null ? 0 : (uint) Attributes.Count;
			pWriter.WriteUnsignedInteger(AttributeCount);
			for (var i = 0; i < AttributeCount; i++)
			{
				Attributes[i].Write(pWriter);
			}
		}
	}
}
