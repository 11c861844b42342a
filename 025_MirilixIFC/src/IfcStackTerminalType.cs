/*
 * Builds an IfcStackTerminalType from parsed IFC entity tokens and later swaps its PredefinedType
 * placeholder for the stored object. The static generator sorts the token at the current position
 * into an omitted value, a bare reference or an inline entity. For an inline entity,
 * GenerateMembersFromEntityTokens reads the bracketed child list: the base class takes the
 * inherited attributes first, then the enum. ResolveReferences runs afterwards with a dictionary
 * keyed by object index, so a PredefinedType that holds only a reference is replaced by the object
 * stored under that index.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// http://www.buildingsmart-tech.org/ifc/IFC4/Add1/html/schema/ifcsharedbldgserviceselements/lexical/ifcstackterminaltype.htm
    /// </summary>
    public class IfcStackTerminalType : IfcFlowTerminalType
    {
        #region Properties

        /// <summary>
        /// The predefined type for this occurrence of element. EXPRESS definition: 
        /// 	ATTRIBUTE
        /// 		PredefinedType : IfcStackTerminalTypeEnum;
        /// 	END_ENTITY;		
        /// </summary>
        public IfcStackTerminalTypeEnum PredefinedType
        {
            get; set;
        }

        #endregion

        #region Constructors

        public IfcStackTerminalType(int index = -1) : base(index)
        {
        }

        public IfcStackTerminalType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// generate members from the entity tokens
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // must be called first

            // The enum generator returns null for an omitted token and a reference-only wrapper
            // for a reference token. Otherwise its Value comes from String2EnumType, which trims
            // and upper-cases the text, so ".cowl." gives COWL and any unlisted text gives
            // EMPTY_STRING.
            PredefinedType = (IfcStackTerminalTypeEnum)IfcStackTerminalTypeEnum.GenerateIfcStackTerminalTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate a stackTerminalType object from an entity token list
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcStackTerminalTypeFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenString = entityTokens[position].EntityTokenBuffer;
            string instanceType = IFCDataTransformation.GetType(entityTokenString);
            // Example: with the type name at position 5 and its list at 6, position becomes 6 here
            // and 7 further down, which leaves it on the token after this entity.
            if (instanceType == "IFCSTACKTERMINALTYPE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStackTerminalType((new IFCObjectReference(referenceIndex)));
                }
            }

            // This point is reached after the type name and also when the token is neither the
            // name nor a reference; in both cases the token now at position must be a list, or
            // null is returned.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return null;

            IfcStackTerminalType thisObject = new IfcStackTerminalType(index);

            position++;
            int pos = 0;
            // The children are read with their own counter starting at 0, so the caller's position
            // moves only past the name and list tokens.
            thisObject.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);

            return thisObject;
        }

        /// <summary>
        /// Resolve the reference in this object
        /// </summary>
        /// <param name="objectDictionary"></param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int nReferenceIndex = 0;
            if (this.PredefinedType != null && this.PredefinedType.IsReference())
            {
                nReferenceIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
                // If the referenced index is missing from the dictionary, PredefinedType becomes
                // null instead of keeping an unresolved placeholder.
                if (objectDictionary.ContainsKey(nReferenceIndex))
                {
                    if (!this.PredefinedType.IsSelectType())
                        this.PredefinedType = objectDictionary[nReferenceIndex] as IfcStackTerminalTypeEnum;
                    else
                    {
                        // For a select type, a new wrapper is built from the index and resolved
                        // against the same dictionary instead of taking the stored object
                        // directly.
                        this.PredefinedType = new IfcStackTerminalTypeEnum(nReferenceIndex);
                        this.PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.PredefinedType = null;
            }

        }

        #endregion
    }
}
