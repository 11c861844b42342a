/*
 * Parses and resolves an IfcElementQuantity, which adds a measurement-method label and a list of
 * physical quantities to the inherited property-set attributes. The static factory either returns
 * a reference placeholder or fills a new object from the children of its token list.
 * GenerateMembersFromEntityTokens reads the base attributes, then the label, then one nested list
 * whose items it turns into quantities one by one. ResolveReferences later swaps the label and
 * each quantity placeholder for objects looked up by index, keeping the list's length and order.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcElementQuantity : IfcPropertySetDefinition
    {
		#region constructors
        public IfcElementQuantity(int index = -1)
            : base(index)
        {
        }

        public IfcElementQuantity(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
		#endregion constructors

        public IfcLabel MethodOfMeasurement
        {
            get;
            set;
        }

        /// <summary>
        /// Replaced by a new list on every parse. Entries are whatever the quantity factory
        /// returns, and null results are added without a check.
        /// </summary>
        public List<IfcPhysicalQuantity> Quantities
        {
            get;
            set;
        }

		#region methods
        /// <summary>
        /// The token order is fixed: inherited attributes come first, then MethodOfMeasurement,
        /// then the quantities list. Reading them in any other order would misassign tokens.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.MethodOfMeasurement = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position); 
			int count = 0;
			int scanPostition = 0;
			int while_localCounter = 0;
			IFCEntityTokenList localList = null;
			IfcPhysicalQuantity tmpObj = null;
			this.Quantities = new List<IfcPhysicalQuantity>();
			// The collection token is consumed even when it is not a token list, and in that case
			// Quantities stays empty.
			localList= entityTokens[position++] as IFCEntityTokenList;
			if(localList != null && localList.Children != null)
			{
				scanPostition = 0;
				while_localCounter = 0;
				count = localList.Children.Count();
				// Each factory call moves scanPostition past one item. The counter caps the loop
				// at count passes, so the loop ends even if a call leaves scanPostition unchanged.
				// Example: a list of three reference children yields three placeholder entries.
				while(while_localCounter++ < count && scanPostition < count)
				{
					tmpObj = (IfcPhysicalQuantity)IfcPhysicalQuantity.GenerateIfcPhysicalQuantityFromEntityTokenList(localList.Children, ref scanPostition); 
					this.Quantities.Add(tmpObj);
				}
			}
        }

        public static IFCBasicObject GenerateIfcElementQuantityFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            String tokenBuffer = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(tokenBuffer);
            if (type == "IFCELEMENTQUANTITY")
            {
                position = position + 1;
            }
            else
            {
                int objRefIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (objRefIndex >= 0)
                {
                    position = position + 1;
                    return new IfcElementQuantity(new IFCObjectReference(objRefIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcElementQuantity resObject = new IfcElementQuantity(index);
            position = position + 1;
            int subPosition = 0;
			resObject.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
            return resObject;
        }

        /// <summary>
        /// Resolves inherited members first, then the label, then each quantity slot.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int objectIndex = 0;
            // The label uses the same swap as other single members: a dictionary hit replaces it
            // (null if the entry is not an IfcLabel), a select type is rebuilt and resolved, and a
            // miss sets null.
            if (this.MethodOfMeasurement != null && this.MethodOfMeasurement.IsReference())
            {
                objectIndex = this.MethodOfMeasurement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!(this.MethodOfMeasurement.IsSelectType()))
                    {
                        this.MethodOfMeasurement = objectDictionary[objectIndex] as IfcLabel;
                    }
                    else
                    {
                        this.MethodOfMeasurement = new IfcLabel(objectIndex);
                        this.MethodOfMeasurement.ResolveReferences(objectDictionary);
                    }
                
                }
                else
                {
                    this.MethodOfMeasurement = null;
                }
            }
            // The list is edited in place by index. Each placeholder slot receives the resolved
            // object, or null when its index is missing or the entry is of another type, so the
            // count stays the same.
            if (this.Quantities != null)
            {
               int count = this.Quantities.Count;
               for (int i = 0; i < count; i++)
               {
                    if (this.Quantities[i] != null && this.Quantities[i].IsReference())
                    {
                        objectIndex = this.Quantities[i].ObjectReference.ReferenceIndex;
                        IfcPhysicalQuantity cpyObj = null;
                        if (objectDictionary.ContainsKey(objectIndex))
                        {
                            if (!(this.Quantities[i].IsSelectType()))
                            {
                                cpyObj = objectDictionary[objectIndex] as IfcPhysicalQuantity;
                            }
                            else
                            {
                                cpyObj = new IfcPhysicalQuantity(objectIndex);
                                cpyObj.ResolveReferences(objectDictionary);
                            }
                        }
                        // RemoveAt followed by Insert at the same index acts as an assignment, so
                        // count and i stay valid for the rest of the loop.
                        this.Quantities.RemoveAt(i);
                        this.Quantities.Insert(i, cpyObj);
                    }   
               }
            }
        }
		#endregion methods
    }
}
