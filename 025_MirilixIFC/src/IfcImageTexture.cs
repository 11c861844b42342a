using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcImageTexture : IfcSurfaceTexture
    {
        #region constructors
        public IfcImageTexture(int index = -1)
            : base(index)
        { }
        
        public IfcImageTexture(IFCObjectReference objectReference)
            : base(objectReference)
        { }
        
        #endregion

        #region Attributes
        
        #region Attribute UrlReference
        public IfcIdentifier UrlReference
        {
            get;
            set;
        }
        #endregion Attribute UrlReference
        
        #endregion Attributes
        
        /// <summary>
        /// The URL identifier is the last field, read after all parent texture fields.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Parent properties
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);


            
            #region Read UrlReference
            UrlReference = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
            #endregion
            
        }

        /// <summary>
        /// Returns null for a missing list, an out-of-range position, an optional marker or a
        /// non-list body; a '#n' token gives a reference placeholder.
        /// </summary>
        public static IFCBasicObject GenerateIfcImageTextureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            IfcImageTexture element;
            // After the type name the next token must be the attribute list.
            if (type == "IFCIMAGETEXTURE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcImageTexture(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityBufferList = entityTokens[position] as IFCEntityTokenList;
            if (entityBufferList == null)
            {
                return null;
            }

            element = new IfcImageTexture(index);
            position++;
            int subPosition = 0;
            // The children are read from position zero; the outer position has already moved past
            // the list.
            element.GenerateMembersFromEntityTokens(entityBufferList.Children, ref subPosition);
            return element;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            // Parent properties
            base.ResolveReferences(objectDictionary);

            int index = 0;
            #region Resolving UrlReference
            // A resolved reference becomes the dictionary object, a select type is rebuilt from
            // the index, and a missing entry clears the URL to null.
            if (UrlReference != null && UrlReference.IsReference())
            {
                index = UrlReference.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!UrlReference.IsSelectType())
                    {
                        UrlReference = objectDictionary[index] as IfcIdentifier;
                    }
                    else
                    {
                        UrlReference = new IfcIdentifier(index);
                        UrlReference.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    UrlReference = null;
                }
            }
            #endregion
            
        }
    }
}
