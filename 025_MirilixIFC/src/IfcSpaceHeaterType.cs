/*
 * Parses a space heater type entity whose only attribute beyond the inherited energy conversion
 * device type ones is a predefined heater kind, and resolves that attribute when it was stored as
 * a reference. The generator consumes an optional marker, a reference token, or an attribute list
 * that may be preceded by a type token, and fills members from the list's children.
 * ResolveReferences must be called after all records are parsed into the dictionary.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSpaceHeaterType : IfcEnergyConversionDeviceType
    {
        public IfcSpaceHeaterType(int index = -1) : base(index)
        {

        }
        public IfcSpaceHeaterType(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        public IfcSpaceHeaterTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// The predefined type is read after all base attributes, through the same advancing
        /// position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            PredefinedType = (IfcSpaceHeaterTypeEnum) IfcSpaceHeaterTypeEnum.GenerateIfcSpaceHeaterTypeEnumFromEntityTokenList(entityTokens, ref position );
        }

        public static IFCBasicObject GenerateIfcSpaceHeaterTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null for a null or exhausted list, or later when no attribute list is found;
            // an optional token is consumed before null is returned.
            if (entityTokens == null || position >= entityTokens.Count) return null;
            //OPTIONAL
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);


            // A matching type name skips that token; otherwise a reference number of 0 or more
            // turns the token into a placeholder.
            if (type == "IFCSPACEHEATERTYPE")
            {
                position++;
                
            }
            else
            {
                //Has Reference
                        int refIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                        if (refIndex >= 0)
                        {
                            position++;
                            return new IfcSpaceHeaterType(new IFCObjectReference(refIndex));
                        }
            }


            IFCEntityTokenList refTokenListBase = entityTokens[position] as IFCEntityTokenList;

            if (refTokenListBase == null)
            {
                return null;
            }
            IfcSpaceHeaterType returnObject = new IfcSpaceHeaterType(index);
            position++;
            // Attributes are read from the list's children starting at zero, independent of the
            // outer position.
            int newPosition = 0;

            returnObject.GenerateMembersFromEntityTokens(refTokenListBase.Children, ref newPosition);
            return returnObject;

        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);
            int refNumber = 0;

                    // An attribute whose IsReference is false is left as parsed.
                    if (PredefinedType != null && PredefinedType.IsReference())
        {
            refNumber = PredefinedType.ObjectReference.ReferenceIndex;
            if (objectDictionary.ContainsKey(refNumber))
            {
                // A non-select type takes the dictionary object through an as cast, so a mismatch
                // gives null; a select type gets a new instance indexed by the number, which
                // resolves its own references; a missing number gives null.
                if(!PredefinedType.IsSelectType()){
                    PredefinedType = objectDictionary[refNumber] as IfcSpaceHeaterTypeEnum;
                }
                else{
                    PredefinedType = new IfcSpaceHeaterTypeEnum(refNumber) ;
                    PredefinedType.ResolveReferences(objectDictionary);
                }
            }
            else
            {
                PredefinedType = null;
            }
        }
        }
    }
}
