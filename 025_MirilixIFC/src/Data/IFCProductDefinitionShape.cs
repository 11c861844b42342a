namespace Mirilix.IFC.Data
{
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data.Common.Value;
    /// <summary>
    /// Shape variant of a product representation. It parses its own parameters in the generator
    /// rather than through GenerateMembersFromEntityTokens, so here Name and Description are
    /// trimmed while the base class keeps them as read.
    /// </summary>
    public class IFCProductDefinitionShape : IFCProductRepresentation
    {
        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCProductDefinitionShape(int index = -1)
            : base(index)
        {
            return;
        }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCProductDefinitionShape(IFCObjectReference objectReference)
            :
            base(objectReference)
        {
            return;
        }
        #endregion

        #region Public Methods
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            // Only the base class resolution runs; the Representations placeholders created below
            // are swapped there for the dictionary objects.
            base.ResolveReferences(objectDictionary);
            return;
        }
        #endregion

        #region Generator Methods
        /// <summary>
        /// This will return newly created IFCProductDefinitionShape from the entity tokens.
        /// </summary>
        /// <param name="ifcEntity">The ifc entity.</param>
        /// <param name="objectDictionary">The current dictionary containing all the IFC objects from the IFC Model.</param>
        /// <param name="index">Unqiue index for a IFC object.</param>
        /// <returns>ProductDefinitionShape</returns>
        public static Base.IFCBasicObject GenerateProductDefinitionShapeFromEntity(IFCEntity ifcEntity, Dictionary<int, Base.IFCBasicObject> objectDictionary, int index = -1)
        {
            //If the entity is proper, EntityTokens will have 2 EntityTokens - first being token with Line/Entity number and second being list of all
            //parameters
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList paramTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (paramTokenList == null || paramTokenList.Children == null) { return null; }

            // The object is created before the parameters are checked, so a record with fewer
            // parameters still yields an object whose missing fields stay null.
            IFCProductDefinitionShape newProductDef = new IFCProductDefinitionShape(index);
            int childCount = paramTokenList.Children.Count;

            // Each later check returns early, so a record cut short after Name or Description
            // keeps whatever was read up to that point.
            if (childCount == 0) //No parameters, return an empty product representation.
            {
                return newProductDef;
            }

            //Name - IFCLabel
            IFCEntityToken paramToken = paramTokenList.Children[0];
            // Missing markers leave Name null instead of storing an empty label.
            string buffer = paramToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(buffer) == false)
            {
                newProductDef.Name = new IFCLabel(buffer.Trim(), -1);
            }

            if (childCount < 2)
            {
                return newProductDef;
            }

            //Description - IFCText
            paramToken = paramTokenList.Children[1];
            buffer = paramToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(buffer) == false)
            {
                newProductDef.Description = new IFCText(buffer.Trim(), -1);
            }

            if (childCount < 3)
            {
                return newProductDef;
            }

            //Representations
            paramTokenList = paramTokenList.Children[2] as IFCEntityTokenList;
            if (paramTokenList == null || paramTokenList.Children == null)
            {
                return newProductDef;
            }

            foreach (IFCEntityToken paramToken2 in paramTokenList.Children)
            {
                int refIndex = IFCUtil.GetReferenceIndex(paramToken2.EntityTokenBuffer);
                // Null entries are dropped here, so list positions may not match the positions in
                // the file.
                if (refIndex != -1) //Representation can also be NULL. Only use non NULL Representation
                {
                    // This is a placeholder holding only the reference number; ResolveReferences
                    // replaces it once every object has been read.
                    newProductDef.Representations.Add(new IFCRepresentation(new IFCObjectReference(refIndex)));
                }
            }

            return newProductDef;
        }
        #endregion
    }
}
