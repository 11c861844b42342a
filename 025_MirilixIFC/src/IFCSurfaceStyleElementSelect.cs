/*
 * Holds one of five surface-style alternatives behind a single select value, builds it from parsed
 * entity tokens, and later swaps placeholders for the objects they point to. The static generator
 * reads the current token. It returns a reference-only select for a reference token; otherwise it
 * hands the tokens to the matching alternative's generator, which advances the shared position.
 * Once every object is parsed, ResolveReferences must run with the index-to-object dictionary.
 * GetValue then reports the first non-null alternative in field order.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSurfaceStyleElementSelect : IFCSelectType
    {
        #region Member Variables

        /// <summary>
        /// SetValue stores into fields without clearing the others, so when several are non-null,
        /// GetValue's fixed order decides which one is reported.
        /// </summary>
        protected IfcSurfaceStyleShading m_oIfcSurfaceStyleShading;
        protected IfcSurfaceStyleLighting m_oIfcSurfaceStyleLighting;
        protected IfcSurfaceStyleWithTextures m_oIfcSurfaceStyleWithTextures;
        protected IfcExternallyDefinedSurfaceStyle m_oIfcExternallyDefinedSurfaceStyle;
        protected IfcSurfaceStyleRefraction m_oIfcSurfaceStyleRefraction;
        #endregion

        #region Constructors

        /// <summary>
        /// Reset runs after the base constructor, so every alternative starts null and GetValue
        /// returns null until a field is filled.
        /// </summary>
        public IfcSurfaceStyleElementSelect(int index = -1) : base(index)
        {
            Reset();
        }

        /// <summary>
        /// The select stands for a reference rather than a value, and all five alternatives start
        /// null.
        /// </summary>
        public IfcSurfaceStyleElementSelect(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }
        #endregion

        #region Factory 
        /// <summary>
        /// Reset clears the fields first, then SetValue stores obj in whichever field its runtime
        /// type matches. An obj of none of the five types leaves the select empty.
        /// </summary>
        public IfcSurfaceStyleElementSelect(IFCBasicObject obj,  int index = -1) : base(index)
        {
            Reset();
            SetValue(obj);
        }

        /// <summary>
        /// Returns null and leaves position unchanged when tokens are missing or the token names
        /// none of the five alternatives. An optional token is consumed and also yields null. A
        /// reference token gives a reference-only select, and a recognised name gives a select
        /// wrapping the parsed alternative.
        /// </summary>
        public static IFCBasicObject GenerateIfcSurfaceStyleElementSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcSurfaceStyleElementSelect oIFCSelectType = new IfcSurfaceStyleElementSelect(index);

            // The token is upper-cased before both the reference check and the name comparisons,
            // so a lower-case entity name still matches the upper-case constants below.
            var strToken = entityTokens[position].EntityTokenBuffer.ToUpper();
            var referenceIndex = IFCDataTransformation.GetReferenceIndex(strToken);
            if (referenceIndex >= 0)
            {
                ++position;
                return new IfcSurfaceStyleElementSelect(new IFCObjectReference(referenceIndex));
            }

            // Position is left on the type name so the alternative's generator can check it, step
            // past it and consume the following argument list. The select is returned wrapping
            // whatever that generator gives back, including null.
            if (strToken == "IFCSURFACESTYLESHADING")
            {
                oIFCSelectType.m_oIfcSurfaceStyleShading = (IfcSurfaceStyleShading) IfcSurfaceStyleShading.GenerateIfcSurfaceStyleShadingFromEntityTokenList(entityTokens, ref position, index);
                return oIFCSelectType;
            }

            if (strToken ==  "IFCSURFACESTYLELIGHTING")
            {
                oIFCSelectType.m_oIfcSurfaceStyleLighting = (IfcSurfaceStyleLighting) IfcSurfaceStyleLighting.GenerateIfcSurfaceStyleLightingFromEntityTokenList(entityTokens, ref position, index);
                return oIFCSelectType;
            }

            if (strToken ==  "IFCSURFACESTYLEWITHTEXTURES")
            {
                oIFCSelectType.m_oIfcSurfaceStyleWithTextures = (IfcSurfaceStyleWithTextures) IfcSurfaceStyleWithTextures.GenerateIfcSurfaceStyleWithTexturesFromEntityTokenList(entityTokens, ref position, index);
                return oIFCSelectType;
            }

            if (strToken ==  "IFCEXTERNALLYDEFINEDSURFACESTYLE")
            {
                oIFCSelectType.m_oIfcExternallyDefinedSurfaceStyle = (IfcExternallyDefinedSurfaceStyle) IfcExternallyDefinedSurfaceStyle.GenerateIfcExternallyDefinedSurfaceStyleFromEntityTokenList(entityTokens, ref position, index);
                return oIFCSelectType;
            }

            if (strToken ==  "IFCSURFACESTYLEREFRACTION")
            {
                oIFCSelectType.m_oIfcSurfaceStyleRefraction = (IfcSurfaceStyleRefraction) IfcSurfaceStyleRefraction.GenerateIfcSurfaceStyleRefractionFromEntityTokenList(entityTokens, ref position, index);
                return oIFCSelectType;
            }
            return null;
        }

        #endregion

        #region Methods 
        /// <summary>
        /// A non-null alternative that is a reference is looked up by its own reference index and
        /// replaced only when found. A null alternative is filled from the entry under this
        /// select's own index, and the as cast keeps it null unless that entry has the field's
        /// type. Example: with index 7 and entry 7 an IfcSurfaceStyleLighting, only the lighting
        /// field ends up set.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);

            // referencedIndex is this object's index and every fallback lookup uses it; each
            // reference alternative is looked up by its own reference index.
            int referencedIndex = 0;
            referencedIndex = m_iIndex;
            // Without an entry for this select's own index, the method stops here before any
            // alternative, reference ones included, is resolved.
            if (!objectDictionary.ContainsKey(referencedIndex)) { return; }
            
            if (m_oIfcSurfaceStyleShading != null && m_oIfcSurfaceStyleShading.IsReference())
            {
                IFCBasicObject resolved;
                // TryGetValue leaves the placeholder in place when the index is absent, whereas
                // the entity classes below set a missing reference to null.
                if (objectDictionary.TryGetValue(m_oIfcSurfaceStyleShading.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSurfaceStyleShading = resolved as IfcSurfaceStyleShading;
            }
            else if(m_oIfcSurfaceStyleShading == null)
            {
                // An IfcSurfaceStyleRendering entry also lands in this field, since that class
                // derives from IfcSurfaceStyleShading.
                m_oIfcSurfaceStyleShading = objectDictionary[referencedIndex] as IfcSurfaceStyleShading;
            }

            if (m_oIfcSurfaceStyleLighting != null && m_oIfcSurfaceStyleLighting.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcSurfaceStyleLighting.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSurfaceStyleLighting = resolved as IfcSurfaceStyleLighting;
            }
            else if (m_oIfcSurfaceStyleLighting == null)
            {
                m_oIfcSurfaceStyleLighting = objectDictionary[referencedIndex] as IfcSurfaceStyleLighting;
            }

            if (m_oIfcSurfaceStyleWithTextures != null && m_oIfcSurfaceStyleWithTextures.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcSurfaceStyleWithTextures.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSurfaceStyleWithTextures = resolved as IfcSurfaceStyleWithTextures;
            }
            else if (m_oIfcSurfaceStyleWithTextures == null)
            {
                m_oIfcSurfaceStyleWithTextures = objectDictionary[referencedIndex] as IfcSurfaceStyleWithTextures;
            }

            if (m_oIfcExternallyDefinedSurfaceStyle != null && m_oIfcExternallyDefinedSurfaceStyle.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcExternallyDefinedSurfaceStyle.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcExternallyDefinedSurfaceStyle = resolved as IfcExternallyDefinedSurfaceStyle;
            }
            else if (m_oIfcExternallyDefinedSurfaceStyle == null)
            {
                m_oIfcExternallyDefinedSurfaceStyle = objectDictionary[referencedIndex] as IfcExternallyDefinedSurfaceStyle;
            }

            if (m_oIfcSurfaceStyleRefraction != null && m_oIfcSurfaceStyleRefraction.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcSurfaceStyleRefraction.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcSurfaceStyleRefraction = resolved as IfcSurfaceStyleRefraction;
                // Refraction is the last alternative, so this return only skips the null-fill
                // branch below, which cannot apply once the field is non-null.
                return;
            }

            if (m_oIfcSurfaceStyleRefraction == null)
            {
                m_oIfcSurfaceStyleRefraction = objectDictionary[referencedIndex] as IfcSurfaceStyleRefraction;
            }
        }

        /// <summary>
        /// Each is test stands alone and no field is cleared first. A second call with a different
        /// type therefore leaves the earlier field set as well.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcSurfaceStyleShading) m_oIfcSurfaceStyleShading = obj as IfcSurfaceStyleShading;
            if (obj is IfcSurfaceStyleLighting) m_oIfcSurfaceStyleLighting = obj as IfcSurfaceStyleLighting;
            if (obj is IfcSurfaceStyleWithTextures) m_oIfcSurfaceStyleWithTextures = obj as IfcSurfaceStyleWithTextures;
            if (obj is IfcExternallyDefinedSurfaceStyle) m_oIfcExternallyDefinedSurfaceStyle = obj as IfcExternallyDefinedSurfaceStyle;
            if (obj is IfcSurfaceStyleRefraction) m_oIfcSurfaceStyleRefraction = obj as IfcSurfaceStyleRefraction;
        }

        /// <summary>
        /// Priority order is shading, lighting, textures, external, refraction; the result is null
        /// only when all five are empty.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcSurfaceStyleShading != null) return m_oIfcSurfaceStyleShading;
            if (m_oIfcSurfaceStyleLighting != null) return m_oIfcSurfaceStyleLighting;
            if (m_oIfcSurfaceStyleWithTextures != null) return m_oIfcSurfaceStyleWithTextures;
            if (m_oIfcExternallyDefinedSurfaceStyle != null) return m_oIfcExternallyDefinedSurfaceStyle;
            if (m_oIfcSurfaceStyleRefraction != null) return m_oIfcSurfaceStyleRefraction;
            return null;
        }

        /// <summary>
        /// Clears all five alternatives; each constructor calls it before anything else is stored.
        /// </summary>
        protected void Reset()
        {
            m_oIfcSurfaceStyleShading = null;
            m_oIfcSurfaceStyleLighting = null;
            m_oIfcSurfaceStyleWithTextures = null;
            m_oIfcExternallyDefinedSurfaceStyle = null;
            m_oIfcSurfaceStyleRefraction = null;
        }
        #endregion
    }
}
