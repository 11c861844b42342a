/*
 * Reads an inventory group entity from entity tokens through one shared position. The parent
 * group's attributes come first, then an inventory type, a jurisdiction, a list of responsible
 * persons, a last update date and two cost values, in that order. The static factory recognises an
 * optional token, a reference placeholder, or an inline entity whose attribute list is parsed with
 * its own counter. Once all objects are parsed, ResolveReferences replaces placeholders in the
 * single attributes and in each element of the person list, using a dictionary keyed by reference
 * index.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcInventory : IfcGroup
    {
        #region constructors
        public IfcInventory(int index = -1)
            : base(index)
        { }
        
        public IfcInventory(IFCObjectReference objectReference)
            : base(objectReference)
        { }
        
        #endregion

        #region Attributes
        
        #region Attribute InventoryType
        public IfcInventoryTypeEnum InventoryType
        {
            get;
            set;
        }
        #endregion Attribute InventoryType
        
        #region Attribute Jurisdiction
        public IfcActorSelect Jurisdiction
        {
            get;
            set;
        }
        #endregion Attribute Jurisdiction
        
        #region Attribute ResponsiblePersons
        public List<IfcPerson> ResponsiblePersons
        {
            get;
            set;
        }
        #endregion Attribute ResponsiblePersons
        
        #region Attribute LastUpdateDate
        public IfcCalendarDate LastUpdateDate
        {
            get;
            set;
        }
        #endregion Attribute LastUpdateDate
        
        #region Attribute CurrentValue
        public IfcCostValue CurrentValue
        {
            get;
            set;
        }
        #endregion Attribute CurrentValue
        
        #region Attribute OriginalValue
        public IfcCostValue OriginalValue
        {
            get;
            set;
        }
        #endregion Attribute OriginalValue
        
        #endregion Attributes
        
        /// <summary>
        /// Reads attributes by position after the base class has consumed its own. Each read starts
        /// where the previous one stopped, so these reads must stay in token order.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Parent properties
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);


            
            #region Read InventoryType
            InventoryType = (IfcInventoryTypeEnum)IfcInventoryTypeEnum.GenerateIfcInventoryTypeEnumFromEntityTokenList(entityTokens, ref position);
            #endregion
            
            #region Read Jurisdiction
            Jurisdiction = (IfcActorSelect)IfcActorSelect.GenerateIfcActorSelectFromEntityTokenList(entityTokens, ref position);
            #endregion
            
            #region Read ResponsiblePersons
            // Loop counters for the person list: subposition indexes the list's children, while k
            // only caps the number of passes.
            int subposition = 0;
            int count = 0, k = 0;
            IFCEntityTokenList entityTokenList = null;
            // The list is always created anew, so after parsing ResponsiblePersons is never null.
            // It stays empty when the token is not a list or has no children.
            ResponsiblePersons = new List<IfcPerson>();
            // Exactly one outer token is consumed for the whole person list, whether or not it
            // turns out to be a list.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                subposition = 0;
            
                k = 0;
                count = entityTokenList.Children.Count();
                // Stops after count passes or once subposition reaches the end, whichever comes
                // first. With three children there are at most three passes, even if a call leaves
                // subposition unchanged.
                while (k++ < count && subposition < count)
                {
                    IfcPerson ifcPerson = (IfcPerson)IfcPerson.GenerateIfcPersonFromEntityTokenList(entityTokenList.Children, ref subposition);
                    // Whatever the generator returns is added, null included, so the entries
                    // follow the child tokens in the order read.
                    ResponsiblePersons.Add(ifcPerson);
                }
            }
            #endregion
            
            #region Read LastUpdateDate
            // Continues on the outer list, whose position now stands just past the person list.
            LastUpdateDate = (IfcCalendarDate)IfcCalendarDate.GenerateIfcCalendarDateFromEntityTokenList(entityTokens, ref position);
            #endregion
            
            #region Read CurrentValue
            CurrentValue = (IfcCostValue)IfcCostValue.GenerateIfcCostValueFromEntityTokenList(entityTokens, ref position);
            #endregion
            
            #region Read OriginalValue
            OriginalValue = (IfcCostValue)IfcCostValue.GenerateIfcCostValueFromEntityTokenList(entityTokens, ref position);
            #endregion
            
        }

        /// <summary>
        /// Factory that hides the parent group's static one. It returns null for a null or
        /// exhausted list and for an optional token, which it also consumes.
        /// </summary>
        public static new IFCBasicObject GenerateIfcInventoryFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            IfcInventory element;
            // Consuming the type name leaves position on the attribute list.
            if (type == "IFCINVENTORY")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                // A reference gives a placeholder that ResolveReferences fills later. A negative
                // index means the current token itself is tried as the attribute list.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcInventory(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityBufferList = entityTokens[position] as IFCEntityTokenList;
            if (entityBufferList == null)
            {
                return null;
            }

            // The outer position moves one token for the whole attribute list, and the children
            // are read from 0 with their own counter.
            element = new IfcInventory(index);
            position++;
            int subPosition = 0;
            element.GenerateMembersFromEntityTokens(entityBufferList.Children, ref subPosition);
            return element;
        }

        /// <summary>
        /// The base class resolves first. Then each single attribute that is still a reference
        /// placeholder is replaced: a found non-select entry is taken from the dictionary with as,
        /// a found select entry becomes a new object built with the index and resolved in turn, and
        /// a missing key sets the attribute to null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            // Parent properties
            base.ResolveReferences(objectDictionary);

            int index = 0;
            #region Resolving InventoryType
            if (InventoryType != null && InventoryType.IsReference())
            {
                index = InventoryType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!InventoryType.IsSelectType())
                    {
                        InventoryType = objectDictionary[index] as IfcInventoryTypeEnum;
                    }
                    else
                    {
                        InventoryType = new IfcInventoryTypeEnum(index);
                        InventoryType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    InventoryType = null;
                }
            }
            #endregion
            
            #region Resolving Jurisdiction
            // Jurisdiction follows the same rules; when it is a select type, the new object
            // resolves itself against the dictionary.
            if (Jurisdiction != null && Jurisdiction.IsReference())
            {
                index = Jurisdiction.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!Jurisdiction.IsSelectType())
                    {
                        Jurisdiction = objectDictionary[index] as IfcActorSelect;
                    }
                    else
                    {
                        Jurisdiction = new IfcActorSelect(index);
                        Jurisdiction.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Jurisdiction = null;
                }
            }
            #endregion
            
            #region Resolving ResponsiblePersons
            // Resolves person placeholders in place, keeping the list's length and order. Unlike
            // the single attributes, a missing key leaves a null entry instead of removing it.
            // With placeholders for indexes 5 and 9 and only 5 in the dictionary, the list becomes
            // the person for 5 followed by null.
            if (ResponsiblePersons != null)
            {
                int count = ResponsiblePersons.Count;
                for (int i = 0; i < count; i++)
                {
                    if (ResponsiblePersons[i] != null && ResponsiblePersons[i].IsReference())
                    {
                        index = ResponsiblePersons[i].ObjectReference.ReferenceIndex;
                        IfcPerson newObject = null;
                        if (objectDictionary.ContainsKey(index))
                        {
                            if (!ResponsiblePersons[i].IsSelectType())
                            {
                                newObject = objectDictionary[index] as IfcPerson;
                            }
                            else
                            {
                                newObject = new IfcPerson(index);
                                newObject.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and inserting at the same index replaces the entry without
                        // changing Count, so the loop bound taken before the loop stays valid.
                        ResponsiblePersons.RemoveAt(i);
                        ResponsiblePersons.Insert(i, newObject);
                    }
                }
            }
            #endregion
            
            #region Resolving LastUpdateDate
            if (LastUpdateDate != null && LastUpdateDate.IsReference())
            {
                index = LastUpdateDate.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!LastUpdateDate.IsSelectType())
                    {
                        LastUpdateDate = objectDictionary[index] as IfcCalendarDate;
                    }
                    else
                    {
                        LastUpdateDate = new IfcCalendarDate(index);
                        LastUpdateDate.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LastUpdateDate = null;
                }
            }
            #endregion
            
            #region Resolving CurrentValue
            // CurrentValue and OriginalValue are resolved separately. When both point to one index
            // and neither is a select type, they end up as the same object.
            if (CurrentValue != null && CurrentValue.IsReference())
            {
                index = CurrentValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!CurrentValue.IsSelectType())
                    {
                        CurrentValue = objectDictionary[index] as IfcCostValue;
                    }
                    else
                    {
                        CurrentValue = new IfcCostValue(index);
                        CurrentValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    CurrentValue = null;
                }
            }
            #endregion
            
            #region Resolving OriginalValue
            if (OriginalValue != null && OriginalValue.IsReference())
            {
                index = OriginalValue.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!OriginalValue.IsSelectType())
                    {
                        OriginalValue = objectDictionary[index] as IfcCostValue;
                    }
                    else
                    {
                        OriginalValue = new IfcCostValue(index);
                        OriginalValue.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    OriginalValue = null;
                }
            }
            #endregion
            
        }
    }
}
