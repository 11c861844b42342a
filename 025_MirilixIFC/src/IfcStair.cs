using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// http://www.buildingsmart-tech.org/ifc/IFC4/Add1/html/schema/ifccivilelements/lexical/ifcstair.htm
    /// </summary>
    public class IfcStair : IfcBuildingElement
    {
        #region Properties

        /// <summary>
        /// Identifies the predefined types of a stair from which the type required may be set. EXPRESS definition: 
        /// 		/*	Currently Guide users to:
        ///STRAIGHT_RUN_STAIR, TWO_STRAIGHT_RUN_STAIR, QUARTER_WINDING_STAIR, QUARTER_TURN_STAIR, HALF_WINDING_STAIR, HALF_TURN_STAIR, TWO_QUARTER_WINDING_STAIR, TWO_QUARTER_TURN_STAIR,
        ///THREE_QUARTER_WINDING_STAIR,THREE_QUARTER_TURN_STAIR, SPIRAL_STAIR, DOUBLE_RETURN_STAIR or USERDEFINED.
        ///	If omitted use the public attributes of the associated type instead.	*/
        ///		ATTRIBUTE
        /// 	PredefinedType : OPTIONAL IfcStairTypeEnum;
        /// 	ShapeType : IfcStairTypeEnum;
        /// 	WHERE
        /// 		WR41 :	(HASHEXISTED(SELF\IfcObject.IsTypedBy) AND (HIINDEX(SELF\IfcObject.IsTypedBy) > 0)) XOR
        /// 				((SELF\IfcObject.IsTypedBy <*> NVL(IfcRelDefinesByType, [])) = 1);
        /// 	END_ENTITY;		
        /// </summary>
        public IfcStairTypeEnum ShapeType
        {
            get;set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an unreferenced stair; -1 means it has no entity number.
        /// </summary>
        public IfcStair(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Creates a placeholder that holds only a reference index until ResolveReferences runs.
        /// </summary>
        public IfcStair(IFCObjectReference objectReference) : base(objectReference)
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

            // The shape type follows every inherited attribute, so the base must read first and
            // advance the position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // must be called first

            // Omitted gives null; a reference gives a placeholder that is resolved later.
            ShapeType = (IfcStairTypeEnum)IfcStairTypeEnum.GenerateIfcStairTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate a stair object from an entity token list
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcStairFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            // Returns null without moving the position when there is nothing left to read.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An omitted attribute uses one token and gives no object.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenString = entityTokens[position].EntityTokenBuffer;
            string instanceType = IFCDataTransformation.GetType(entityTokenString);
            if (instanceType == "IFCSTAIR")
            {
                // Moves from the type name to its attribute list.
                position++;
            }
            else
            {
                // When the token is neither the type name nor a reference, it is treated as the
                // attribute list itself.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStair((new IFCObjectReference(referenceIndex)));
                }
            }

            // If the token is not a list, the method returns null without advancing.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return null;

            IfcStair thisObject = new IfcStair(index);

            // The list counts as one outer token; its members are read by their own index,
            // starting at 0.
            position++;
            int pos = 0;
            thisObject.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);

            return thisObject;
        }

        /// <summary>
        /// Resolve the reference in this object
        /// </summary>
        /// <param name="objectDictionary"></param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // Without a dictionary, nothing is resolved.
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int nReferenceIndex = 0;
            // Only a reference placeholder is replaced; a value parsed inline is kept.
            if (this.ShapeType != null && this.ShapeType.IsReference())
            {
                nReferenceIndex = this.ShapeType.ObjectReference.ReferenceIndex;
                // A missing target clears ShapeType to null, and a target of another type also
                // ends as null after the cast.
                if (objectDictionary.ContainsKey(nReferenceIndex))
                {
                    if (!this.ShapeType.IsSelectType())
                        this.ShapeType = objectDictionary[nReferenceIndex] as IfcStairTypeEnum;
                    else
                    {
                        // For a select type, a new wrapper is built around the index and resolves
                        // its own contents.
                        this.ShapeType = new IfcStairTypeEnum(nReferenceIndex);
                        this.ShapeType.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.ShapeType = null;
            }

        }

        #endregion
    }
}
