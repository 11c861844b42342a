using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// Project order record entity: a list of assignment relations followed by a predefined type
    /// enum.
    /// </summary>
    public class IfcProjectOrderRecord : IfcControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectOrderRecord"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        public IfcProjectOrderRecord(int index = -1) : base(index)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectOrderRecord"/> class.
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcProjectOrderRecord(IFCObjectReference objectReference) : base(objectReference)
        { 
        }

        /// <summary>
        /// Gets or sets the records.
        /// </summary>
        /// <value>
        /// The records.
        /// </value>
        public List<IfcRelAssignsToProjectOrder> Records { get; set; } // <IfcRelAssignsToProjectOrder, isEntity = True, entityName = IfcRelAssignsToProjectOrder, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>

        /// <summary>
        /// Gets or sets the predefined type.
        /// </summary>
        /// <value>
        /// The predefined type.
        /// </value>
        public IfcProjectOrderRecordTypeEnum PredefinedType { get; set; } // <IfcProjectOrderRecordTypeEnum, isEntity = False, entityName = , selectTypes = Empty<IfcBasicTypeToken>, isEnumType = True, isSelectType = False>

        /// <summary>
        /// Reads the Records list and then the enum. Both use the shared position, which the list
        /// step advances by exactly one token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int entityTokensProcessed = 0;
            int entityTokensLength = 0;
            int outerloopcount = 0;
            IFCEntityTokenList el = null;
            // Records is always replaced with a new list, which stays empty if the slot is not a
            // bracketed list.
            Records = new List<IfcRelAssignsToProjectOrder>();
            // The token is consumed even when it is not a list, so PredefinedType still reads from
            // the next slot.
            el = entityTokens[position++] as IFCEntityTokenList;
            if (el != null && el.Children != null)
            {
                entityTokensProcessed = 0;
                outerloopcount = 0;
                entityTokensLength = el.Children.Count(); // the list of children within the bracket parenthesis
                // The loop ends at whichever comes first: as many passes as there are children, or
                // a cursor that reaches the child count. This stops a reader that never advances
                // from looping forever.
                while (outerloopcount++ < entityTokensLength && entityTokensProcessed < entityTokensLength)
                {
                    // A null item, for example from '$', is still appended, so list positions
                    // follow the source.
                    IfcRelAssignsToProjectOrder tmp_listItem = IfcRelAssignsToProjectOrder.GenerateIfcRelAssignsToProjectOrderFromEntityTokenList(el.Children, ref entityTokensProcessed) as IfcRelAssignsToProjectOrder;
                    Records.Add(tmp_listItem); // <IfcRelAssignsToProjectOrder, isEntity = True, entityName = IfcRelAssignsToProjectOrder, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
                }
            }
            PredefinedType = IfcProjectOrderRecordTypeEnum.GenerateIfcProjectOrderRecordTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcProjectOrderRecordTypeEnum; // <object, isEntity = False, entityName = , selectTypes = Empty<IfcBasicTypeToken>, isEnumType = True, isSelectType = False>
        }
        /// <summary>
        /// Returns null for a null list, an exhausted list, '$', or an unrecognised token. A
        /// reference returns an index-only placeholder.
        /// </summary>
        public static IFCBasicObject GenerateIfcProjectOrderRecordFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (entityName == "IFCPROJECTORDERRECORD") // name of the current entity, EXPRESS is case insensitive so we make it easy to compare and upper case all the type values
            {
                position++; // skip past the type 
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++; // skip past the reference
                    return new IfcProjectOrderRecord(new IFCObjectReference(referenceIndex));
                } // otherwise it is an error
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null; // don't start reading from a non-starting null point. This implies that we've gone past the boundaries of the current object construct
            }
            IfcProjectOrderRecord ifcProjectOrderRecord = new IfcProjectOrderRecord(index);
            position++; // skip past the head of the enumeration here
            int indirectPosition = 0;
            ifcProjectOrderRecord.GenerateMembersFromEntityTokens(tokenList.Children, ref indirectPosition); // now recalculate what happens inside the token boundaries
            return ifcProjectOrderRecord;
        }
        /// <summary>
        /// Replaces the reference entries in Records slot by slot and resolves PredefinedType.
        /// Missing indices leave null entries or a null field.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            int itemCount = 0;
            if (Records != null) // <IfcRelAssignsToProjectOrder, isEntity = True, entityName = IfcRelAssignsToProjectOrder, selectTypes = Empty<IfcBasicTypeToken>, isEnumType = False, isSelectType = False>
            {
                itemCount = Records.Count;
                // The count is fixed before the loop. That holds because each RemoveAt is paired
                // with an Insert at the same index, so the length never changes.
                for (int i = 0; i < itemCount; i++)
                {
                    if (Records[i] != null && Records[i].IsReference())
                    {
                        referenceIndex = Records[i].ObjectReference.ReferenceIndex;
                        IfcRelAssignsToProjectOrder resolvedRef = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!Records[i].IsSelectType())
                            {
                                resolvedRef = objectDictionary[referenceIndex] as IfcRelAssignsToProjectOrder;
                            }
                            else // is an enum type or a select type
                            {
                                resolvedRef = new IfcRelAssignsToProjectOrder(referenceIndex);
                                resolvedRef.ResolveReferences(objectDictionary);
                            }
                        }
                        // The removal and insertion keep the index. An unresolved reference
                        // becomes a null slot instead of shifting later records.
                        Records.RemoveAt(i);
                        Records.Insert(i, resolvedRef);
                    }      
                }
            }
            if (PredefinedType != null && PredefinedType.IsReference()) // <IfcProjectOrderRecordTypeEnum, isEntity = False, entityName = , selectTypes = Empty<IfcBasicTypeToken>, isEnumType = True, isSelectType = False>
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[referenceIndex] as IfcProjectOrderRecordTypeEnum;
                    }
                    else  // is enum and select type
                    {
                        PredefinedType = new IfcProjectOrderRecordTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PredefinedType = null; // we can't find the reference, so null it out
                }
            }
        }
    } // end IfcProjectOrderRecord
}
