/*
 * Wraps a double length value parsed from tokens, using the same forms as the other simple types:
 * a typed form read from its child list, a reference turned into a placeholder, or a bare number
 * read in place. An optional marker consumes its token and gives null.
 */
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using static Mirilix.IFC.IFCDataTransformation;
namespace Mirilix.IFC
{
    /// <summary>
    /// IfcLengthMeasure is a basic type of used as selection in attribute definition.
    /// </summary>
public class IfcLengthMeasure : IFCBasicObject
    {
        public double Value { get; set; }
        public IfcLengthMeasure(int index = -1) : base(index)
        {
        }

	    public IfcLengthMeasure(IFCObjectReference objectReference) : base(objectReference)
	    {
	    }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Base members are read first; the number comes from the token that position points to
			// after that.
			Value = Convert2Double(entityTokens, ref position);
		}

	    public static IFCBasicObject GenerateIfcLengthMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
	    {
		    if ((null == entityTokens) || (position >= entityTokens.Count))
			    return null;

		    if (entityTokens[position].IsOptional())
		    {
			    position++;
			    return null;
		    }

		    IfcLengthMeasure ifcLengthMeasure = new IfcLengthMeasure(index);
		    string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
		    string dataType = IFCDataTransformation.GetType(entityTokenBuffer);
		    if (dataType == "IFCLENGTHMEASURE")
		    {
			    position++;
			    // A typed form must be followed by a list token; otherwise null is returned with
			    // position one past the type name.
			    if (!(entityTokens[position] is IFCEntityTokenList childEntityTokens))
				    return null;

			    int i = 0;
			    ifcLengthMeasure.GenerateMembersFromEntityTokens(childEntityTokens.Children, ref i);
			    position++; // skip '); '
		    }
		    else
		    {
			    int referenceIndex = GetReferenceIndex(entityTokenBuffer);
			    if (referenceIndex >= 0)
			    {
				    position++;
				    return new IfcLengthMeasure(new IFCObjectReference(referenceIndex));

			    }
				ifcLengthMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
		    }
		    return ifcLengthMeasure;
	    }

	    /// <summary>
	    /// XmlConvert formats with the invariant culture, so 2.5 becomes "2.5" under any system
	    /// locale, never "2,5".
	    /// </summary>
	    public override string GetValueString()
	    {
		    return XmlConvert.ToString(Value);
	    }
    }
}
