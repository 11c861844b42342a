/*
 * Reads an IfcStairFlight entity from a token list and then resolves its two length attributes
 * against the parsed objects. The static generator returns null for an omitted token and a
 * reference-only placeholder for a reference token; otherwise it parses the following bracketed
 * list. GenerateMembersFromEntityTokens lets the base class consume the inherited attributes, then
 * reads the riser count, tread count, riser height and tread length, in that fixed order, from the
 * same running position. ResolveReferences later replaces either length that is still only a
 * reference with the object stored under its index.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// http://www.buildingsmart-tech.org/ifc/IFC4/Add1/html/schema/ifccivilelements/lexical/ifcstairflight.htm
    /// </summary>
    public class IfcStairFlight : IfcBuildingElement
    {
        #region Properties

        /// <summary>
        /// The number of risers of the stair flight. EXPRESS definition: 
        /// 	ATTRIBUTE
        /// 		PredefinedType : OPTIONAL IfcStairFlightTypeEnum; 
        /// 	NumberOfRiser : INTEGER;
        /// 	NumberOfTreads : INTEGER;
        /// 	RiserHeight : IfcPositiveLengthMeasure;
        /// 	TreadLength : IfcPositiveLengthMeasure;
        /// 	WHERE
        /// 		WR41 :	(HASHEXISTED(SELF\IfcObject.IsTypedBy) AND (HIINDEX(SELF\IfcObject.IsTypedBy) > 0)) OR
        /// 				((SELF\IfcObject.IsTypedBy <*> NVL(IfcRelDefinesByType, [])) = 1);
        /// 	END_ENTITY;		
        /// </summary>
        public int NumberOfRiser
        {
            get;set;
        }

        public int NumberOfTreads
        {
            get;set;
        }

        public IfcPositiveLengthMeasure RiserHeight
        {
            get;set;
        }

        public IfcPositiveLengthMeasure TreadLength
        {
            get; set;
        }
        #endregion

        #region Constructors

        public IfcStairFlight(int index = -1) : base(index)
        {
        }

        public IfcStairFlight(IFCObjectReference objectReference) : base(objectReference)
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

            // The four attributes below follow the inherited ones in the token order, so the base
            // has to advance the shared position past them before these reads start.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // must be called first

            // The two counts are read as plain ints in sequence, each moving position forward, so
            // swapping these lines would read risers and treads from each other's tokens.
            NumberOfRiser = IFCDataTransformation.Convert2Int(entityTokens, ref position);
            NumberOfTreads = IFCDataTransformation.Convert2Int(entityTokens, ref position);
            // The generator's IFCBasicObject is cast to the length type; a null result, such as
            // for an omitted attribute, stays null after the cast.
            RiserHeight = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
            TreadLength = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate a stairFlight object from an entity token list
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcStairFlightFromEntityTokenList(List<IFCEntityToken> entityTokens,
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
            // Example: with the type name at position 10 and its list at 11, position becomes 11
            // here and 12 once the list is read, ending on the next token.
            if (instanceType == "IFCSTAIRFLIGHT")
            {
                position++;
            }
            else
            {
                // A token that is not the type name may be a reference; in that case a placeholder
                // holding only the index is returned after stepping over that single token.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcStairFlight((new IFCObjectReference(referenceIndex)));
                }
            }

            // The token at position must be the bracketed attribute list, whether or not a type
            // name came before it; anything else yields null.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return null;

            IfcStairFlight thisObject = new IfcStairFlight(index);

            position++;
            int pos = 0;
            // The children are parsed with a fresh counter from 0, so nested reads never move the
            // caller's position beyond the list token.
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

            // The same index variable is reused for both length attributes; each block assigns it
            // before use.
            int nReferenceIndex = 0;
            // Only lengths that still hold a reference need resolving; the two int counts never
            // do, and inline or null lengths stay unchanged.
            if (this.RiserHeight != null && this.RiserHeight.IsReference())
            {
                nReferenceIndex = this.RiserHeight.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nReferenceIndex))
                {
                    if (!this.RiserHeight.IsSelectType())
                        this.RiserHeight = objectDictionary[nReferenceIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.RiserHeight = new IfcPositiveLengthMeasure(nReferenceIndex);
                        this.RiserHeight.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.RiserHeight = null;
            }
            if (this.TreadLength != null && this.TreadLength.IsReference())
            {
                nReferenceIndex = this.TreadLength.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nReferenceIndex))
                {
                    if (!this.TreadLength.IsSelectType())
                        this.TreadLength = objectDictionary[nReferenceIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        this.TreadLength = new IfcPositiveLengthMeasure(nReferenceIndex);
                        this.TreadLength.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.TreadLength = null;
            }

        }

        #endregion
    }
}
