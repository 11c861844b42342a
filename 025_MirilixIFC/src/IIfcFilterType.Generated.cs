/*
 * Models a filter type entity that extends a flow treatment device type with one PredefinedType
 * enumeration attribute. Parsing starts in the static generator, which accepts either the entity
 * name or a reference token. Control then passes to GenerateMembersFromEntityTokens, where the
 * base class reads the inherited attributes before PredefinedType is read. ResolveReferences must
 * run after all objects are in the dictionary, so that a placeholder PredefinedType can be
 * replaced with the stored object.
 */
#region USING DIRECTIVES
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion // USING DIRECTIVES

namespace Mirilix.IFC
{
    public class IfcFilterType : IfcFlowTreatmentDeviceType
    {
        public IfcFilterType(int index = -1) : base(index) {}
        /// <summary>
        /// Builds a placeholder that carries only a reference until ResolveReferences replaces it.
        /// </summary>
        public IfcFilterType(IFCObjectReference objectReference) : base(objectReference) { }


        #region Property: PredefinedType
        /// <summary>
        /// Identifies the predefined types of a filter element from which the type required may be set.
        /// <para>IfcFilterType#PredefinedType</para>
        /// </summary>
        private IfcFilterTypeEnum m_oPredefinedType = null;

        /// <summary>
        /// Identifies the predefined types of a filter element from which the type required may be set.
        /// <para>IfcFilterType#PredefinedType</para>
        /// </summary>
        public IfcFilterTypeEnum PredefinedType
        {
            get { return m_oPredefinedType; }
            set { m_oPredefinedType = value;}
        }
        #endregion // Property: PredefinedType


        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, 
            ref int position)
        {
            if(entityTokens == null) { return; }
            // Inherited attributes must be consumed first, because PredefinedType is read at
            // whatever position the base call leaves.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // An optional token makes the generator return null, which passes the cast and leaves
            // PredefinedType null.
            PredefinedType = (IfcFilterTypeEnum)IfcFilterTypeEnum.GenerateIfcFilterTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcFilterTypeFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1)
        {
            // Returns null without moving position when the list is missing or exhausted.
            if(entityTokens == null || position >= entityTokens.Count) { return null; }

            // An optional token is consumed so that the caller's position stays aligned with the
            // next attribute.
            if(entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sObjectType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            // The type string is compared with ==, which is an ordinal, case-sensitive comparison;
            // only an exact match advances past the name.
            if (sObjectType == "IFCFILTERTYPE")
            {
                ++position;
            }
            else
            {
                // A reference token is consumed and becomes a placeholder holding only its index,
                // for example ReferenceIndex 12 for index 12.
                int iObjectReferenceIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iObjectReferenceIndex >= 0)
                {
                    ++position;
                    return new IfcFilterType(new IFCObjectReference(iObjectReferenceIndex));
                }
            }

            // A bare list without a name also reaches this point. Any token that is not a list
            // returns null, even after the name has been consumed.
            IFCEntityTokenList entityTokensList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokensList == null)
            {
                return null;
            }

            IfcFilterType obj = new IfcFilterType(index);
            // For example, tokens [name, list] at position 0 end with position 2. The children are
            // read with a separate counter starting at 0.
            ++position;

            int iNewPosition = 0;
            obj.GenerateMembersFromEntityTokens(entityTokensList.Children, ref iNewPosition);
            return obj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

            base.ResolveReferences(objectDictionary);

            int iReferenceIndex = 0;

            // PredefinedType
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                // The placeholder's number is used as the dictionary key.
                iReferenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if(!PredefinedType.IsSelectType())
                    {
                        // An object of another type at that key becomes null through the as cast.
                        PredefinedType = objectDictionary[iReferenceIndex] as IfcFilterTypeEnum; ;
                    }
                    else
                    {
                        // A select-typed member is rebuilt from the index and then resolves its
                        // own contents.
                        PredefinedType = new IfcFilterTypeEnum(iReferenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A number missing from the dictionary clears the attribute instead of keeping
                    // the placeholder.
                    PredefinedType = null;
                }
            }
        }
    }
}
