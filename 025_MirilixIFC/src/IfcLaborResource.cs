/*
 * Builds a labor resource entity from tokens: first the construction-resource attributes read by
 * the base class, then an optional SkillSet text. The factory accepts either the type-name token
 * followed by an argument list, or a reference token, which yields a placeholder holding only the
 * index. After every entity is parsed, ResolveReferences replaces a placeholder SkillSet with the
 * object stored under its index in the shared dictionary.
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
    public class IfcLaborResource : IfcConstructionResource
    {
	    public IfcLaborResource(int index = -1) : base(index)
	    {
	    }

	    public IfcLaborResource(IFCObjectReference objectReference) : base(objectReference)
	    {
	    }

		
        /// <summary>
        /// An optional list of skills associated with this labor resource. Each skill is given as a text string. Typically, the set of entries are expected to follow a consistent set of names for labor categories.
        /// </summary>
        /// <remarks>
        /// IfcText
        /// </remarks>
        public IfcText SkillSet { get; set; }

		/// <summary>
		/// Attribute order matters here: the base attributes take the first tokens of the argument
		/// list and SkillSet takes the next one.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
					return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			SkillSet = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position, -1);
		}

	    public static IFCBasicObject GenerateIfcLaborResourceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
		    if (dataType == "IFCLABORRESOURCE")
			    position++;
		    else
		    {
			    // If the token is neither the type name nor a reference, position is left
			    // unchanged and the current token must itself be the argument list.
			    int referenceIndex = GetReferenceIndex(entityTokenBuffer);
			    if (referenceIndex >= 0)
			    {
				    position++;
				    return new IfcLaborResource(new IFCObjectReference(referenceIndex));

			    }
		    }

		    if (!(entityTokens[position] is IFCEntityTokenList childEntityTokens))
			    return null;

		    IfcLaborResource ifcLaborResource = new IfcLaborResource(index);
		    // The whole list token is skipped in the outer list, and the members are read from its
		    // children using a separate index that starts at 0.
		    position++;

		    int i = 0;
		    ifcLaborResource.GenerateMembersFromEntityTokens(childEntityTokens.Children, ref i);
		    return ifcLaborResource;
	    }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;

			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;
			if (null != SkillSet)
			{
				// Only placeholders are replaced. An unknown index sets SkillSet to null, and a
				// dictionary entry of another type also ends up null through the as cast.
				if (SkillSet.IsReference())
				{
					referenceIndex = SkillSet.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(referenceIndex))
					{
						if (!SkillSet.IsSelectType())
						{
							SkillSet = objectDictionary[referenceIndex] as IfcText;
						}
						else
						{
							SkillSet = new IfcText(referenceIndex);
							SkillSet.ResolveReferences(objectDictionary);
						}
					}
					else
						SkillSet = null;
				}
			}
        }
    }
}
