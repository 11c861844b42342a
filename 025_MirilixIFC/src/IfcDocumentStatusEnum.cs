/*
 * Holds one document status value and converts it between the enumeration and its dotted token
 * text, such as ".FINAL.". The static factory reads from a shared token list at a position owned
 * by the caller. It returns null for an exhausted list or an optional marker, and an instance
 * holding only a reference for a reference token. Otherwise it returns a populated instance whose
 * Value comes from String2EnumType. EnumType2String is the inverse mapping, and EMPTY_STRING
 * stands for no recognised value.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	#region Enumerations

	public class IfcDocumentStatusEnum : IFCBasicObject
	{
		public enum IfcDocumentStatusEnumEnum
		{
			DRAFT,
			FINALDRAFT,
			FINAL,
			REVISION,
			NOTDEFINED,
			
			//Internal Identifier only
			EMPTY_STRING
		}

		#region Properties

		public IfcDocumentStatusEnumEnum Value { get; set; }
		
		#endregion Properties
		
		#region Constructor
			
		public IfcDocumentStatusEnum(int index = -1) : base(index)
		{
			Value = IfcDocumentStatusEnumEnum.EMPTY_STRING;
		}
						
		public IfcDocumentStatusEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcDocumentStatusEnumEnum.EMPTY_STRING;
		}
		
		public IfcDocumentStatusEnum(string enumTypeName, int index = -1) : base(index)
		{
			Value = String2EnumType(enumTypeName);
		}
		
		#endregion Constructors
		
		#region Factory
		
		/// <summary>
		/// The base class reads its attributes first, then exactly one token is read as the status
		/// text and position moves past it. The token at position must exist.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if(entityTokens == null)
			{
				return;
			}
			
			#region Base Type
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			
			#endregion Base Type

			#region Defined Type Specific
			
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);

			#endregion Defined Type Specific

		}
		
		public static IFCBasicObject GenerateIfcDocumentStatusEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// Both an exhausted list and an optional marker yield null, but only the optional
			// marker is consumed, which keeps the caller's position aligned with the attributes.
			if(entityTokens == null || position >= entityTokens.Count) 
			{
				return null;
			}
			
			if(entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			
			IfcDocumentStatusEnum ifcDocumentStatusEnum = new IfcDocumentStatusEnum(index);

			#region Type			
			
			string buffer = entityTokens[position].EntityTokenBuffer;
			string tokenBufferType = IFCDataTransformation.GetType(buffer);
			// Typed form: the type name is followed by a token list holding the value. The list is
			// parsed from child 0, and position ends after both tokens.
			if(tokenBufferType == "IFCDOCUMENTSTATUSENUM")
			{
				position++;
				
				IFCEntityTokenList argsEntityTokenList = entityTokens[position] as IFCEntityTokenList;
			
				if (argsEntityTokenList == null)
				{
					return null;
				}
			
				int pos = 0;
			
				ifcDocumentStatusEnum.GenerateMembersFromEntityTokens(argsEntityTokenList.Children, ref pos);
						
				position++;
			}
			else
			{
				// Any other token is either a reference, giving an instance that holds only the
				// reference index, or the bare dotted value, parsed in place.
				int refIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if( refIndex >= 0)
				{
					//Reference
					position++;
					return new IfcDocumentStatusEnum(new IFCObjectReference(refIndex));
				}
				else
				{
					ifcDocumentStatusEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
				}
			}
			
			#endregion Type

			return ifcDocumentStatusEnum;
		}
		
		#endregion Factory
		
	
		
		#region Static Functions

		public static IfcDocumentStatusEnumEnum String2EnumType(string enumTypeName)
		{
			IfcDocumentStatusEnumEnum enumTypeConstant = IfcDocumentStatusEnumEnum.EMPTY_STRING;

			if(!String.IsNullOrEmpty(enumTypeName))
			{
				// Trimming and upper-casing make the match case-insensitive: " .draft. " becomes
				// ".DRAFT." and maps to DRAFT. Null and empty input skip this step and fall to the
				// default case.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
						
			switch(enumTypeName)
			{
				case ".DRAFT.":
					enumTypeConstant = IfcDocumentStatusEnumEnum.DRAFT;
					break;			
				case ".FINALDRAFT.":
					enumTypeConstant = IfcDocumentStatusEnumEnum.FINALDRAFT;
					break;			
				case ".FINAL.":
					enumTypeConstant = IfcDocumentStatusEnumEnum.FINAL;
					break;			
				case ".REVISION.":
					enumTypeConstant = IfcDocumentStatusEnumEnum.REVISION;
					break;			
				case ".NOTDEFINED.":
					enumTypeConstant = IfcDocumentStatusEnumEnum.NOTDEFINED;
					break;			
									
				// Unmatched text, including a name without its dots such as "FINAL", yields
				// EMPTY_STRING rather than an error.
				default:
					enumTypeConstant = IfcDocumentStatusEnumEnum.EMPTY_STRING;
					break;
			}

			return enumTypeConstant;
		}
		
		public static string EnumType2String(IfcDocumentStatusEnumEnum enumTypeConstant)
		{
			if(enumTypeConstant == IfcDocumentStatusEnumEnum.EMPTY_STRING)
			{
				return String.Empty;
			}
			
			string enumTypeName;

			// REVISION gives ".REVISION.", which is the form String2EnumType accepts back.
			enumTypeName = '.' + Enum.GetName(typeof(IfcDocumentStatusEnumEnum), enumTypeConstant) + '.';
			
			return enumTypeName;
		}
		
		#endregion Static Functions
	}
	
	#endregion Enumerations
}
