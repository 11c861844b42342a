/*
 * Parses and links a surface model whose only own attribute is a set of connected face sets, held
 * in one nested token list. The IfcGeometricRepresentationItem base reads its attributes first.
 * The next token is then taken as the set, and each child goes through the IfcConnectedFaceSet
 * generator. ResolveReferences, run after every entity is indexed, walks FbsmFaces and replaces
 * each reference placeholder at its own position.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    #region ENTITY IfcFaceBasedSurfaceModel
    public class IfcFaceBasedSurfaceModel : IfcGeometricRepresentationItem
    {
        #region Ctors
        public IfcFaceBasedSurfaceModel(int index = -1) : base(index)
        {
            
        }
        public IfcFaceBasedSurfaceModel(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Type: SET OF IfcConnectedFaceSet.
        /// </summary>
        public List<IfcConnectedFaceSet> FbsmFaces { get; set; }
        #endregion
        #region Member Functions
        /// <summary>
        /// Generate Members from a token list. Used during IFC Parsing.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            int listPosition = 0,
                    count = 0,
                    index = 0;
            IFCEntityTokenList list = null;

            //FbsmFaces
            FbsmFaces = new List<IfcConnectedFaceSet>();
            // This token is consumed even when it is not a list. In that case FbsmFaces stays an
            // empty list rather than null.
            list = entityTokens[position++] as IFCEntityTokenList;
            if (list != null && list.Children != null)
            {
                listPosition = 0;
                index = 0;
                count = list.Children.Count();
                // Two guards end the loop: index++ limits it to one pass per child, and
                // listPosition < count stops it once the children are used up. With 2 children, at
                // most 2 generator calls are made.
                while (index++ < count && listPosition < count)
                {
                    // A null result, such as an omitted or non-list child, is added as well, so
                    // the list can contain nulls.
                    IfcConnectedFaceSet oN = (IfcConnectedFaceSet)IfcConnectedFaceSet.GenerateIfcConnectedFaceSetFromEntityTokenList(list.Children, ref listPosition);
                    FbsmFaces.Add(oN);
                }
            }
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Generate Object from a token list. Used during IFC Parsing.
        /// </summary>
        public static IFCBasicObject GenerateIfcFaceBasedSurfaceModelFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no token left, null is returned and position is unchanged.
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            //Check for Object Reference
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            // IFCFACEBASEDSURFACEMODEL must match exactly before the next token is read as the
            // attribute list.
            if (type == "IFCFACEBASEDSURFACEMODEL")
            {
                position++;
            }
            else
            {
                // A non-negative reference index returns a placeholder after one token; anything
                // else is tried as an inline list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcFaceBasedSurfaceModel(new Data.IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            // A token that is not a list ends parsing with null.
            if (tokenList == null) return null;
            IfcFaceBasedSurfaceModel tmp = new IfcFaceBasedSurfaceModel(index);
            position++;
            int listPosition = 0;
            // Children are parsed with a fresh position starting at 0, so only one outer token is
            // consumed.
            tmp.GenerateMembersFromEntityTokens(tokenList.Children, ref listPosition);
            return tmp;
        }

        #endregion
        /// <summary>
        /// Internally used resolve references. It resolves references to object for all IFCSelect and IFCObject references.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            // The base resolves its references before the own list.
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            if (FbsmFaces != null)
            {
                //FbsmFaces
                int count = FbsmFaces.Count;
                for (int i = 0; i < count; i++)
                {
                    // Only placeholders are looked up. Nulls and objects that were built inline
                    // stay unchanged.
                    if (FbsmFaces[i] != null && FbsmFaces[i].IsReference())
                    {
                        referenceIndex = FbsmFaces[i].ObjectReference.ReferenceIndex;
                        IfcConnectedFaceSet oN = null;
                        // When the index is absent, oN remains null and the entry at i becomes
                        // null.
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!FbsmFaces[i].IsSelectType())
                            {
                                // The as cast gives null if the indexed entry is not an
                                // IfcConnectedFaceSet.
                                oN = objectDictionary[referenceIndex] as IfcConnectedFaceSet;
                            }
                            else
                            {
                                oN = new IfcConnectedFaceSet(referenceIndex) as IfcConnectedFaceSet;
                                oN.ResolveReferences(objectDictionary);
                            }
                        }
                        // Replacing the entry at the same index keeps Count fixed, so the
                        // precomputed loop bound stays correct.
                        FbsmFaces.RemoveAt(i);
                        FbsmFaces.Insert(i, oN);
                    }
                }
            }
        }

    }
    #endregion
}
