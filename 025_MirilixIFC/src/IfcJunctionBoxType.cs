using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// IFC2x3 IfcJunctionBoxType
	/// </summary>
	/// <remarks>ENTITY IfcJunctionBoxType; 	PredefinedType :	OPTIONAL IfcJunctionBoxTypeEnum; END_ENTITY; 	</remarks>
	public class IfcJunctionBoxType : IfcFlowFittingType
	{
		/// <summary>
        /// get/set for IfcJunctionBoxType
        /// </summary>
		public IfcJunctionBoxTypeEnum PredefinedType { get; set; }

		/// <summary>
        /// Constructor
        /// </summary>
		public IfcJunctionBoxType(int index = -1) : base(index)
        {
        }

		/// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
		public IfcJunctionBoxType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

		/// <summary>
		/// Builder from entity tokens.
		/// </summary>
		/// <param name="entityTokens">The entity tokens.</param>
		/// <param name="position">The position.</param>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{ return; }

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		    // The predefined type is optional, so an optional marker leaves it null while still
		    // consuming its token.
		    PredefinedType = (IfcJunctionBoxTypeEnum)IfcJunctionBoxTypeEnum.GenerateIfcJunctionBoxTypeEnumFromEntityTokenList(entityTokens, ref position);
		}

		/// <summary>
		/// Generates IfcJunctionBoxType from as a list of entity tokens.
		/// </summary>
		/// <param name="entityTokens">List of entities.</param>
		/// <param name="position">The position.</param>
		/// <param name="index">index.</param>
		/// <returns>IFCBasicObject.</returns>
		public static IFCBasicObject GenerateIfcJunctionBoxTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{ return null; }
			if(entityTokens[position].IsOptional())
			{
				position++;	
				return null;
			}

			string s = entityTokens[position].EntityTokenBuffer;
			string dataType = IFCDataTransformation.GetType(s);

			// The type name is consumed, and the attribute list that follows is parsed with a
			// cursor starting at zero.
			if (dataType == "IFCJUNCTIONBOXTYPE")
			{
				position++;
			}
			else
			{
				int reference = IFCDataTransformation.GetReferenceIndex(s);
				if (reference >= 0)
				{
					position++;
					return new IfcJunctionBoxType(new IFCObjectReference(reference));
				}
			}

			// Position is on the attribute list for both the typed and untyped forms.
			var children = entityTokens[position] as IFCEntityTokenList;
			if(children == null)
			{ return null; }

			var obj = new IfcJunctionBoxType(index);
			position++;
			int i = 0;
			obj.GenerateMembersFromEntityTokens(children.Children, ref i);
			return obj;
		}
		
		/// <summary>
		/// Resolve all object references.
		/// </summary>
		/// <param name="objectDictionary">The object dictionary.</param>
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
		    if (objectDictionary == null) 
		    { return; }

		    base.ResolveReferences(objectDictionary);

			int refIndex = 0;
			
			// Only a placeholder is looked up, and an unknown index clears the value to null.
			if (PredefinedType != null && PredefinedType.IsReference())
			{
				refIndex = PredefinedType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(refIndex))
				{
					if (!PredefinedType.IsSelectType())
					{
						// Yields null when the indexed object is not an IfcJunctionBoxTypeEnum.
						PredefinedType = objectDictionary[refIndex] as IfcJunctionBoxTypeEnum;
					}
					else
					{
						PredefinedType = new IfcJunctionBoxTypeEnum(refIndex);
						PredefinedType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					PredefinedType = null;
				}
			}
		}
	}
}
