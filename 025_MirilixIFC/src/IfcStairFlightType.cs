/*
 * Parses an IfcStairFlightType entity from tokens and resolves its PredefinedType reference
 * afterwards. The static generator turns an omitted token into null and a reference token into a
 * placeholder that holds only the index. An inline entity gets its bracketed child list read by
 * GenerateMembersFromEntityTokens, base attributes first and then the enum. ResolveReferences must
 * run after every object is in the dictionary, because it looks up the placeholder's index there
 * and replaces the placeholder, or clears it when the index is absent.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// http://www.buildingsmart-tech.org/ifc/IFC4/Add1/html/schema/ifccivilelements/lexical/ifcstairflighttype.htm
    /// </summary>
    public class IfcStairFlightType : IfcBuildingElementType
    {
        #region Properties
        /// <summary>
        /// Identifies the predefined types of a stair flight from which the type required may be set. EXPRESS definition: 
        /// 		/*	Currently Guide users to:
        ///STRAIGHT, WINDER, SPIRAL, CURVED, FREEFORM or USERDEFINED.	*/
        ///		ATTRIBUTE
        /// 	PredefinedType : IfcStairFlightTypeEnum;
        /// 	END_ENTITY;		
        /// </summary>
        public IfcStairFlightTypeEnum PredefinedType
        {
            get; set;
        }

        #endregion

        #region Constructors

        public IfcStairFlightType(int index = -1) : base(index)
        {
        }

        public IfcStairFlightType(IFCObjectReference objectReference) : base(objectReference)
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

            // The inherited attributes come first in the list, so the base must consume them
            // through the shared position before the enum token is reached.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // must be called first

            // The enum generator either wraps an index reference or maps the token text through
            // String2EnumType, which trims and upper-cases it, so " .winder. " gives WINDER and
            // unknown text gives EMPTY_STRING.
            PredefinedType = (IfcStairFlightTypeEnum)IfcStairFlightTypeEnum.GenerateIfcStairFlightTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate a stairFlightType object from an entity token list
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcStairFlightTypeFromEntityTokenList(List<IFCEntityToken> entityTokens,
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
            // Example: a type name at position 3 with its list at 4 leaves position at 4 here and
            // at 5 after parsing, just past the entity.
            if (instanceType == "IFCSTAIRFLIGHTTYPE")
            {
                position++;
            }
            else
            {
                // A token other than the type name is checked for a reference first; a placeholder
                // is returned and only that one token is consumed.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStairFlightType((new IFCObjectReference(referenceIndex)));
                }
            }

            // Whichever branch led here, the current token has to be the attribute list, otherwise
            // the method gives null.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return null;

            IfcStairFlightType thisObject = new IfcStairFlightType(index);

            position++;
            int pos = 0;
            // A separate counter walks the children, so the outer position reflects only the
            // tokens this method steps over.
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
            // Nothing is done unless PredefinedType still carries a reference; a parsed inline
            // value or a null is kept.
            if (this.PredefinedType != null && this.PredefinedType.IsReference())
            {
                nReferenceIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nReferenceIndex))
                {
                    if (!this.PredefinedType.IsSelectType())
                        this.PredefinedType = objectDictionary[nReferenceIndex] as IfcStairFlightTypeEnum;
                    else
                    {
                        // A select type gets a new wrapper built from the index and resolved
                        // against the same dictionary instead of the stored object itself.
                        this.PredefinedType = new IfcStairFlightTypeEnum(nReferenceIndex);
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
