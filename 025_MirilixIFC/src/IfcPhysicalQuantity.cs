using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
namespace Mirilix.IFC
{
    /// <summary>
    /// Base quantity record: a name label and a description text, read in that order. Subclasses
    /// read their own fields after these.
    /// </summary>
    public class IfcPhysicalQuantity : IFCBasicObject
    {
        #region constructors
        public IfcPhysicalQuantity(int index = -1)
            : base(index)
        {

        }
        public IfcPhysicalQuantity(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        #endregion


        #region members
		public IfcLabel Name { get; set; }
		public IfcText Description { get; set; }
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
            // Base fields come first, then Name and Description, each taking one token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
				Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
				Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
        }
        /// <summary>
        /// generate the IfcBasicObject from EntityTokens
        /// </summary>
        /// <param name="entityTokens">entity token list that are used to generate the target object</param>
        /// <param name="position">the start token position and return the position where to stop</param>
        /// <returns>the generated bascic object</returns>
        public static IFCBasicObject GenerateIfcPhysicalQuantityFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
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
            // Only this exact keyword counts as the typed form. Subclass records go through their
            // own factories.
            if (type == "IFCPHYSICALQUANTITY")
            {
                position++;//skip the type keyword 
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    position++;//skip the reference token
                    // The placeholder is of the base type, even if the stored target is a
                    // subclass.
                    return new IfcPhysicalQuantity(new IFCObjectReference(referenceIndex));
                }
            }


            // Null when no attribute list follows.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcPhysicalQuantity targetObject = new IfcPhysicalQuantity(index);
            position++;//skip the entity token list
            int i = 0;
            // Members are parsed from the children starting at 0.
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
                // The base class resolves first, then Name and Description.
                base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

			if (Name != null && Name.IsReference())
			{
            	referenceIndex = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
					// A stored object of the wrong type becomes null through the `as` cast.
					if (!Name.IsSelectType())
					{
						Name = objectDictionary[referenceIndex] as IfcLabel;
					}
					else
					{
						Name = new IfcLabel(referenceIndex);
						Name.ResolveReferences(objectDictionary);
					}
                }
                else
                {
                    // A missing reference clears the field.
                    Name = null;
                }
            }
			if (Description != null && Description.IsReference())
			{
            	referenceIndex = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
					// Description resolves to text, so a target stored as something else becomes
					// null.
					if (!Description.IsSelectType())
					{
						Description = objectDictionary[referenceIndex] as IfcText;
					}
					else
					{
						Description = new IfcText(referenceIndex);
						Description.ResolveReferences(objectDictionary);
					}
                }
                else
                {
                    Description = null;
                }
            }
        }
        #endregion
    }
}
