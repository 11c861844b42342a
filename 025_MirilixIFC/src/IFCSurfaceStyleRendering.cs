/*
 * Extends the shading style with transparency, five colour-or-factor slots, a specular highlight
 * and a reflectance method. All of these are parsed from the same argument list as the inherited
 * surface colour. The inherited member parser runs first, so the surface colour takes the leading
 * argument and these eight follow in order. ResolveReferences likewise lets the base resolve the
 * surface colour first, then binds each reference attribute here, rebuilding select-typed values.
 * As an IfcSurfaceStyleShading, a rendering object fits the shading alternative of a surface style
 * select.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSurfaceStyleRendering : IfcSurfaceStyleShading
    {
        #region Constructors 
		public IfcSurfaceStyleRendering(int index = -1) : base(index) { }

		public IfcSurfaceStyleRendering(IFCObjectReference objectReference) : base(objectReference) { }
        #endregion

        #region Properties

        public IfcNormalisedRatioMeasure Transparency { get; set; }

		public IfcColourOrFactor DiffuseColour { get; set; }

		public IfcColourOrFactor TransmissionColour { get; set; }

		public IfcColourOrFactor DiffuseTransmissionColour { get; set; }

		public IfcColourOrFactor ReflectionColour { get; set; }

		public IfcColourOrFactor SpecularColour { get; set; }

		public IfcSpecularHighlightSelect SpecularHighlight { get; set; }

		public IfcReflectanceMethodEnum ReflectanceMethod { get; set; }
        #endregion

        #region Factory
        /// <summary>
        /// The base call leaves position just after SurfaceColour, so Transparency is read from the
        /// next slot. Moving any line here shifts every later attribute onto the wrong token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Transparency = (IfcNormalisedRatioMeasure)IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position);

			DiffuseColour = (IfcColourOrFactor)IfcColourOrFactor.GenerateIfcColourOrFactorFromEntityTokenList(entityTokens, ref position);

			TransmissionColour = (IfcColourOrFactor)IfcColourOrFactor.GenerateIfcColourOrFactorFromEntityTokenList(entityTokens, ref position);

			DiffuseTransmissionColour = (IfcColourOrFactor)IfcColourOrFactor.GenerateIfcColourOrFactorFromEntityTokenList(entityTokens, ref position);

			ReflectionColour = (IfcColourOrFactor)IfcColourOrFactor.GenerateIfcColourOrFactorFromEntityTokenList(entityTokens, ref position);

			SpecularColour = (IfcColourOrFactor)IfcColourOrFactor.GenerateIfcColourOrFactorFromEntityTokenList(entityTokens, ref position);

			SpecularHighlight = (IfcSpecularHighlightSelect)IfcSpecularHighlightSelect.GenerateIfcSpecularHighlightSelectFromEntityTokenList(entityTokens, ref position);

			ReflectanceMethod = (IfcReflectanceMethodEnum)IfcReflectanceMethodEnum.GenerateIfcReflectanceMethodEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Same flow as the shading generator, checked against its own type name. The optional
        /// token is consumed and yields null, a reference yields a reference-only rendering, and
        /// otherwise the argument list after the name, or at position, is parsed.
        /// </summary>
        public static IFCBasicObject GenerateIfcSurfaceStyleRenderingFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string strToken = entityTokens[position].EntityTokenBuffer;
            string strType = IFCDataTransformation.GetType(strToken);
            if (strType == "IFCSURFACESTYLERENDERING")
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
                    return new IfcSurfaceStyleRendering(new IFCObjectReference(referenceIndex));
                }
            }

            var entityList = entityTokens[position] as IFCEntityTokenList;
            if (entityList == null) { return null; }

            // The index argument becomes the new object's own index and defaults to -1 when the
            // caller passes none.
            var s = new IfcSurfaceStyleRendering(index);

            ++position;
            var pos = 0;
            s.GenerateMembersFromEntityTokens(entityList.Children, ref pos);

            return s;
        }
        #endregion

        #region Methods

        /// <summary>
        /// base.ResolveReferences resolves the inherited SurfaceColour first. The eight attributes
        /// here then follow one rule: a missing key sets the attribute to null, and a found
        /// non-select is replaced by the entry cast to the attribute's type. A found select is
        /// rebuilt with the reference index and resolves itself against the same dictionary.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            if (Transparency != null&& Transparency.IsReference())
            {
                referenceIndex = Transparency.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Transparency.IsSelectType())
                    {
                        // The as cast gives null when the entry is not an
                        // IfcNormalisedRatioMeasure, so a mistyped reference clears the attribute
                        // just as a missing one does.
                        Transparency = objectDictionary[referenceIndex] as IfcNormalisedRatioMeasure;
                    }
                    else
                    {
                        Transparency = new IfcNormalisedRatioMeasure(referenceIndex);
                        Transparency.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Transparency = null;
                }
            }

            if (DiffuseColour != null && DiffuseColour.IsReference())
            {
                referenceIndex = DiffuseColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!DiffuseColour.IsSelectType())
                    {
                        DiffuseColour = objectDictionary[referenceIndex] as IfcColourOrFactor;
                    }
                    else
                    {
                        // The fresh colour-or-factor object takes the reference index as its own
                        // index before the call below resolves it.
                        DiffuseColour = new IfcColourOrFactor(referenceIndex);
                        DiffuseColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    DiffuseColour = null;
                }
            }

            if (TransmissionColour != null && TransmissionColour.IsReference())
            {
                referenceIndex = TransmissionColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!TransmissionColour.IsSelectType())
                    {
                        TransmissionColour = objectDictionary[referenceIndex] as IfcColourOrFactor;
                    }
                    else
                    {
                        TransmissionColour = new IfcColourOrFactor(referenceIndex);
                        TransmissionColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    TransmissionColour = null;
                }
            }

            if (DiffuseTransmissionColour != null && DiffuseTransmissionColour.IsReference())
            {
                referenceIndex = DiffuseTransmissionColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!DiffuseTransmissionColour.IsSelectType())
                    {
                        DiffuseTransmissionColour = objectDictionary[referenceIndex] as IfcColourOrFactor;
                    }
                    else
                    {
                        DiffuseTransmissionColour = new IfcColourOrFactor(referenceIndex);
                        DiffuseTransmissionColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    DiffuseTransmissionColour = null;
                }
            }

            if (ReflectionColour != null && ReflectionColour.IsReference())
            {
                referenceIndex = ReflectionColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ReflectionColour.IsSelectType())
                    {
                        ReflectionColour = objectDictionary[referenceIndex] as IfcColourOrFactor;
                    }
                    else
                    {
                        ReflectionColour = new IfcColourOrFactor(referenceIndex);
                        ReflectionColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ReflectionColour = null;
                }
            }

            if (SpecularColour != null && SpecularColour.IsReference())
            {
                referenceIndex = SpecularColour.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!SpecularColour.IsSelectType())
                    {
                        SpecularColour = objectDictionary[referenceIndex] as IfcColourOrFactor;
                    }
                    else
                    {
                        SpecularColour = new IfcColourOrFactor(referenceIndex);
                        SpecularColour.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    SpecularColour = null;
                }
            }

            // The specular highlight follows the same rule; its select form is rebuilt as an
            // IfcSpecularHighlightSelect carrying the reference index.
            if (SpecularHighlight != null && SpecularHighlight.IsReference())
            {
                referenceIndex = SpecularHighlight.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!SpecularHighlight.IsSelectType())
                    {
                        SpecularHighlight = objectDictionary[referenceIndex] as IfcSpecularHighlightSelect;
                    }
                    else
                    {
                        SpecularHighlight = new IfcSpecularHighlightSelect(referenceIndex);
                        SpecularHighlight.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    SpecularHighlight = null;
                }
            }

            // Even the enumeration attribute may hold a reference placeholder and is resolved by
            // the same rule.
            if (ReflectanceMethod != null && ReflectanceMethod.IsReference())
            {
                referenceIndex = ReflectanceMethod.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ReflectanceMethod.IsSelectType())
                    {
                        ReflectanceMethod = objectDictionary[referenceIndex] as IfcReflectanceMethodEnum;
                    }
                    else
                    {
                        ReflectanceMethod = new IfcReflectanceMethodEnum(referenceIndex);
                        ReflectanceMethod.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ReflectanceMethod = null;
                }
            }

        }
        #endregion
    }
}
