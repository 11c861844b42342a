#region USING DIRECTIVES
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion // USING DIRECTIVES

namespace Mirilix.IFC
{
    /// <summary>
    /// Typed tiled fill built from one parsed entity. Tiles is a list that is parsed and resolved
    /// item by item.
    /// </summary>
    public class IfcFillAreaStyleTiles : IfcGeometricRepresentationItem
    {
        public IfcFillAreaStyleTiles(int index = -1) : base(index) {}
        public IfcFillAreaStyleTiles(IFCObjectReference objectReference) : base(objectReference) { }


        #region Property: TilingPattern
        /// <summary>
        /// Defines the translation factor in the u and v direction of the underlying mesh. This allows the creation of various tiling patterns.
        /// <para>IfcFillAreaStyleTiles#TilingPattern</para>
        /// </summary>
        private IfcOneDirectionRepeatFactor m_oTilingPattern = null;

        /// <summary>
        /// Defines the translation factor in the u and v direction of the underlying mesh. This allows the creation of various tiling patterns.
        /// <para>IfcFillAreaStyleTiles#TilingPattern</para>
        /// </summary>
        public IfcOneDirectionRepeatFactor TilingPattern
        {
            get { return m_oTilingPattern; }
            set { m_oTilingPattern = value;}
        }
        #endregion // Property: TilingPattern


        #region Property: Tiles
        /// <summary>
        /// This provides the mesh with an array of officially registered symbols and the color they are to be represented with. In other words, each element of the array can be either an IfcAnnotationSymbolOccurrence, or an IfcExternallyDefinedSymbol. Enclosed within a array element is the symbol to be used, and the rendering style to use when displaying this symbol. The array is populated in row major order that is as the u parameter range runs from the 0 parameter to 1, with the v direction being associated with the rows.
        /// <para>IfcFillAreaStyleTiles#Tiles</para>
        /// </summary>
        private List<IfcFillAreaStyleTileShapeSelect> m_aTiles = null;

        /// <summary>
        /// This provides the mesh with an array of officially registered symbols and the color they are to be represented with. In other words, each element of the array can be either an IfcAnnotationSymbolOccurrence, or an IfcExternallyDefinedSymbol. Enclosed within a array element is the symbol to be used, and the rendering style to use when displaying this symbol. The array is populated in row major order that is as the u parameter range runs from the 0 parameter to 1, with the v direction being associated with the rows.
        /// <para>IfcFillAreaStyleTiles#Tiles</para>
        /// </summary>
        public List<IfcFillAreaStyleTileShapeSelect> Tiles
        {
            get { return m_aTiles; }
            set { m_aTiles = value;}
        }
        #endregion // Property: Tiles


        #region Property: TilingScale
        /// <summary>
        /// Scaling factor that distinguishes the intended resolution relative to the bounding box (@NOTE less than one is a detail, greater than one is global).
        /// <para>IfcFillAreaStyleTiles#TilingScale</para>
        /// </summary>
        private IfcPositiveRatioMeasure m_oTilingScale = null;

        /// <summary>
        /// Scaling factor that distinguishes the intended resolution relative to the bounding box (@NOTE less than one is a detail, greater than one is global).
        /// <para>IfcFillAreaStyleTiles#TilingScale</para>
        /// </summary>
        public IfcPositiveRatioMeasure TilingScale
        {
            get { return m_oTilingScale; }
            set { m_oTilingScale = value;}
        }
        #endregion // Property: TilingScale


        /// <summary>
        /// The tile list occupies exactly one outer token, which is consumed even when it is not a
        /// list. This keeps TilingScale aligned on the next token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, 
            ref int position)
        {
            if(entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            TilingPattern = (IfcOneDirectionRepeatFactor)IfcOneDirectionRepeatFactor.GenerateIfcOneDirectionRepeatFactorFromEntityTokenList(entityTokens, ref position);
            int iNewPosition = 0;
            int iArraySize = 0;
            int iIteration = 0;
            IFCEntityTokenList entityTokensList = null;
            // Tiles is always replaced with a new list, so an empty or missing token list leaves
            // it empty rather than null.
            Tiles = new List<IfcFillAreaStyleTileShapeSelect>();
            entityTokensList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokensList != null && entityTokensList.Children != null)
            {
                iNewPosition = 0;
                iIteration = 0;
                iArraySize = entityTokensList.Children.Count();
                // The iteration cap ends the loop even when a child generator fails to advance.
                // For example, three children allow at most three passes, and null results are
                // still added as items.
                while (iIteration++ < iArraySize && iNewPosition < iArraySize)
                {
                    var TilesObject = IfcFillAreaStyleTileShapeSelect.GenerateIfcFillAreaStyleTileShapeSelectFromEntityTokenList(entityTokensList.Children, ref iNewPosition) as IfcFillAreaStyleTileShapeSelect;
                    Tiles.Add(TilesObject);
                }
            }
            TilingScale = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null when no token is left or the token is the optional marker, and a reference
        /// placeholder when the token is a reference. Otherwise it returns a built object, with
        /// position ending past the tokens it used.
        /// </summary>
        public static IFCBasicObject GenerateIfcFillAreaStyleTilesFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1)
        {
            if(entityTokens == null || position >= entityTokens.Count) { return null; }

            if(entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sObjectType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            if (sObjectType == "IFCFILLAREASTYLETILES")
            {
                ++position;
            }
            else
            {
                int iObjectReferenceIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iObjectReferenceIndex >= 0)
                {
                    ++position;
                    return new IfcFillAreaStyleTiles(new IFCObjectReference(iObjectReferenceIndex));
                }
            }

            IFCEntityTokenList entityTokensList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokensList == null)
            {
                return null;
            }

            IfcFillAreaStyleTiles obj = new IfcFillAreaStyleTiles(index);
            ++position;

            int iNewPosition = 0;
            obj.GenerateMembersFromEntityTokens(entityTokensList.Children, ref iNewPosition);
            return obj;
        }

        /// <summary>
        /// Scalar attributes follow the same rule as the other types and clear to null when their
        /// number is missing.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

            base.ResolveReferences(objectDictionary);

            int iReferenceIndex = 0;

            // TilingPattern
            if (TilingPattern != null && TilingPattern.IsReference())
            {
                iReferenceIndex = TilingPattern.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if(!TilingPattern.IsSelectType())
                    {
                        TilingPattern = objectDictionary[iReferenceIndex] as IfcOneDirectionRepeatFactor; ;
                    }
                    else
                    {
                        TilingPattern = new IfcOneDirectionRepeatFactor(iReferenceIndex);
                        TilingPattern.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TilingPattern = null;
                }
            }

            // Tiles
            if (Tiles != null)
            {
                int iCount = Tiles.Count;
                for (int i = 0; i < iCount; ++i)
                {
                    // Entries that are null or already resolved are left as they are.
                    if (Tiles[i] != null && Tiles[i].IsReference())
                    {
                        iReferenceIndex = Tiles[i].ObjectReference.ReferenceIndex;
                        IfcFillAreaStyleTileShapeSelect item = null;
                        if (objectDictionary.ContainsKey(iReferenceIndex))
                        {
                            if (!Tiles[i].IsSelectType())
                            {
                                item = objectDictionary[iReferenceIndex] as IfcFillAreaStyleTileShapeSelect;
                            }
                            else
                            {
                                item = new IfcFillAreaStyleTileShapeSelect(iReferenceIndex);
                                item.ResolveReferences(objectDictionary);
                            }
                        }
                        // The entry is replaced in place, so the list keeps its length and order.
                        // An unknown reference number becomes a null entry rather than being
                        // removed.
                        Tiles.RemoveAt(i);
                        Tiles.Insert(i, item);
                    }
                }
            }

            // TilingScale
            if (TilingScale != null && TilingScale.IsReference())
            {
                iReferenceIndex = TilingScale.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if(!TilingScale.IsSelectType())
                    {
                        TilingScale = objectDictionary[iReferenceIndex] as IfcPositiveRatioMeasure; ;
                    }
                    else
                    {
                        TilingScale = new IfcPositiveRatioMeasure(iReferenceIndex);
                        TilingScale.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TilingScale = null;
                }
            }
        }
    }
}
