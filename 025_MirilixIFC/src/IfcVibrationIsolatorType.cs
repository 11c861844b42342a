/*
 * Parses the type object for a vibration isolator by reading all inherited type attributes and
 * then one predefined-type value, and later resolves that value if it was given as a reference.
 * The static generator chooses between an optional marker, a reference placeholder and an inline
 * attribute list; only the inline path calls GenerateMembersFromEntityTokens. ResolveReferences
 * needs the full dictionary of parsed entities, and it clears PredefinedType when the value's
 * reference index is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    /// <summary>
    ///ENTITY IfcVibrationIsolatorType 
    ///SUBTYPE OF(IfcDiscreteAccessoryType);
    ///    PredefinedType: IfcVibrationIsolatorTypeEnum;
    ///END_ENTITY;
    /// </summary>
    public class IfcVibrationIsolatorType : IfcDiscreteAccessoryType
    {
        public IfcVibrationIsolatorType(int index = -1)
            : base(index)
        {

        }

        public IfcVibrationIsolatorType(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }


        #region Properties
        /// <summary>
        /// Holds an object that wraps the enumeration value, not a bare enum, so it is null when
        /// the token was optional.
        /// </summary>
        public IfcVibrationIsolatorTypeEnum PredefinedType { get; set; }
        #endregion

        #region IfcBasicImplement Members

        /// <summary>
        /// The predefined type is the last attribute read here, after everything the base class
        /// consumes, which matches its place at the end of the attribute list.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The enum generator accepts a typed value, a reference or a bare dotted literal at
            // position, and returns null for an optional marker.
            this.PredefinedType = (IfcVibrationIsolatorTypeEnum)IfcVibrationIsolatorTypeEnum.GenerateIfcVibrationIsolatorTypeEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// To create the IfcVibrationIsolatorType object from ifc entity token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcVibrationIsolatorTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityTokenBuffer);
            // A matching type name marks an inline definition, whose attributes are in the next
            // token.
            if (typeString == "IFCVIBRATIONISOLATORTYPE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Only the reference index is kept; PredefinedType stays unset on this
                    // placeholder.
                    return new IfcVibrationIsolatorType(new IFCObjectReference(referenceIndex));
                }
            }

            // For a token that is neither typed nor a reference, the token itself is used as the
            // attribute list; a non-list yields null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
                return null;
            IfcVibrationIsolatorType obj = new IfcVibrationIsolatorType(index);
            position++;
            int count = 0;

            // Attributes are counted from zero inside the list, while the outer position has
            // already stepped past it.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref count);
            return obj;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // The null check matters because the enum wrapper is a class, and an omitted value
            // leaves it null.
            if (this.PredefinedType != null && this.PredefinedType.IsReference())
            {
                referenceIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.PredefinedType.IsSelectType())
                    {
                        // The as-cast yields null if the stored object is of another type.
                        this.PredefinedType = objectDictionary[referenceIndex] as IfcVibrationIsolatorTypeEnum;
                    }
                    else
                    {
                        // For a select-type placeholder, a new wrapper indexed by the reference is
                        // resolved against the dictionary instead of using the stored object.
                        this.PredefinedType = new IfcVibrationIsolatorTypeEnum(referenceIndex);
                        this.PredefinedType.ResolveReferences(objectDictionary);

                    }

                }
                else
                {
                    // A missing index clears the value instead of keeping a placeholder.
                    this.PredefinedType = null;
                }
            }
        }

        #endregion
    }
}
