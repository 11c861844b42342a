using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;


namespace Mirilix.IFC
{
    /// <summary>
    /// <para>A sensor type defines standard values of a particular type of sensor which may occur in different sizes.</para>
    /// <para> HISTORY: New entity in IFC2x2</para>
    /// </summary>

    public class IfcSensorType : IfcDistributionControlElementType
    {
        /*** Constructor ***/

        public IfcSensorType(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Placeholder holding only a reference index until resolved.
        /// </summary>
        public IfcSensorType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /*** Public Members ***/

        private IfcSensorTypeEnum _predefinedType = null;
        /// <summary>
        /// <para>User defined sensor type enumeration, for which the type is identified by the enumeration value USERDEFINED.</para>
        /// <para>IFC2x2: Enhanced with addition of PredefinedType.IfcSensorTypeEnum</para>
        /// <para>   - TOPLEVELESDIT2: Added missing IfcSensorTypeEnum value ILLUMINANCESENSOR</para>
        /// </summary>
        public IfcSensorTypeEnum PredefinedType { get => _predefinedType; set => _predefinedType = value; }

        /*** Regular Methods ***/

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Base attributes come first; PredefinedType is the last attribute read.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // An omitted type gives null, and an unknown literal depends on the enum parser.
            _predefinedType = (IfcSensorTypeEnum)IfcSensorTypeEnum.GenerateIfcSensorTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /*** Static Members ***/

        /// <summary>
        /// <para>Tries to create an IFCEntity with the value type IfcSensorType<para>
        /// <para>This method requires the type name inside IfcSensorType EntityTokenList, if not available the object must be a reference<para>
        /// </summary>
        public static IFCBasicObject GenerateIfcSensorTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position at the end of the tokens.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An omitted attribute consumes its token and yields null.
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            {
                string buffer = entityTokens[position].EntityTokenBuffer;
                string type = IFCDataTransformation.GetType(buffer);

                // The type name is consumed, and the next token must be the attribute list.
                if (type == "IFCSENSORTYPE")
                {
                    position = position + 1;
                }
                else
                {
                    // try to get a reference
                    int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                    // A reference consumes one token and returns an unresolved placeholder.
                    if (referenceIndex >= 0)
                    {
                        position = position + 1;
                        return new IfcSensorType(new IFCObjectReference(referenceIndex));
                    }
                }
            }

            // contain the properties of the entity
            IFCEntityTokenList entityTokenList = position < entityTokens.Count ? entityTokens[position] as IFCEntityTokenList : null;

            // A type name without a following list gives null after the name is consumed.
            if (entityTokenList == null)
                return null;

            IfcSensorType ifcObj = new IfcSensorType(index);

            position = position + 1;    // consume the token containing the entity information

            // generate the properties of this entity
            int internalPosition = 0;
            // Attributes are parsed from the children with a counter starting at 0, so the outer
            // position moves one token.
            ifcObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref internalPosition);
            return ifcObj;
        }


        /*** ResolveReferences ***/

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // A null dictionary leaves the placeholder in place.
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int refId = 0;
            if (_predefinedType != null && _predefinedType.IsReference())
            {
                refId = _predefinedType.ObjectReference.ReferenceIndex;
                // A missing index clears PredefinedType to null; a found entry of another type
                // also becomes null through the as cast.
                if (objectDictionary.ContainsKey(refId))
                {
                    if (_predefinedType.IsSelectType() == false)
                    {
                        _predefinedType = objectDictionary[refId] as IfcSensorTypeEnum;
                    }
                    else
                    {
                        // A select-type placeholder is rebuilt from the index and resolves itself.
                        _predefinedType = new IfcSensorTypeEnum(refId);
                        _predefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    _predefinedType = null;
                }
            }
        }
    }
}
