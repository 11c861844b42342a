/*
 * Holds one texture per renderer in TextureItem and a Shader3D that combines a base material with
 * optional override and selection materials, a transparency factor and a list of texture items.
 * Textures enter through either AddTexture overload, from U3D texture information or from a PRC
 * texture definition. For each further renderer, InitRenderer clones the first stored texture, and
 * ReleaseGraphics disposes that renderer's copy. GetCurrentMaterial and HasTransparency rank
 * selection over override over base. BuildU3D writes material, shader and texture resources into a
 * U3DFileBuilder and reuses entries whose string keys already sit in the builder's dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics3D.U3D;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix;

namespace DradeZa.PDFGraphics3D.Scene
{
    /// <summary>
    /// Keeps one A3DTexture per renderer in m_oTextureDict; the texture given to the constructor is
    /// the source that InitRenderer clones for other renderers.
    /// </summary>
    public class TextureItem : System.IDisposable
    {
        public int TextureIndex;
        public string ResourceName { get; set; }
        public bool TextureModeTypeReflection;
        public float BlendConstant;
        public TextureBlendFunction BlendFunction;
        /// <summary>
        /// Stays identity unless the PRC AddTexture overload finds a texture transformation.
        /// </summary>
        public Mirilix.Core.NORTEVEX.BBMatrix44 TextureTransform = Mirilix.Core.NORTEVEX.BBMatrix44.Identity;
        public bool HasTransparency;
        /// <summary>
        /// Only the PRC AddTexture overload sets this; on the U3D path it stays 0.
        /// </summary>
        public int Dimension;
        /// <summary>
        /// BuildU3DTextureInformation uses this both to set the compression format and to encode
        /// the image bytes; the PRC overload does not set it, so there it keeps the enum's default
        /// value.
        /// </summary>
        public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat ImageFormat;

        /// <summary>
        /// The texture is filed under its own Renderer, so a null pTexture throws here; both
        /// Shader3D.AddTexture overloads skip null textures before reaching this.
        /// </summary>
        public TextureItem(Rendering.A3DTexture pTexture)
        {
            m_oTextureDict = new();

            m_oTextureDict.Add(pTexture.Renderer, pTexture);
        }

        #region IDisposable
        /// <summary>
        /// Dispose(bool) does not branch on disposing, so the finalizer runs the same per-renderer
        /// release loop as Dispose().
        /// </summary>
        ~TextureItem()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            // The keys are copied to a list first because ReleaseGraphics removes entries, and
            // removing while enumerating the live Keys collection would throw
            // InvalidOperationException.
            List<Rendering.A3DRenderer> oRendererList = m_oTextureDict.Keys.ToList();

            foreach (Rendering.A3DRenderer oRenderer in oRendererList)
            {
                this.ReleaseGraphics(oRenderer);
            }

            // Set only after the loop, so a second Dispose call returns early instead of releasing
            // again.
            _disposed = true;
        }
        #endregion

        /// <summary>
        /// Does nothing for a renderer that already has a texture. Otherwise it clones the source
        /// texture for the new renderer. If every texture has been released, GetFirstTexture
        /// returns null and the Clone call throws.
        /// </summary>
        public void InitRenderer(Rendering.A3DRenderer pRenderer)
        {
            if (m_oTextureDict.ContainsKey(pRenderer) == true)
            {
                return;
            }

            // The first entry in the dictionary's enumeration order is the clone source.
            Rendering.A3DTexture oTexture = this.GetFirstTexture();

            Rendering.A3DTexture oNewTexture = oTexture.Clone(pRenderer);

            m_oTextureDict.Add(pRenderer, oNewTexture);
        }

        /// <summary>
        /// Disposes this renderer's texture and drops its entry; for an unknown renderer, Remove
        /// does nothing.
        /// </summary>
        internal void ReleaseGraphics(Rendering.A3DRenderer pRenderer)
        {
            if (m_oTextureDict.TryGetValue(pRenderer, out Rendering.A3DTexture oTexture))
            {
                oTexture.Dispose();
            }

            m_oTextureDict.Remove(pRenderer);
        }

        /// <summary>
        /// Returns null for a renderer that has not been through InitRenderer or has already been
        /// released.
        /// </summary>
        public Rendering.A3DTexture GetTexture(Rendering.A3DRenderer pRenderer)
        {
            if (m_oTextureDict.TryGetValue(pRenderer, out Rendering.A3DTexture oTexture))
            {
                return oTexture;
            }

            return null;
        }

        public Rendering.A3DTexture GetFirstTexture()
        {
            if (m_oTextureDict.Count > 0)
            {
                return m_oTextureDict.First().Value;
            }

            return null;
        }

        /// <summary>
        /// Builds a space-separated key that BuildU3D appends to its shader key. For example, index
        /// 0, texture hash 12345, no reflection, constant 1, Replace, no transparency and dimension
        /// 0 give "0 12345 False 1 Replace False 0". Because the first texture's hash code is
        /// included, items with equal settings but different texture objects usually differ.
        /// ResourceName, TextureTransform and ImageFormat are not part of the key. With an empty
        /// dictionary, First() throws InvalidOperationException.
        /// </summary>
        internal string GetKey()
        {
            return this.TextureIndex.ToString() + " " + m_oTextureDict.First().Value.GetHashCode().ToString() + " " + this.TextureModeTypeReflection.ToString() + " " + this.BlendConstant.ToString() + " " + this.BlendFunction.ToString() + " " + this.HasTransparency.ToString() + " " + this.Dimension.ToString();
        }

        /// <summary>
        /// Uses Dictionary.Add, so supplying a second texture for a renderer that already has one
        /// throws ArgumentException.
        /// </summary>
        public void SetTexture(Rendering.A3DTexture texture)
        {
            m_oTextureDict.Add(texture.Renderer, texture);
        }

        private Dictionary<Rendering.A3DRenderer, Rendering.A3DTexture> m_oTextureDict;
        protected bool _disposed = false;
    };

    /// <summary>
    /// Base material plus optional selection and override materials, transparency scaling and
    /// texture items, with conversion to U3D resources.
    /// </summary>
    public class Shader3D : System.IDisposable
    {
        /// <summary>
        /// The two weights sum to 1. BlendColor uses them as a 60/40 mix of material and
        /// background, ColorSelection uses 0.6 as its lerp factor, and SetMaterialTransparency uses
        /// both for selection alpha.
        /// </summary>
        private const float FACTOR_SELECTION = 0.6f;
        private const float FACTOR_SOURCE = 0.4f;

        /// <summary>
        /// Only Replace stays Replace; every other value, Blend and Decal included, is written as
        /// Multiple.
        /// </summary>
        public static Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation.BlendFunctionType ConvertFromBlendFunction(TextureBlendFunction pType)
        {
            switch (pType)
            {
                case TextureBlendFunction.Replace:
                    return Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation.BlendFunctionType.Replace;     //"REPLACE" (undefined alpha is ignored)

                default:
                    return Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation.BlendFunctionType.Multiple; //None, Multiple, Add, Blend, Decal
            }
        }

        /// <summary>
        /// Add, Blend and Replace all collapse to Replace and unknown values become None. So a U3D
        /// Add read here and written back by ConvertFromBlendFunction comes out as Replace.
        /// </summary>
        public static TextureBlendFunction ConvertBlendFunction(Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation.BlendFunctionType pType)
        {
            switch (pType)
            {
                case Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation.BlendFunctionType.Add:
                    return TextureBlendFunction.Replace;

                case Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation.BlendFunctionType.Blend:
                    return TextureBlendFunction.Replace;

                case Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation.BlendFunctionType.Replace:
                    return TextureBlendFunction.Replace;

                case Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation.BlendFunctionType.Multiple:
                    return TextureBlendFunction.Multiple;

                default:
                    return TextureBlendFunction.None;
            }
        }

        /// <summary>
        /// Modulate and Alpha both map to Multiple; any value not listed maps to None.
        /// </summary>
        public static TextureBlendFunction ConvertBlendFunction(Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCTextureDefinition.TextureFunctionEnum textureFunctionEnum)
        {
            switch (textureFunctionEnum)
            {
                case Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCTextureDefinition.TextureFunctionEnum.Blend:
                    return TextureBlendFunction.Blend;
                
                case Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCTextureDefinition.TextureFunctionEnum.Decal:
                    return TextureBlendFunction.Decal;

                case Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCTextureDefinition.TextureFunctionEnum.Modulate:
                case Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCTextureDefinition.TextureFunctionEnum.Alpha:
                    return TextureBlendFunction.Multiple;

                case Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCTextureDefinition.TextureFunctionEnum.Replace:
                    return TextureBlendFunction.Replace;

                default:
                    return TextureBlendFunction.None;
            }
        }

        public string Name { get; internal set; }

        /// <summary>
        /// Material3D is a value type (it is used as Material3D?), so each shader assigning this
        /// field gets its own copy; transparency changes on a shader do not alter this shared
        /// default.
        /// </summary>
        public static Material3D DEFAULT_MATERIAL = new Material3D { Diffuse = Mirilix.Core.NORTEVEX.BBColor4.HotPink, Ambient = Mirilix.Core.NORTEVEX.BBColor4.HotPink };

        /// <summary>
        /// When both are set, the selection material takes precedence over the override in
        /// GetCurrentMaterial and HasTransparency.
        /// </summary>
        public Material3D? m_oSelectionMaterial = null;
        public Material3D? m_oOverrideMaterial = null;

        /// <summary>
        /// Null until the first AddTexture with a non-null texture.
        /// </summary>
        internal IReadOnlyList<TextureItem> TextureItemList
        {
            get
            {
                return m_oTextureItemList;
            }
        }

        /// <summary>
        /// ColorOverride turns this off and ResetOverride turns it back on; BlendColor leaves it
        /// unchanged.
        /// </summary>
        public bool RenderTexture
        {
            get
            {
                return m_bRenderTexture;
            }
        }

        /// <summary>
        /// Throws if no texture has been added (the list is null) or if i is out of range;
        /// GetTextureItemCount returns 0 in the null case.
        /// </summary>
        public TextureItem GetTextureItem(int i)
        {
            return m_oTextureItemList[i];
        }

        public int GetTextureItemCount()
        {
            return m_oTextureItemList?.Count ?? 0;
        }

        public static Shader3D GetDefault(string name = null)
        {
            Shader3D oShader = new(name);

            return oShader;
        }

        /// <summary>
        /// The baseline alphas are fixed at 1 rather than read from DEFAULT_MATERIAL. A
        /// transparency factor of -1 marks "no factor applied", so the "&gt; 0" checks in
        /// ColorOverride, BlendColor and ColorSelection skip reapplying it.
        /// </summary>
        public Shader3D(string name = null)
        {
            this.Name = name;

            m_fMaterialDiffuseAlpha = 1.0f;
            m_fMaterialAmbientAlpha = 1.0f;
            m_fTransparencyFactor = -1.0f;

            m_oMaterial = DEFAULT_MATERIAL;

            m_oTextureItemList = null;

            m_oOverrideMaterial = null;
            m_oSelectionMaterial = null;

            m_bRenderTexture = true;
        }

        /// <summary>
        /// The material's own alphas become the baselines that SetMaterialTransparency multiplies
        /// by the factor.
        /// </summary>
        public Shader3D(Material3D pMaterial, string name = null)
        {
            this.Name = name;

            m_fMaterialDiffuseAlpha = pMaterial.Diffuse.Alpha;
            m_fMaterialAmbientAlpha = pMaterial.Ambient.Alpha;
            m_fTransparencyFactor = -1.0f;

            m_oMaterial = pMaterial;

            m_oTextureItemList = null;

            m_oOverrideMaterial = null;
            m_oSelectionMaterial = null;

            m_bRenderTexture = true;
        }

        /// <summary>
        /// pTransparency only sets the baselines; the material colours take their alpha from
        /// pColor's ARGB until a transparency call rewrites it. m_fTransparencyFactor is not
        /// assigned here, so it keeps the field default 0 rather than -1. Both values fail the
        /// "&gt; 0" checks, but this number is also part of the BuildU3D material key.
        /// </summary>
        public Shader3D(Mirilix.Core.Graphics.BBColor pColor, string name = null, float pTransparency = 1.0f)
        {
            this.Name = name;

            m_fMaterialDiffuseAlpha = pTransparency;
            m_fMaterialAmbientAlpha = pTransparency;

            // With Power 100, BuildU3D writes a reflectivity of 100 / 128 = 0.78125.
            m_oMaterial = new Material3D
            {
                Ambient = new Mirilix.Core.NORTEVEX.BBColor4(pColor.ToArgb()),
                Diffuse = new Mirilix.Core.NORTEVEX.BBColor4(pColor.ToArgb()),
                Specular = new Mirilix.Core.NORTEVEX.BBColor4(1, 1, 1),
                Power = 100.0f,
            };

            m_oTextureItemList = null;

            m_oOverrideMaterial = null;
            m_oSelectionMaterial = null;

            m_bRenderTexture = true;
        }

        /// <summary>
        /// Same as the BBColor overload, including a transparency factor left at the field default
        /// 0, but with colours built directly from the three-channel colour.
        /// </summary>
        public Shader3D(Mirilix.Core.NORTEVEX.BBColor3 pColor, string name = null, float pTransparency = 1.0f)
        {
            this.Name = name;

            m_fMaterialDiffuseAlpha = pTransparency;
            m_fMaterialAmbientAlpha = pTransparency;

            m_oMaterial = new Material3D
            {
                Ambient = new Mirilix.Core.NORTEVEX.BBColor4(pColor),
                Diffuse = new Mirilix.Core.NORTEVEX.BBColor4(pColor),
                Specular = new Mirilix.Core.NORTEVEX.BBColor4(1, 1, 1),
                Power = 100.0f,
            };

            m_oTextureItemList = null;

            m_oOverrideMaterial = null;
            m_oSelectionMaterial = null;

            m_bRenderTexture = true;
        }

        #region IDisposable
        ~Shader3D()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Texture items are disposed only on the explicit Dispose path; when the finalizer runs,
        /// the items are left to their own finalizers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing && m_oTextureItemList != null)
            {
                foreach (TextureItem oTextureItem in m_oTextureItemList)
                {
                    if (oTextureItem != null)
                        oTextureItem.Dispose();
                }
                m_oTextureItemList.Clear();
            }

            _disposed = true;
        }
        #endregion

        /// <summary>
        /// Copies the list but not the items, so the clone shares the same TextureItem instances,
        /// and disposing either shader disposes textures the other still holds. Selection, override
        /// and transparency factor are not copied. The clone's baseline alphas come from the
        /// current material colours, which already include any applied factor.
        /// </summary>
        internal Shader3D Clone(string name = null)
        {
            Shader3D oNewShader = new(m_oMaterial, name);
            oNewShader.m_bRenderTexture = m_bRenderTexture;

            if (m_oTextureItemList != null)
            {
                oNewShader.m_oTextureItemList = new List<TextureItem>();

                foreach (TextureItem oTexture in this.m_oTextureItemList)
                {
                    oNewShader.m_oTextureItemList.Add(oTexture);
                }
            }
            return oNewShader;
        }

        /// <summary>
        /// Passes the renderer to each non-null item, each of which clones its source texture at
        /// most once per renderer.
        /// </summary>
        internal void InitRenderer(Rendering.A3DRenderer pRenderer)
        {
            if (m_oTextureItemList != null)
            {
                for (int i = 0; i < m_oTextureItemList.Count; i++)
                {
                    TextureItem oTextureItem = m_oTextureItemList[i];
                    if (oTextureItem != null)
                        oTextureItem.InitRenderer(pRenderer);
                }
            }
        }

        internal void ReleaseGraphics(Rendering.A3DRenderer pRenderer)
        {
            if (m_oTextureItemList != null)
            {
                for (int i = 0; i < m_oTextureItemList.Count; i++)
                {
                    TextureItem oTextureItem = m_oTextureItemList[i];
                    if (oTextureItem != null)
                        oTextureItem.ReleaseGraphics(pRenderer);
                }
            }
        }

        /// <summary>
        /// A null texture is ignored without error. Reflection mode is true only for TM_REFLECTION,
        /// and the U3D blend function goes through ConvertBlendFunction, so for example Blend is
        /// stored as Replace.
        /// </summary>
        internal void AddTexture(int pIndex, Rendering.A3DTexture pTexture, bool pHasTransparency, Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation pTextureInfo, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat originalFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFImageFormat.Jpeg)
        {
            if (pTexture != null)
            {
                if (m_oTextureItemList == null)
                    m_oTextureItemList = new List<TextureItem>();

                m_oTextureItemList.Add(new TextureItem(pTexture)
                {
                    ResourceName = pTextureInfo.Name,
                    TextureIndex = pIndex,
                    TextureModeTypeReflection = pTextureInfo.TextureMode == Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation.TextureModeType.TM_REFLECTION,
                    BlendConstant = pTextureInfo.BlendConstant,
                    BlendFunction = Shader3D.ConvertBlendFunction(pTextureInfo.BlendFunction),
                    HasTransparency = pHasTransparency,
                    ImageFormat = originalFormat
                });
            }
        }

        /// <summary>
        /// The PRC path never sets reflection mode, ResourceName or ImageFormat; BlendConstant
        /// falls back to 1.0 when AlphaTestReference is null.
        /// </summary>
        internal void AddTexture(int pIndex, Rendering.A3DTexture pTexture, bool pHasTransparency, Mirilix.Core.NORTEVEX.PRC.Types.Graphics.PRCTextureDefinition pTextureDef)
        {
            if (pTexture != null)
            {
                if (m_oTextureItemList == null)
                    m_oTextureItemList = new List<TextureItem>();

                TextureItem oTextureItem = new(pTexture)
                {
                    TextureIndex = pIndex,
                    TextureModeTypeReflection = false,
                    BlendConstant = (float)(pTextureDef.AlphaTestReference ?? 1.0f),
                    BlendFunction=ConvertBlendFunction(pTextureDef.Function),
                    HasTransparency = pHasTransparency,
                    Dimension = pTextureDef.Dimension,
                };

                if (pTextureDef.HasTextureTransformation == true)
                {
                    oTextureItem.TextureTransform = pTextureDef.TextureTransformation.GetMatrix();
                }

                m_oTextureItemList.Add(oTextureItem);
            }
        }

        /// <summary>
        /// Compares the four material colours, then the texture lists by order and element.
        /// TextureItem does not override Equals, so items match only when they are the same
        /// instances. Power and baseline alphas are ignored, and a null argument throws.
        /// </summary>
        public class ValueComparer : IEqualityComparer<Shader3D>
        {
            public bool Equals(Shader3D x, Shader3D y)
            {
                if (x.m_oMaterial.Diffuse != y.m_oMaterial.Diffuse ||
                    x.m_oMaterial.Specular != y.m_oMaterial.Specular ||
                    x.m_oMaterial.Ambient != y.m_oMaterial.Ambient ||
                    x.m_oMaterial.Emissive != y.m_oMaterial.Emissive)
                {
                    return false;
                }

                if ((x.m_oTextureItemList == null) != (y.m_oTextureItemList == null))
                {
                    return false;
                }

                if (x.m_oTextureItemList == null)
                {
                    return true;
                }

                return x.m_oTextureItemList.SequenceEqual(y.m_oTextureItemList);
            }

            /// <summary>
            /// Folds the four ARGB values and each item's reference hash with multiplier 17, e.g.
            /// 17·(17·D + S) + …, wrapping on overflow in the default unchecked context. Equal
            /// shaders under Equals share colours and item references, so they get equal hashes.
            /// </summary>
            public int GetHashCode(Shader3D obj)
            {
                int hash = 0;

                hash = 17 * hash + obj.m_oMaterial.Diffuse.ToArgb();
                hash = 17 * hash + obj.m_oMaterial.Specular.ToArgb();
                hash = 17 * hash + obj.m_oMaterial.Ambient.ToArgb();
                hash = 17 * hash + obj.m_oMaterial.Emissive.ToArgb();

                if (obj.m_oTextureItemList != null)
                {
                    foreach (TextureItem oTextureItem in obj.m_oTextureItemList)
                    {
                        hash = 17 * hash + oTextureItem.GetHashCode();
                    }
                }

                return hash;
            }
        }

        /// <summary>
        /// Only ambient and diffuse come from the colour; specular and emissive stay at the struct
        /// default. Texture rendering is switched off. If a factor is active, it is reapplied so
        /// the override alpha becomes baseline × factor rather than the colour's own alpha.
        /// </summary>
        public void ColorOverride(Mirilix.Core.Graphics.BBColor pOverideColor)
        {
            Mirilix.Core.NORTEVEX.BBColor4 oColor = new(pOverideColor.ToArgb());

            m_oOverrideMaterial = new Material3D { Ambient = oColor, Diffuse = oColor };
            m_bRenderTexture = false;
                                      
            if (m_fTransparencyFactor > 0)
            {
                SetTransparency(m_fTransparencyFactor);
            }
        }

        /// <summary>
        /// Each channel is 0.6 × material + 0.4 × background; for example, a diffuse red of 1.0
        /// over a background red of 0.5 gives 0.8. Specular is left at the struct default, and
        /// texture rendering is not switched off.
        /// </summary>
        internal void BlendColor(Mirilix.Core.NORTEVEX.BBColor4 pBackgroundColor)
        {
            m_oOverrideMaterial = new Material3D
            {
                Ambient = m_oMaterial.Ambient * FACTOR_SELECTION + pBackgroundColor * FACTOR_SOURCE,
                Diffuse = m_oMaterial.Diffuse * FACTOR_SELECTION + pBackgroundColor * FACTOR_SOURCE,
                Emissive = m_oMaterial.Emissive * FACTOR_SELECTION + pBackgroundColor * FACTOR_SOURCE
            };

            if (m_fTransparencyFactor > 0)
            {
                SetTransparency(m_fTransparencyFactor);
            }
        }

        /// <summary>
        /// Re-enables texture rendering even when the override came from BlendColor, which never
        /// disabled it.
        /// </summary>
        internal void ResetOverride()
        {
            m_oOverrideMaterial = null;
            m_bRenderTexture = true;
        }

        /// <summary>
        /// Only diffuse is moved toward the selection colour, by Lerp with factor 0.6; ambient,
        /// specular and emissive are copied unchanged from the base material.
        /// </summary>
        public void ColorSelection(Mirilix.Core.Graphics.BBColor pSelectionColor)
        {
            Mirilix.Core.NORTEVEX.BBColor4 oSelectionColor = pSelectionColor.ToBBColor4();
            Mirilix.Core.NORTEVEX.BBColor4 oAmbient1 = m_oMaterial.Ambient;
            Mirilix.Core.NORTEVEX.BBColor4 oDiffuse1 = m_oMaterial.Diffuse;
            Mirilix.Core.NORTEVEX.BBColor4 oEmissive1 = m_oMaterial.Emissive;
            Mirilix.Core.NORTEVEX.BBColor4 oSpecular1 = m_oMaterial.Specular;

            m_oSelectionMaterial = new Material3D
            {
                Ambient = oAmbient1,
                Diffuse = Mirilix.Core.NORTEVEX.BBColor4.Lerp(oDiffuse1, oSelectionColor, FACTOR_SELECTION),
                Specular = oSpecular1,
                Emissive = oEmissive1
            };

            if (m_fTransparencyFactor > 0)
            {
                SetTransparency(m_fTransparencyFactor);
            }
        }

        internal void ResetSelection()
        {
            m_oSelectionMaterial = null;
        }

        /// <summary>
        /// Sets the baselines to pFactor and then multiplies by pFactor, so the resulting alpha is
        /// pFactor squared (0.5 gives 0.25). m_fTransparencyFactor is not recorded, so later
        /// overrides or selections do not reapply it.
        /// </summary>
        internal void SetTransparencyArrayNode(float pFactor)
        {
            m_fMaterialDiffuseAlpha = pFactor;
            m_fMaterialAmbientAlpha = pFactor;

            this.SetMaterialTransparency(pFactor);
        }

        /// <summary>
        /// Recording the factor lets ColorOverride, BlendColor and ColorSelection reapply it. Alpha
        /// is always baseline × factor, so repeated calls do not compound: with baseline 0.8,
        /// factor 0.5 gives 0.4 every time.
        /// </summary>
        internal void SetTransparency(float pFactor)
        {
            m_fTransparencyFactor = pFactor;

            this.SetMaterialTransparency(pFactor);
        }

        /// <summary>
        /// Rewrites diffuse and ambient alpha on the base material and on whichever of the
        /// selection and override materials exist; colour channels are left alone.
        /// </summary>
        private void SetMaterialTransparency(float pFactor)
        {
            Mirilix.Core.NORTEVEX.BBColor4 oColor;

            oColor = m_oMaterial.Diffuse;

            oColor.Alpha = m_fMaterialDiffuseAlpha * pFactor;

            m_oMaterial.Diffuse = oColor;

            oColor = m_oMaterial.Ambient;

            oColor.Alpha = m_fMaterialAmbientAlpha * pFactor;

            m_oMaterial.Ambient = oColor;

            if (m_oSelectionMaterial.HasValue == true)
            {
                Material3D oSelectionMaterial = m_oSelectionMaterial.Value;

                oColor = oSelectionMaterial.Diffuse;

                // Equals a 60/40 lerp from the baseline alpha toward 1, scaled by the factor; with
                // baseline 0.5 and factor 1, that gives 0.6 + 0.2 = 0.8.
                oColor.Alpha = (FACTOR_SELECTION + m_fMaterialDiffuseAlpha * FACTOR_SOURCE) * pFactor;

                oSelectionMaterial.Diffuse = oColor;

                oColor = oSelectionMaterial.Ambient;

                oColor.Alpha = (FACTOR_SELECTION + m_fMaterialAmbientAlpha * FACTOR_SOURCE) * pFactor;

                oSelectionMaterial.Ambient = oColor;

                // Nullable.Value returns a copy, so the edited struct must be written back or the
                // change would be lost.
                m_oSelectionMaterial = oSelectionMaterial;
            }

            if (m_oOverrideMaterial.HasValue == true)
            {
                Material3D oOverrideMaterial = m_oOverrideMaterial.Value;

                oColor = oOverrideMaterial.Diffuse;

                oColor.Alpha = m_fMaterialDiffuseAlpha * pFactor;

                oOverrideMaterial.Diffuse = oColor;

                oColor = oOverrideMaterial.Ambient;

                oColor.Alpha = m_fMaterialAmbientAlpha * pFactor;

                oOverrideMaterial.Ambient = oColor;

                // Written back for the same reason as the selection material.
                m_oOverrideMaterial = oOverrideMaterial;
            }
        }

        /// <summary>
        /// Restores the sentinel and sets alphas back to their baselines by applying a factor of 1.
        /// </summary>
        internal void ResetTransparency()
        {
            m_fTransparencyFactor = -1.0f;

            this.SetMaterialTransparency(1.0f);
        }

        internal Mirilix.Core.NORTEVEX.BBColor4 GetColor()
        {
            return m_oMaterial.Diffuse;
        }

        /// <summary>
        /// Returns the base diffuse colour with its alpha replaced by pOpacity; selection and
        /// override are not consulted.
        /// </summary>
        internal Mirilix.Core.NORTEVEX.BBColor4 GetColor(float pOpacity)
        {
            Mirilix.Core.NORTEVEX.BBColor4 oColor = m_oMaterial.Diffuse;
            oColor.Alpha = pOpacity;
            return oColor;
        }

        /// <summary>
        /// The first material present among selection, override and base is returned.
        /// </summary>
        public Material3D GetCurrentMaterial()
        {
            if (m_oSelectionMaterial.HasValue == true)
            {
                return m_oSelectionMaterial.Value;
            }
            else if (m_oOverrideMaterial.HasValue == true)
            {
                return m_oOverrideMaterial.Value;
            }

            return m_oMaterial;
        }

        public Material3D GetMaterial()
        {
            return m_oMaterial;
        }

        /// <summary>
        /// Any texture flagged with transparency wins first. Otherwise the diffuse alpha of the
        /// material GetCurrentMaterial would pick decides, and any alpha below 1 counts as
        /// transparent.
        /// </summary>
        internal bool HasTransparency()
        {
            if (m_oTextureItemList != null && m_oTextureItemList.Count > 0)
            {
                foreach (TextureItem oTextureItem in m_oTextureItemList)
                {
                    if (oTextureItem.HasTransparency == true)
                        return true;
                }
            }

            if (m_oSelectionMaterial.HasValue == true)
            {
                return (m_oSelectionMaterial.Value.Diffuse.Alpha < 1.0f);
            }
            else if (m_oOverrideMaterial.HasValue == true)
            {
                return (m_oOverrideMaterial.Value.Diffuse.Alpha < 1.0f);
            }

            return (m_oMaterial.Diffuse.Alpha < 1.0f);
        }

        /// <summary>
        /// The material key joins the four ARGB values and the transparency factor. Power and
        /// baseline opacity are not in the key, so two shaders differing only there share whichever
        /// material resource was built first.
        /// </summary>
        internal string BuildU3D(U3D.U3DFileBuilder pBuilder)
        {
            string oMaterialKey = this.m_oMaterial.Ambient.ToArgb().ToString() + "-"
                                + this.m_oMaterial.Diffuse.ToArgb().ToString() + "-"
                                + this.m_oMaterial.Specular.ToArgb().ToString() + "-"
                                + this.m_oMaterial.Emissive.ToArgb().ToString() + "-"
                                + this.m_fTransparencyFactor.ToString();

            if (pBuilder.MaterialDict.TryGetValue(oMaterialKey, out string oMaterialResourceName) == false)
            {
                // Names count up with the palette; a palette already holding 3 materials yields
                // "material_3".
                oMaterialResourceName = "material_" + pBuilder.File.MaterialResourcePalette.Count.ToString();

                Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockMaterialResource oMaterialResource = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockMaterialResource.GetDefault(null);

                oMaterialResource.SetName(oMaterialResourceName);
                oMaterialResource.AmbientColor = new Mirilix.Core.NORTEVEX.BBColor4(this.m_oMaterial.Ambient.ToArgb());
                oMaterialResource.DiffuseColor = new Mirilix.Core.NORTEVEX.BBColor4(this.m_oMaterial.Diffuse.ToArgb());
                oMaterialResource.SpecularColor = new Mirilix.Core.NORTEVEX.BBColor4(this.m_oMaterial.Specular.ToArgb());
                oMaterialResource.EmissiveColor = new Mirilix.Core.NORTEVEX.BBColor4(this.m_oMaterial.Emissive.ToArgb());
                oMaterialResource.Reflectivity = this.m_oMaterial.Power / 128f;
                // Opacity comes from the baseline diffuse alpha, not from the factored alpha in
                // the material colour.
                oMaterialResource.Opacity = m_fMaterialDiffuseAlpha;

                pBuilder.File.MaterialResourcePalette.Add(oMaterialResource.Name, oMaterialResource);

                pBuilder.MaterialDict.Add(oMaterialKey, oMaterialResourceName);
            }

            // The shader key is the material name plus "-" and each texture's GetKey, so equal
            // materials with different textures get different shader resources.
            string oShaderResourceKey = oMaterialResourceName;

            if (m_oTextureItemList != null)
            {
                foreach (TextureItem oTextureItem in m_oTextureItemList)
                {
                    oShaderResourceKey += "-" + oTextureItem.GetKey();
                }
            }

            if (pBuilder.ShaderDict.TryGetValue(oShaderResourceKey, out string oShaderResourceName) == false)
            {
                oShaderResourceName = "shader_" + pBuilder.File.LitTextureShaderResourcePalette.Count.ToString();

                Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockLitTextureShader oLitTextureShader = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockLitTextureShader.GetDefault(null);

                oLitTextureShader.SetName(oShaderResourceName);

                oLitTextureShader.SetMaterialName(oMaterialResourceName);

                if (m_oTextureItemList != null)
                {
                    // The array has 8 slots: more than 8 texture items would throw
                    // IndexOutOfRangeException, and slots past the item count stay null.
                    Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation[] oTextureInfoArray = new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation[8];

                    for (int i = 0; i < m_oTextureItemList.Count; i++)
                    {
                        TextureItem oTextureItem = m_oTextureItemList[i];

                        // Each call adds a new texture resource, so textures are shared only
                        // through a reused shader, not across different shader keys.
                        oTextureInfoArray[i] = this.BuildU3DTextureInformation(pBuilder, oTextureItem);
                    }

                    oLitTextureShader.SetTextureInformation(oTextureInfoArray);
                }

                pBuilder.File.LitTextureShaderResourcePalette.Add(oLitTextureShader.Name, oLitTextureShader);

                pBuilder.ShaderDict.Add(oShaderResourceKey, oShaderResourceName);
                // Indices start at 1, so the first shader registered gets 1.
                pBuilder.ShaderIndexDict.Add(oShaderResourceName, (uint)(pBuilder.ShaderIndexDict.Count + 1));
            }

            return oShaderResourceName;
        }

        /// <summary>
        /// Encodes the first renderer's texture as a new, uniquely numbered texture resource and
        /// returns the slot information that references it. The blend function passes through
        /// ConvertFromBlendFunction, so Blend and Decal are written as Multiple. TextureTransform
        /// and reflection mode are not written.
        /// </summary>
        private Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation BuildU3DTextureInformation(U3D.U3DFileBuilder pBuilder, TextureItem pTextureItem)
        {
            string oTextureResourceName = "texture_" + pBuilder.File.TextureResourcePalette.Count.ToString();
            
            Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockTextureResource oTextureResource = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockTextureResource.GetDefault(pBuilder.File);

            oTextureResource.SetName(oTextureResourceName);
            oTextureResource.SetCompressionFormat(pTextureItem.ImageFormat.ToImageDecodeType());

            DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.INativeBitmap oImage = pTextureItem.GetFirstTexture().ToImage();
            // The image is flipped vertically before encoding, so the stored bytes are upside down
            // relative to the renderer texture.
            oImage.FlipVertical();

            byte[] pBuffer = null;
            using (MemoryStream stream = new())
            {
                oImage.Save(stream, pTextureItem.ImageFormat);

                pBuffer = stream.ToArray();
            }
            oImage.Dispose();

            Mirilix.Core.NORTEVEX.U3D.Blocks.U3DBlockTextureContinuation oContinuation = new(pBuilder.File, oTextureResourceName, pBuffer);

            oTextureResource.SetContinuation(oContinuation);

            pBuilder.File.TextureResourcePalette.Add(oTextureResourceName, oTextureResource);

            return new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DTextureInformation(oTextureResourceName)
            {
                BlendFunction = Shader3D.ConvertFromBlendFunction(pTextureItem.BlendFunction),
                BlendConstant = pTextureItem.BlendConstant,
            };
        }

        /// <summary>
        /// Updates only the diffuse baseline. The ambient baseline and the recorded factor are not
        /// applied here, so the new colour's alpha stands until the next transparency call.
        /// </summary>
        public void SetColor(Mirilix.Core.NORTEVEX.BBColor4 color)
        {
            m_oMaterial.Diffuse = color;
            m_fMaterialDiffuseAlpha = m_oMaterial.Diffuse.Alpha;
        }
        /// <summary>
        /// Resets both baselines from the new material. An active factor is not reapplied until
        /// SetTransparency or ResetTransparency runs again.
        /// </summary>
        public void SetMaterial(Material3D material)
        {
            m_oMaterial = material;
            m_fMaterialDiffuseAlpha = m_oMaterial.Diffuse.Alpha;
            m_fMaterialAmbientAlpha = m_oMaterial.Ambient.Alpha;
        }

        private List<TextureItem>? m_oTextureItemList;
        /// <summary>
        /// -1 (or 0 after the colour constructors) means no factor applied; positive values are
        /// reapplied by the colour-changing methods.
        /// </summary>
        private float m_fTransparencyFactor;
        /// <summary>
        /// Unscaled alphas that every transparency factor multiplies.
        /// </summary>
        private float m_fMaterialDiffuseAlpha;
        private float m_fMaterialAmbientAlpha;

        private bool m_bRenderTexture;

        /// <summary>
        /// Its colour alphas may already hold baseline × factor; the baselines are kept separately
        /// so factors do not compound.
        /// </summary>
        private Material3D m_oMaterial;
        protected bool _disposed = false;

    }
}
