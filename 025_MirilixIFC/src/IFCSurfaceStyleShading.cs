/*
 * Models the basic shading surface style, a single RGB surface colour, and is the base that
 * IfcSurfaceStyleRendering extends. The static generator turns the type name and its argument list
 * into an instance, with the member parser reading the colour as the first attribute.
 * ResolveReferences later swaps a reference colour for its dictionary entry.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSurfaceStyleShading : IFCBasicObject
    {
        #region Constructors 
		public IfcSurfaceStyleShading(int index = -1) : base(index) { }

		public IfcSurfaceStyleShading(IFCObjectReference objectReference) : base(objectReference) { }
        #endregion

        #region Properties

        public IfcColourRgb SurfaceColour { get; set; }

        #endregion

        #region Factory
        /// <summary>
        /// IfcSurfaceStyleRendering calls this first, so the surface colour takes the leading
        /// argument and the rendering attributes follow from the position it leaves.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            SurfaceColour = (IfcColourRgb)IfcColourRgb.GenerateIfcColourRgbFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null for an exhausted token, and also for an optional token, which it consumes.
        /// A reference token gives a reference-only shading. Otherwise the result is filled from
        /// the argument list that follows the type name or stands at position; a non-list there
        /// gives null.
        /// </summary>
        public static IFCBasicObject GenerateIfcSurfaceStyleShadingFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string strToken = entityTokens[position].EntityTokenBuffer;
            string strType = IFCDataTransformation.GetType(strToken);
            if (strType == "IFCSURFACESTYLESHADING")
            {
                ++position;
            }
            else
            {
                // Entity could be an object reference (like "#657=")
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(strToken);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcSurfaceStyleShading(new IFCObjectReference(referenceIndex));
                }
            }

            var entityList = entityTokens[position] as IFCEntityTokenList;
            if (entityList == null) { return null; }

            var s = new IfcSurfaceStyleShading(index);

            ++position;
            var pos = 0;
            s.GenerateMembersFromEntityTokens(entityList.Children, ref pos);

            return s;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only a reference colour is touched. A key missing from the dictionary sets it to null, a
        /// non-select entry is cast to IfcColourRgb, and a select is rebuilt with the reference
        /// index and resolved recursively. IfcSurfaceStyleRendering relies on this running before
        /// its own attributes are resolved.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            if (SurfaceColour != null && SurfaceColour.IsReference())
            {
                referenceIndex = SurfaceColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!SurfaceColour.IsSelectType())
                    {
                        SurfaceColour = objectDictionary[referenceIndex] as IfcColourRgb;
                    }
                    else
                    {
                        SurfaceColour = new IfcColourRgb(referenceIndex);
                        SurfaceColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    SurfaceColour = null;
                }
            }

        }
        #endregion
    }
}
