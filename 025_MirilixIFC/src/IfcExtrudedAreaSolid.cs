/*
 * Parses and links an extruded solid that adds a direction and a depth to the attributes inherited
 * from IfcSweptAreaSolid. The static generator turns the current token into null, a reference
 * placeholder or a filled object. GenerateMembersFromEntityTokens lets the base read its
 * attributes before ExtrudedDirection and Depth. ResolveReferences runs once all entities are
 * indexed and swaps each placeholder for the dictionary entry of the same index, or sets it to
 * null when no entry exists.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    #region ENTITY IfcExtrudedAreaSolid
    public class IfcExtrudedAreaSolid : IfcSweptAreaSolid
    {
        #region Ctors
        public IfcExtrudedAreaSolid(int index = -1) : base(index)
        {
            
        }
        public IfcExtrudedAreaSolid(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Type: IfcDirection.
        /// </summary>
        public IfcDirection ExtrudedDirection { get; set; }
        /// <summary>
        /// Type: IfcPositiveLengthMeasure.
        /// </summary>
        public IfcPositiveLengthMeasure Depth { get; set; }
        #endregion
        #region Member Functions
        /// <summary>
        /// Generate Members from a token list. Used during IFC Parsing.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            // The inherited attributes come before the own ones in the list, so the base must
            // advance position past them first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // ExtrudedDirection and then Depth are read from the shared position, which each
            // generator receives by ref, so their order must follow the attribute order.
            ExtrudedDirection = IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position) as IfcDirection;
            Depth = IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position) as IfcPositiveLengthMeasure;
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Generate Object from a token list. Used during IFC Parsing.
        /// </summary>
        public static IFCBasicObject GenerateIfcExtrudedAreaSolidFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no token left, null is returned without moving position.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            // An omitted value still uses up its token before null is returned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            //Check for Object Reference
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            // Only the exact keyword is consumed here; the attribute list must then be the next
            // token.
            if (type == "IFCEXTRUDEDAREASOLID")
            {
                position++;
            }
            else
            {
                // A non-negative reference index produces a placeholder and consumes one token.
                // Any other token is tried directly as an inline attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcExtrudedAreaSolid(new Data.IFCObjectReference(referenceIndex));
                }
            }
            // A token that is not a list ends parsing with null.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return null;
            IfcExtrudedAreaSolid tmp = new IfcExtrudedAreaSolid(index);
            position++;
            // Child attributes are indexed from 0 inside the nested list, independent of the outer
            // position.
            int listPosition = 0;
            tmp.GenerateMembersFromEntityTokens(tokenList.Children, ref listPosition);
            return tmp;
        }

        #endregion
        /// <summary>
        /// Internally used resolve references. It resolves references to object for all IFCSelect and IFCObject references.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            // Inherited references are resolved first, in the same order used for parsing.
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if(ExtrudedDirection != null && ExtrudedDirection.IsReference())
            {
                referenceIndex = ExtrudedDirection.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A non-select reference is replaced by the indexed object, and the as cast
                    // makes it null if that entry is not an IfcDirection.
                    if (!ExtrudedDirection.IsSelectType())
                    {
                        ExtrudedDirection = objectDictionary[referenceIndex]  as IfcDirection;
                    }
                    else
                    {
                        // For a select type, a new IfcDirection is created with the reference
                        // index as its index argument and resolves its own references.
                        ExtrudedDirection = new IfcDirection(referenceIndex) as IfcDirection;
                        ExtrudedDirection.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary clears ExtrudedDirection.
                    ExtrudedDirection = null;
                }
            }
            if(Depth != null && Depth.IsReference())
            {
                referenceIndex = Depth.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Depth.IsSelectType())
                    {
                        // The stored entry becomes null through the as cast if it is not an
                        // IfcPositiveLengthMeasure.
                        Depth = objectDictionary[referenceIndex]  as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        Depth = new IfcPositiveLengthMeasure(referenceIndex) as IfcPositiveLengthMeasure;
                        Depth.ResolveReferences( objectDictionary);
                    }
                }
                else
                {
                    // A missing index clears Depth.
                    Depth = null;
                }
            }
        }

    }
    #endregion
}
