using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// Project order entity: an identifier, a predefined type enum and a status label, read after
    /// the control base members.
    /// </summary>
    public class IfcProjectOrder : IfcControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectOrder"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        public IfcProjectOrder(int index = -1) : base(index)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectOrder"/> class.
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcProjectOrder(IFCObjectReference objectReference) : base(objectReference)
        { 
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public IfcIdentifier ID { get; set; } // <IfcIdentifier, isEntity = False, entityName = IfcIdentifier, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>

        /// <summary>
        /// Gets or sets the predefined type.
        /// </summary>
        /// <value>
        /// The predefined type.
        /// </value>
        public IfcProjectOrderTypeEnum PredefinedType { get; set; } // <IfcProjectOrderTypeEnum, isEntity = False, entityName = , selectTypes = Empty<IfcBasicTypeToken>, isEnumType = True, isSelectType = False>

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public IfcLabel Status { get; set; } // <IfcLabel, isEntity = False, entityName = IfcLabel, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>

        /// <summary>
        /// The fields are read in the order ID, PredefinedType, Status, each advancing the shared
        /// position. A '$' in any slot leaves that field null and moves on one token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            ID = IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position) as IfcIdentifier; // <object, isEntity = False, entityName = IfcIdentifier, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
            // The enum reader accepts either a bare dotted value or a reference. A reference is
            // left as a placeholder until ResolveReferences runs.
            PredefinedType = IfcProjectOrderTypeEnum.GenerateIfcProjectOrderTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcProjectOrderTypeEnum; // <object, isEntity = False, entityName = , selectTypes = Empty<IfcBasicTypeToken>, isEnumType = True, isSelectType = False>
            Status = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel; // <object, isEntity = False, entityName = IfcLabel, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
        }
        /// <summary>
        /// Returns null for a null list, a list past its end, '$', or an unrecognised token. A bare
        /// reference gives a placeholder carrying only the index.
        /// </summary>
        public static IFCBasicObject GenerateIfcProjectOrderFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // simple exit/error conditions  
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // sanity check, make sure the next object is not a simple optional
            if (entityTokens[position].IsOptional())
            {
                position++; // advance one token when token is '$"
                return null;
            }
            string firstToken = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(firstToken);
            if (entityName == "IFCPROJECTORDER") // name of the current entity, EXPRESS is case insensitive so we make it easy to compare and upper case all the type values
            {
                position++; // skip past the type 
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++; // skip past the reference
                    return new IfcProjectOrder(new IFCObjectReference(referenceIndex));
                } // otherwise it is an error
            }
            // The outer position moves only past the type name and the one list token. Members are
            // read from that list's children.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null; // don't start reading from a non-starting null point. This implies that we've gone past the boundaries of the current object construct
            }
            IfcProjectOrder ifcProjectOrder = new IfcProjectOrder(index);
            position++; // skip past the head of the enumeration here
            int indirectPosition = 0;
            ifcProjectOrder.GenerateMembersFromEntityTokens(tokenList.Children, ref indirectPosition); // now recalculate what happens inside the token boundaries
            return ifcProjectOrder;
        }
        /// <summary>
        /// Swaps the reference placeholders in ID, PredefinedType and Status for their dictionary
        /// objects. An index that cannot be found nulls the field.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            // Inherited members are resolved first, by the base.
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if (ID != null && ID.IsReference()) // <IfcIdentifier, isEntity = False, entityName = IfcIdentifier, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
            {
                referenceIndex = ID.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ID.IsSelectType())
                    {
                        ID = objectDictionary[referenceIndex] as IfcIdentifier;
                    }
                    else  // is enum and select type
                    {
                        ID = new IfcIdentifier(referenceIndex);
                        ID.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ID = null; // we can't find the reference, so null it out
                }
            }
            if (PredefinedType != null && PredefinedType.IsReference()) // <IfcProjectOrderTypeEnum, isEntity = False, entityName = , selectTypes = Empty<IfcBasicTypeToken>, isEnumType = True, isSelectType = False>
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        // A dictionary entry of a different type makes the 'as' cast return null,
                        // which clears the field just as a missing index does.
                        PredefinedType = objectDictionary[referenceIndex] as IfcProjectOrderTypeEnum;
                    }
                    else  // is enum and select type
                    {
                        PredefinedType = new IfcProjectOrderTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PredefinedType = null; // we can't find the reference, so null it out
                }
            }
            if (Status != null && Status.IsReference()) // <IfcLabel, isEntity = False, entityName = IfcLabel, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
            {
                referenceIndex = Status.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Status.IsSelectType())
                    {
                        Status = objectDictionary[referenceIndex] as IfcLabel;
                    }
                    else  // is enum and select type
                    {
                        Status = new IfcLabel(referenceIndex);
                        Status.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Status = null; // we can't find the reference, so null it out
                }
            }
        }
    } // end IfcProjectOrder
}
