/*
 * Represents a library reference entity that adds no attributes of its own; all its fields are
 * read and resolved by the external-reference base class. The factory yields null for an optional
 * marker and a placeholder holding only the index for a reference token. Otherwise it returns a
 * new object built from the children of the argument list.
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
    public class IfcLibraryReference : IfcExternalReference
    {
	    public IfcLibraryReference(int index = -1) : base(index)
	    {
	    }

	    public IfcLibraryReference(IFCObjectReference objectReference) : base(objectReference)
	    {
	    }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
					return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		}

	    public static IFCBasicObject GenerateIfcLibraryReferenceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
		    if (dataType == "IFCLIBRARYREFERENCE")
			    position++;
		    else
		    {
			    int referenceIndex = GetReferenceIndex(entityTokenBuffer);
			    if (referenceIndex >= 0)
			    {
				    position++;
				    return new IfcLibraryReference(new IFCObjectReference(referenceIndex));

			    }
		    }

		    // Reached either after skipping the type name or, for any other non-reference token,
		    // with position unchanged; a non-list token gives null.
		    if (!(entityTokens[position] is IFCEntityTokenList childEntityTokens))
			    return null;

		    IfcLibraryReference ifcLibraryReference = new IfcLibraryReference(index);
		    position++;

		    int i = 0;
		    ifcLibraryReference.GenerateMembersFromEntityTokens(childEntityTokens.Children, ref i);
		    return ifcLibraryReference;
	    }

        /// <summary>
        /// Only base resolution runs, since this class holds no reference fields of its own.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;
			base.ResolveReferences(objectDictionary);
        }
    }
}
