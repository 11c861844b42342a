/*
 * Reads a space entity, which adds an interior or exterior flag and an elevation with flooring to
 * the inherited spatial structure attributes, and later links those two attributes to the objects
 * their references name. The static generator returns null, a reference placeholder, or a filled
 * instance. Filling runs the base class first and then reads the two attributes in record order.
 * ResolveReferences expects a dictionary that holds every parsed object keyed by reference number.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSpace : IfcSpatialStructureElement
    {
        public IfcSpace(int index = -1) : base(index)
        {

        }
        public IfcSpace(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        public IfcInternalOrExternalEnum InteriorOrExteriorSpace { get; set; }

        public IfcLengthMeasure ElevationWithFlooring { get; set; }


        /// <summary>
        /// One position is shared by the base call and both attribute generators, so swapping these
        /// lines would assign tokens to the wrong attributes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            InteriorOrExteriorSpace = (IfcInternalOrExternalEnum) IfcInternalOrExternalEnum.GenerateIfcInternalOrExternalEnumFromEntityTokenList(entityTokens, ref position );
            ElevationWithFlooring = (IfcLengthMeasure) IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position );
        }

        public static IFCBasicObject GenerateIfcSpaceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null or exhausted list returns null without touching position; an optional token
            // is consumed and also returns null.
            if (entityTokens == null || position >= entityTokens.Count) return null;
            //OPTIONAL
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);


            // For example, a token of type IFCSPACE moves position on by one, and the list token
            // after it supplies the attributes.
            if (type == "IFCSPACE")
            {
                position++;
                
            }
            else
            {
                //Has Reference
                        int refIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                        // A token of another type that carries reference number 5, say, is
                        // consumed and becomes a placeholder holding reference 5.
                        if (refIndex >= 0)
                        {
                            position++;
                            return new IfcSpace(new IFCObjectReference(refIndex));
                        }
            }


            // This is reached either after the type token was skipped or, when no reference was
            // found, on the current token, which has not been moved past.
            IFCEntityTokenList refTokenListBase = entityTokens[position] as IFCEntityTokenList;

            if (refTokenListBase == null)
            {
                return null;
            }
            // The instance is created only once a list token is confirmed, and position then moves
            // past that single list token.
            IfcSpace returnObject = new IfcSpace(index);
            position++;
            int newPosition = 0;

            returnObject.GenerateMembersFromEntityTokens(refTokenListBase.Children, ref newPosition);
            return returnObject;

        }

        /// <summary>
        /// The base class resolves its references first; each attribute still left as a placeholder
        /// is then looked up by its reference number.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);
            int refNumber = 0;

                    if (InteriorOrExteriorSpace != null && InteriorOrExteriorSpace.IsReference())
        {
            refNumber = InteriorOrExteriorSpace.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(refNumber))
            {
                // A non-select type takes the dictionary object through an as cast, which gives
                // null on a type mismatch; a select type gets a fresh instance indexed by the
                // number, which then resolves itself.
                if(!InteriorOrExteriorSpace.IsSelectType()){
                    InteriorOrExteriorSpace = objectDictionary[refNumber] as IfcInternalOrExternalEnum;
                }
                else{
                    InteriorOrExteriorSpace = new IfcInternalOrExternalEnum(refNumber) ;
                    InteriorOrExteriorSpace.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                // An unknown reference number clears the attribute instead of keeping the
                // placeholder.
                InteriorOrExteriorSpace = null;
            }
        }
                    if (ElevationWithFlooring != null && ElevationWithFlooring.IsReference())
        {
            refNumber = ElevationWithFlooring.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(refNumber))
            {
                if(!ElevationWithFlooring.IsSelectType()){
                    ElevationWithFlooring = objectDictionary[refNumber] as IfcLengthMeasure;
                }
                else{
                    ElevationWithFlooring = new IfcLengthMeasure(refNumber) ;
                    ElevationWithFlooring.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                ElevationWithFlooring = null;
            }
        }
        }
    }
}
