/*
 * Parses a space program entity, which adds an identifier, three area requirements and a requested
 * spatial location to the inherited control attributes, and later replaces any of those five
 * attributes stored as references with the parsed objects. The generator yields null, a reference
 * placeholder, or an instance filled from the children of an attribute list. Filling runs the base
 * class first and then reads the five attributes in record order through one shared position.
 * ResolveReferences needs the dictionary of all parsed objects keyed by reference number and
 * treats each attribute separately.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSpaceProgram : IfcControl
    {
        public IfcSpaceProgram(int index = -1) : base(index)
        {

        }
        public IfcSpaceProgram(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        public IfcIdentifier SpaceProgramIdentifier { get; set; }

        public IfcAreaMeasure MaxRequiredArea { get; set; }

        public IfcAreaMeasure MinRequiredArea { get; set; }

        public IfcSpatialStructureElement RequestedLocation { get; set; }

        public IfcAreaMeasure StandardRequiredArea { get; set; }


        /// <summary>
        /// The order is identifier, maximum area, minimum area, requested location, then standard
        /// area, and each attribute consumes its own tokens; the three area attributes share one
        /// generator, so only their place in this sequence tells them apart.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            SpaceProgramIdentifier = (IfcIdentifier) IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position );
            MaxRequiredArea = (IfcAreaMeasure) IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens, ref position );
            MinRequiredArea = (IfcAreaMeasure) IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens, ref position );
            RequestedLocation = (IfcSpatialStructureElement) IfcSpatialStructureElement.GenerateIfcSpatialStructureElementFromEntityTokenList(entityTokens, ref position );
            StandardRequiredArea = (IfcAreaMeasure) IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList(entityTokens, ref position );
        }

        public static IFCBasicObject GenerateIfcSpaceProgramFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null or exhausted list gives null with position unchanged; an optional token is
            // consumed and null is returned.
            if (entityTokens == null || position >= entityTokens.Count) return null;
            //OPTIONAL
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);


            // A type token is skipped so that the attribute list after it is read.
            if (type == "IFCSPACEPROGRAM")
            {
                position++;
                
            }
            else
            {
                //Has Reference
                        int refIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                        // A token of another type that carries a reference such as 12 is consumed
                        // and returned as a placeholder carrying 12.
                        if (refIndex >= 0)
                        {
                            position++;
                            return new IfcSpaceProgram(new IFCObjectReference(refIndex));
                        }
            }


            // Without a type match or a reference, the current token is itself expected to be the
            // attribute list.
            IFCEntityTokenList refTokenListBase = entityTokens[position] as IFCEntityTokenList;

            if (refTokenListBase == null)
            {
                // Any token here that is not a list gives null, and this step does not move
                // position.
                return null;
            }
            IfcSpaceProgram returnObject = new IfcSpaceProgram(index);
            position++;
            int newPosition = 0;

            // The children are read from zero, and the outer position has already moved past the
            // list.
            returnObject.GenerateMembersFromEntityTokens(refTokenListBase.Children, ref newPosition);
            return returnObject;

        }

        /// <summary>
        /// Each of the five attributes is checked on its own, so one missing reference clears only
        /// that attribute.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);
            int refNumber = 0;

                    if (SpaceProgramIdentifier != null && SpaceProgramIdentifier.IsReference())
        {
            refNumber = SpaceProgramIdentifier.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(refNumber))
            {
                // A non-select type takes the dictionary object through an as cast, so a wrong
                // type gives null; a select type is rebuilt with the number as its index and
                // resolves itself.
                if(!SpaceProgramIdentifier.IsSelectType()){
                    SpaceProgramIdentifier = objectDictionary[refNumber] as IfcIdentifier;
                }
                else{
                    SpaceProgramIdentifier = new IfcIdentifier(refNumber) ;
                    SpaceProgramIdentifier.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                // A reference number absent from the dictionary sets the attribute to null.
                SpaceProgramIdentifier = null;
            }
        }
                    if (MaxRequiredArea != null && MaxRequiredArea.IsReference())
        {
            refNumber = MaxRequiredArea.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(refNumber))
            {
                if(!MaxRequiredArea.IsSelectType()){
                    MaxRequiredArea = objectDictionary[refNumber] as IfcAreaMeasure;
                }
                else{
                    MaxRequiredArea = new IfcAreaMeasure(refNumber) ;
                    MaxRequiredArea.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                MaxRequiredArea = null;
            }
        }
                    if (MinRequiredArea != null && MinRequiredArea.IsReference())
        {
            refNumber = MinRequiredArea.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(refNumber))
            {
                if(!MinRequiredArea.IsSelectType()){
                    MinRequiredArea = objectDictionary[refNumber] as IfcAreaMeasure;
                }
                else{
                    MinRequiredArea = new IfcAreaMeasure(refNumber) ;
                    MinRequiredArea.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                MinRequiredArea = null;
            }
        }
                    if (RequestedLocation != null && RequestedLocation.IsReference())
        {
            refNumber = RequestedLocation.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(refNumber))
            {
                if(!RequestedLocation.IsSelectType()){
                    // A dictionary entry of a class derived from IfcSpatialStructureElement passes
                    // this as cast, because as accepts subclasses.
                    RequestedLocation = objectDictionary[refNumber] as IfcSpatialStructureElement;
                }
                else{
                    RequestedLocation = new IfcSpatialStructureElement(refNumber) ;
                    RequestedLocation.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                RequestedLocation = null;
            }
        }
                    if (StandardRequiredArea != null && StandardRequiredArea.IsReference())
        {
            refNumber = StandardRequiredArea.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(refNumber))
            {
                if(!StandardRequiredArea.IsSelectType()){
                    StandardRequiredArea = objectDictionary[refNumber] as IfcAreaMeasure;
                }
                else{
                    StandardRequiredArea = new IfcAreaMeasure(refNumber) ;
                    StandardRequiredArea.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                StandardRequiredArea = null;
            }
        }
        }
    }
}
