/*
 * Parses a composite quantity whose attributes come after those read by IfcPhysicalQuantity: a
 * list of nested quantities, then three labels. The generator deals with optional, reference and
 * full-entity tokens, then fills the members from the children of the attribute list. The base
 * first reads Name and Description, so the child token order is Name, Description, quantity list,
 * Discrimination, Quality, Usage. ResolveReferences lets the base resolve Name and Description
 * first. It then replaces each referenced nested quantity and label with its dictionary object, or
 * with null when the number is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
    /// <summary>
    /// Inherits Name and Description with their parsing and resolving.
    /// </summary>
    public class IfcPhysicalComplexQuantity : IfcPhysicalQuantity
    {
        #region constructors
        public IfcPhysicalComplexQuantity(int index = -1)
            : base(index)
        {

        }
        public IfcPhysicalComplexQuantity(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        #endregion


        #region members
		/// <summary>
		/// Entries may be null or reference placeholders until ResolveReferences runs.
		/// </summary>
		public List<IfcPhysicalQuantity> HasQuantities { get; set; }
		public IfcLabel Discrimination { get; set; }
		public IfcLabel Quality { get; set; }
		public IfcLabel Usage { get; set; }
        #endregion


        #region Methods
        /// <summary>
        /// generate the member variables from the EntityTokens list
        /// </summary>
        /// <param name="entityTokens">entity token list that are used to generate the member variables</param>
        /// <param name="position">the start token position and return the position where to stop</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // The base reads Name then Description, so position arrives here at the
            // nested-quantity list token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
                {
                int childPosition = 0;
                int count = 0;
                int i = 0;
                IFCEntityTokenList entityTokenList = null;
				// Created before the token check, so the list is empty rather than null when the
				// token is not a list.
				HasQuantities = new List<IfcPhysicalQuantity>();
				
				// One outer token is consumed whatever it holds, so Discrimination starts at the
				// next token.
				entityTokenList = entityTokens[position++] as IFCEntityTokenList;
				if (entityTokenList != null && entityTokenList.Children != null)
				{
					childPosition = 0;
					i = 0;
					count = entityTokenList.Children.Count();
					// One pass at most per child; childPosition moves through the children only.
					while (i++ < count && childPosition < count)
					{
						// Elements are read by the base-type generator, which only recognises its
						// own keyword or a reference; a null result is still added.
						IfcPhysicalQuantity member = (IfcPhysicalQuantity)IfcPhysicalQuantity.GenerateIfcPhysicalQuantityFromEntityTokenList(entityTokenList.Children, ref childPosition);
						HasQuantities.Add(member);
					}
				}
                }
				// The three labels are read in token order, each moving position past what it
				// consumed.
				Discrimination = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
				Quality = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
				Usage = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// generate the IfcBasicObject from EntityTokens
        /// </summary>
        /// <param name="entityTokens">entity token list that are used to generate the target object</param>
        /// <param name="position">the start token position and return the position where to stop</param>
        /// <returns>the generated bascic object</returns>
        public static IFCBasicObject GenerateIfcPhysicalComplexQuantityFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;//skip the optional entity 
                return null;
            }

            string entityTokenString = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenString);
            // A matched keyword means the attribute list is the next token.
            if (type == "IFCPHYSICALCOMPLEXQUANTITY")
            {
                position++;//skip the type keyword 
            }
            else
            {
                // A non-negative index yields a bare placeholder; otherwise the current token is
                // itself tried as the attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    position++;//skip the reference token
                    return new IfcPhysicalComplexQuantity(new IFCObjectReference(referenceIndex));
                }
            }


            // A non-list here returns null without consuming it.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            // Only full objects get the caller's index.
            IfcPhysicalComplexQuantity targetObject = new IfcPhysicalComplexQuantity(index);
            position++;//skip the entity token list
            int i = 0;
            targetObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);

            return targetObject;
        }

        /// <summary>
        /// resolve the object references
        /// </summary>
        /// <param name="objectDictionary">reference mapping</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {

            if (objectDictionary == null)
            {
                return;
            }
                // The base resolves Name and Description before the members here.
                base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            if (HasQuantities != null)
            {
                // Count is read once; replacement keeps the length unchanged.
                for (int i = 0, count = HasQuantities.Count; i < count; i++)
                {
					if (HasQuantities[i] != null && HasQuantities[i].IsReference())
					{
                    	referenceIndex = HasQuantities[i].ObjectReference.ReferenceIndex;
                        IfcPhysicalQuantity refObj = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
							if (!HasQuantities[i].IsSelectType())
							{
								// The cast gives null for an entry of another type.
								refObj = objectDictionary[referenceIndex] as IfcPhysicalQuantity;
							}
							else
							{
								// The select-type branch builds a base-type quantity with the
								// reference number as its index and resolves its references.
								refObj = new IfcPhysicalQuantity(referenceIndex);
								refObj.ResolveReferences(objectDictionary);
							}
                        }
                        // Replaces in place: [ref 5, inline quantity] with 5 missing becomes
                        // [null, inline quantity].
                        HasQuantities.RemoveAt(i);
                        HasQuantities.Insert(i, refObj);
                    }
                }
            }
			// Labels are replaced only when they are placeholders.
			if (Discrimination != null && Discrimination.IsReference())
			{
            	referenceIndex = Discrimination.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
					if (!Discrimination.IsSelectType())
					{
						Discrimination = objectDictionary[referenceIndex] as IfcLabel;
					}
					else
					{
						Discrimination = new IfcLabel(referenceIndex);
						Discrimination.ResolveReferences(objectDictionary);
					}
                }
                else
                {
                    // An unknown number clears the label.
                    Discrimination = null;
                }
            }
			if (Quality != null && Quality.IsReference())
			{
            	referenceIndex = Quality.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
					if (!Quality.IsSelectType())
					{
						Quality = objectDictionary[referenceIndex] as IfcLabel;
					}
					else
					{
						Quality = new IfcLabel(referenceIndex);
						Quality.ResolveReferences(objectDictionary);
					}
                }
                else
                {
                    // Same rule for Quality.
                    Quality = null;
                }
            }
			if (Usage != null && Usage.IsReference())
			{
            	referenceIndex = Usage.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
					if (!Usage.IsSelectType())
					{
						Usage = objectDictionary[referenceIndex] as IfcLabel;
					}
					else
					{
						Usage = new IfcLabel(referenceIndex);
						Usage.ResolveReferences(objectDictionary);
					}
                }
                else
                {
                    // Same rule for Usage, the last attribute resolved.
                    Usage = null;
                }
            }
        }
        #endregion
    }
}
