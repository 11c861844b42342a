/*
 * Builds a lamp type entity whose only own attribute is PredefinedType, read after the
 * flow-terminal-type attributes that the base class handles. The factory returns null for an
 * optional marker and a placeholder carrying the index for a reference token. Otherwise it returns
 * a new object filled from the children of the argument list. ResolveReferences runs after parsing
 * and replaces a placeholder PredefinedType with the entry from the object dictionary.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using static Mirilix.IFC.IFCDataTransformation;

namespace Mirilix.IFC
{
    /// <remarks>
    /// Entity definition
    /// </remarks>
    public class IfcLampType : IfcFlowTerminalType
    {
	    public IfcLampType(int index = -1) : base(index)
	    {
	    }

	    public IfcLampType(IFCObjectReference objectReference) : base(objectReference)
	    {
	    }

		
        /// <summary>
        /// Identifies the predefined types of a lamp type from which the type required may be set.
        /// </summary>
        /// <remarks>
        /// IfcLampTypeEnum
        /// </remarks>
		public IfcLampTypeEnum PredefinedType { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
					return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// PredefinedType is parsed last, so it is taken from the token right after the base
			// attributes; an optional marker there yields null.
			PredefinedType = (IfcLampTypeEnum)IfcLampTypeEnum.GenerateIfcLampTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
		}

	    public static IFCBasicObject GenerateIfcLampTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
	    {
		    if ((null == entityTokens) || (position >= entityTokens.Count))
			    return null;

		    if (entityTokens[position].IsOptional())
		    {
			    position++;
			    return null;
		    }

		    string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string dataType = IFCDataTransformation.GetType(entityTokenBuffer);
		    if (dataType == "IFCLAMPTYPE")
			    position++;
		    else
		    {
			    int referenceIndex = GetReferenceIndex(entityTokenBuffer);
			    if (referenceIndex >= 0)
			    {
				    position++;
				    return new IfcLampType(new IFCObjectReference(referenceIndex));

			    }
		    }

		    // Position here is either past the type name or unchanged if the first token was
		    // already the argument list; anything other than a list gives null.
		    if (!(entityTokens[position] is IFCEntityTokenList childEntityTokens))
			    return null;

		    IfcLampType ifcLampType = new IfcLampType(index);
		    position++;

		    int i = 0;
		    ifcLampType.GenerateMembersFromEntityTokens(childEntityTokens.Children, ref i);
		    return ifcLampType;
	    }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;

			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;
			if (null != PredefinedType)
			{
				if (PredefinedType.IsReference())
				{
					referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
					// An index that is not in the dictionary clears PredefinedType. For a select
					// type, a fresh enum object is built from the index and resolved recursively.
					if (objectDictionary.ContainsKey(referenceIndex))
					{
						if (!PredefinedType.IsSelectType())
						{
							PredefinedType = objectDictionary[referenceIndex] as IfcLampTypeEnum;
						}
						else
						{
							PredefinedType = new IfcLampTypeEnum(referenceIndex);
							PredefinedType.ResolveReferences(objectDictionary);
						}
					}
					else
						PredefinedType = null;
				}
			}
        }
    }
}
