/*
 * Reads an outlet type entity whose only attribute of its own is the predefined outlet kind, and
 * resolves that attribute when it was given as a reference. Parsing hands the inherited flow
 * terminal type attributes to the base. It then passes the next token to the IfcOutletTypeEnum
 * generator, which also accepts a bare enumeration token. ResolveReferences must run after the
 * dictionary holds the referenced objects.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcOutletType : IfcFlowTerminalType
    {
        //*** CONSTRUCTORS ***
        #region Constructors

        public IfcOutletType(int index = -1)
           : base(index)
        {}

        public IfcOutletType(Data.IFCObjectReference objectReference)
           : base(objectReference)
        {}

        #endregion

        //*** MEMBERS DECLARATION ***
        #region Members Declaration

        public IfcOutletTypeEnum PredefinedType { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // PredefinedType is read after every inherited attribute has advanced position. A bare
            // enumeration token becomes a new IfcOutletTypeEnum, an optional token leaves it null,
            // and a reference yields a placeholder.
            PredefinedType = (IfcOutletTypeEnum)IfcOutletTypeEnum.GenerateIfcOutletTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        #endregion
        
        //*** STATIC METHOD ***
        #region Static Method

        public static Base.IFCBasicObject GenerateIfcOutletTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string strBuffer = entityTokens[position].EntityTokenBuffer;
            string strConcept = IFCDataTransformation.GetType(strBuffer);
            if (strConcept == "IFCOUTLETTYPE")
                position++;
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcOutletType(new Data.IFCObjectReference(refIndex));
                }
            }

            // When the type name matched, this is the token after it; otherwise the current token
            // itself is used as the attribute list.
            IFCEntityTokenList subTokens = entityTokens[position] as IFCEntityTokenList;
            if (subTokens == null)
                return null;

            IfcOutletType ifcObject = new IfcOutletType(index);
            position++;
            int i = 0;
            ifcObject.GenerateMembersFromEntityTokens(subTokens.Children, ref i);
            return ifcObject;
        }

        #endregion
        //*** METHODS ***
        #region Methods

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
            int nIndex = 0;

            // Only a placeholder made from a reference token needs resolving; an enumeration
            // parsed inline already holds its Value.
            if ((PredefinedType != null) && PredefinedType.IsReference())
            {
                nIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    // The dictionary object replaces the placeholder only when it is an
                    // IfcOutletTypeEnum; otherwise PredefinedType becomes null.
                    if (!PredefinedType.IsSelectType())
                        PredefinedType = objectDictionary[nIndex] as IfcOutletTypeEnum;
                    else
                    {
                        PredefinedType = new IfcOutletTypeEnum(nIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                    PredefinedType = null;
            }
        }

        #endregion
    }
}
