/*
 * Models a refraction surface style with two real-number attributes, a refraction index and a
 * dispersion factor. They are parsed from entity tokens and later bound through the object
 * dictionary. The static generator builds the object from the argument list after the type name.
 * ResolveReferences replaces reference placeholders once every object is known.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSurfaceStyleRefraction : IFCBasicObject
    {
        #region Constructors 
		public IfcSurfaceStyleRefraction(int index = -1) : base(index) { }

		public IfcSurfaceStyleRefraction(IFCObjectReference objectReference) : base(objectReference) { }
        #endregion

        #region Properties

        public IfcReal RefractionIndex { get; set; }

		public IfcReal DispersionFactor { get; set; }

        #endregion

        #region Factory
        /// <summary>
        /// Each call advances position past what it consumed, so RefractionIndex must be read
        /// before DispersionFactor to match the attribute order of the list.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            RefractionIndex = (IfcReal)IfcReal.GenerateIfcRealFromEntityTokenList(entityTokens, ref position);

			DispersionFactor = (IfcReal)IfcReal.GenerateIfcRealFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// An optional token is consumed and gives null, and a reference token gives a
        /// reference-only object. A type name is stepped over, so the next token must be the
        /// argument list; a non-list there returns null.
        /// </summary>
        public static IFCBasicObject GenerateIfcSurfaceStyleRefractionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string strToken = entityTokens[position].EntityTokenBuffer;
            string strType = IFCDataTransformation.GetType(strToken);
            if (strType == "IFCSURFACESTYLEREFRACTION")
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
                    return new IfcSurfaceStyleRefraction(new IFCObjectReference(referenceIndex));
                }
            }

            var entityList = entityTokens[position] as IFCEntityTokenList;
            if (entityList == null) { return null; }

            var s = new IfcSurfaceStyleRefraction(index);

            // pos restarts at zero because the children form their own token list, independent of
            // the caller's position, which has just stepped over the whole list.
            ++position;
            var pos = 0;
            s.GenerateMembersFromEntityTokens(entityList.Children, ref pos);

            return s;
        }
        #endregion

        #region Methods

        /// <summary>
        /// A reference value missing from the dictionary becomes null. A found non-select reference
        /// is replaced by the entry cast to IfcReal, which is also null if the entry has another
        /// type. A select reference is rebuilt with that index and resolved against the same
        /// dictionary.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            if (RefractionIndex != null&& RefractionIndex.IsReference())
            {
                referenceIndex = RefractionIndex.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RefractionIndex.IsSelectType())
                    {
                        RefractionIndex = objectDictionary[referenceIndex] as IfcReal;
                    }
                    else
                    {
                        RefractionIndex = new IfcReal(referenceIndex);
                        RefractionIndex.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RefractionIndex = null;
                }
            }

            if (DispersionFactor != null && DispersionFactor.IsReference())
            {
                referenceIndex = DispersionFactor.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!DispersionFactor.IsSelectType())
                    {
                        DispersionFactor = objectDictionary[referenceIndex] as IfcReal;
                    }
                    else
                    {
                        DispersionFactor = new IfcReal(referenceIndex);
                        DispersionFactor.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    DispersionFactor = null;
                }
            }

        }
        #endregion
    }
}
