/*
 * Parses a single string attribute from a tokenized entity list and returns it through
 * GetValueString. The static factory looks at the token at position and takes one of four paths.
 * An optional marker is consumed and yields null. A typed form has its value in the following
 * child token list. A reference becomes an unresolved placeholder. Any other token is read in
 * place as the value.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using static Mirilix.IFC.IFCDataTransformation;

namespace Mirilix.IFC
{
    /// <remarks>
    /// defined in as a string
    /// 
    /// IfcLabel = string;
    /// </remarks>
    public class IfcLabel : IFCBasicObject
    {
        public string Value { get; set; }
        public IfcLabel(int index = -1) : base(index)
        {
        }

	    public IfcLabel(IFCObjectReference objectReference) : base(objectReference)
	    {
	    }

		/// <summary>
		/// The base class reads its members first, so the string comes from whatever token the
		/// shared position points to afterwards.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			Value = Convert2String(entityTokens, ref position);
		}

	    public static IFCBasicObject GenerateIfcLabelFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
	    {
		    if ((null == entityTokens) || (position >= entityTokens.Count))
			    return null;

		    if (entityTokens[position].IsOptional())
		    {
			    position++;
			    return null;
		    }

		    IfcLabel ifcLabel = new IfcLabel(index);
		    string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
		    string dataType = IFCDataTransformation.GetType(entityTokenBuffer);
		    if (dataType == "IFCLABEL")
		    {
			    position++;
			    // If the token after the type name is not a list, null is returned with position
			    // already one past the type name.
			    if (!(entityTokens[position] is IFCEntityTokenList childEntityTokens))
				    return null;

			    int i = 0;
			    ifcLabel.GenerateMembersFromEntityTokens(childEntityTokens.Children, ref i);
			    position++; // skip '); '
		    }
		    else
		    {
			    int referenceIndex = GetReferenceIndex(entityTokenBuffer);
			    // A non-negative index means the token refers to another entity. The placeholder
			    // holds only that index and is filled in later by the owning entity's
			    // ResolveReferences.
			    if (referenceIndex >= 0)
			    {
				    position++;
				    return new IfcLabel(new IFCObjectReference(referenceIndex));

			    }
				ifcLabel.GenerateMembersFromEntityTokens(entityTokens, ref position);
		    }
		    return ifcLabel;
	    }

	    public override string GetValueString()
	    {
		    return Value;
		}
    }
}
