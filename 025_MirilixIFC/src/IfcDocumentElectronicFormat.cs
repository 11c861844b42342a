/*
 * Holds the file-format details of an electronic document as three label attributes, read from
 * tokenized entity data and later linked to shared objects. The static generator picks among three
 * cases: an inline entity, a reference to another entity, or an omitted value. For an entity it
 * hands the token's children to GenerateMembersFromEntityTokens, which fills the labels in a fixed
 * order. ResolveReferences must run after every entity is built, because it swaps reference
 * placeholders for the objects held in the shared index-to-object dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDocumentElectronicFormat : IFCBasicObject
	{
		public IfcDocumentElectronicFormat(int index = -1) : base(index) { }
		public IfcDocumentElectronicFormat(IFCObjectReference objectReference) : base(objectReference) { }

		public IfcLabel FileExtension { get; set; }
		public IfcLabel MimeContentType { get; set; }
		public IfcLabel MimeSubtype { get; set; }

		/// <summary>
		/// Reads the three labels in attribute order: file extension, MIME content type, then MIME
		/// subtype. Each call moves the shared position past the token it reads, so the order of
		/// these lines must match the order of attributes in the token list.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if(entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			FileExtension =  IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1) as IfcLabel;
			MimeContentType =  IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1) as IfcLabel;
			MimeSubtype =  IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1) as IfcLabel;

		}


		/// <summary>
		/// An optional token yields null and is skipped. A matching type name is skipped, and the
		/// next token must then be a token list of attributes. A reference token instead returns a
		/// placeholder that holds only the reference index. Otherwise null is returned.
		/// </summary>
		public static new IFCBasicObject GenerateIfcDocumentElectronicFormatFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if(entityTokens == null || position >= entityTokens.Count) { return null; }

			if(entityTokens[position].IsOptional()) { ++position; return null; }

			string buffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(buffer);

			if(type == "IFCDOCUMENTELECTRONICFORMAT") { ++position; }
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if(refIndex >= 0)
				{
					++position;
					return new IfcDocumentElectronicFormat(new IFCObjectReference(refIndex));
				}
			}

			// Attributes are parsed from the list's Children with their own cursor starting at 0.
			// The outer position moves past the whole list by exactly one token.
			if(!(entityTokens[position] is IFCEntityTokenList entityTokenList)) { return null; }

			var ifcDocumentElectronicFormat = new IfcDocumentElectronicFormat(index);
			++position;

			int childPosition = 0;
			ifcDocumentElectronicFormat.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);

			return ifcDocumentElectronicFormat;
		}

		/// <summary>
		/// Each label that is still a reference is replaced by the dictionary entry at its index,
		/// cast with as, so an entry of another type becomes null. A select-typed label is rebuilt
		/// from the index and resolved in turn. An index missing from the dictionary clears the
		/// label to null.
		/// </summary>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if(objectDictionary == null) { return; }
			base.ResolveReferences(objectDictionary);

			int index = 0;
			if(FileExtension != null && FileExtension.IsReference())
			{
				index = FileExtension.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!FileExtension.IsSelectType()){ FileExtension = objectDictionary[index] as IfcLabel; }
					else
					{
						FileExtension = new IfcLabel(index);
						FileExtension.ResolveReferences(objectDictionary);
					}
				}
				else { FileExtension = null;  }
			}
			if(MimeContentType != null && MimeContentType.IsReference())
			{
				index = MimeContentType.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!MimeContentType.IsSelectType()){ MimeContentType = objectDictionary[index] as IfcLabel; }
					else
					{
						MimeContentType = new IfcLabel(index);
						MimeContentType.ResolveReferences(objectDictionary);
					}
				}
				else { MimeContentType = null;  }
			}
			if(MimeSubtype != null && MimeSubtype.IsReference())
			{
				index = MimeSubtype.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(index))
				{
					if(!MimeSubtype.IsSelectType()){ MimeSubtype = objectDictionary[index] as IfcLabel; }
					else
					{
						MimeSubtype = new IfcLabel(index);
						MimeSubtype.ResolveReferences(objectDictionary);
					}
				}
				else { MimeSubtype = null;  }
			}
		}
	}
}
