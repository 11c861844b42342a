/*
 * Holds the fixed-function Direct3D 9 state for one drawable: a base material, optional selection
 * and override materials layered on top of it, opacity and dim factors, and an ordered list of
 * textures. Callers bracket a draw with BeginDraw and EndDraw, which push the effective material
 * and per-stage texture settings to the device and then reset them. The opacity, dim and colour
 * methods all rewrite material alphas from the shared opacity fields, so their results depend on
 * call order. LinkShaderResource writes the same state into a U3D file builder and reuses material
 * and shader entries whose keys match. SharedCorner groups the corners of one vertex by normal
 * direction and moves corners whose normals differ too much into a chained group.
 */
namespace DradeZa.PDFGraphics3D
{
	using System;
	using System.Collections.Generic;
    using SlimDX;
    using SlimDX.Direct3D9;
    using Mirilix.PRC.Types.Graphics;
    using Mirilix.NORTEVEX.U3D.Structures;
    using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;
    using Mirilix.NORTEVEX.U3D.Blocks;
    using System.IO;
    using Mirilix.U3D;
    using System.Drawing;
    using System.Drawing.Imaging;
    using Mirilix.NORTEVEX.U3D;

    /// <summary>
    /// Material is a value type, so each assignment below copies it. The nullable selection and
    /// override fields must be read through Value, edited and stored back, or changes are lost.
    /// </summary>
    public class Shader3D
    {
        /// <summary>
        /// Shared fallback used by the parameterless constructor. EndDraw also restores it on the
        /// device, so anything drawn without its own material appears in this pink.
        /// </summary>
        private static Material m_DefaultMaterial = new Material() { Diffuse = (Color4)Color.HotPink, Ambient = (Color4)Color.HotPink };

        /// <summary>
        /// When set, it wins over both the override and the base material in GetMaterial and
        /// HasTransparency.
        /// </summary>
        public Material? m_oSelectionMaterial = null;
        /// <summary>
        /// Used only when no selection material is set. It is written by ColorOverride and
        /// ApplyMaterialOverride.
        /// </summary>
        public Material? m_oOverrideMaterial = null;

        /// <summary>
        /// A negative value means not dimmed. The colour methods reapply the dim only when this is
        /// above zero, and StopDim sets it back to -1.
        /// </summary>
        private float m_fDimOpacity = -1;
        /// <summary>
        /// Undimmed base opacities. Every alpha that the opacity and dim methods write is derived
        /// from these two fields.
        /// </summary>
        private float m_fDiffuseOpacity = 1.0f;
        private float m_fAmbientOpacity = 1.0f;
        private Material m_oMaterial = m_DefaultMaterial;
        /// <summary>
        /// ColorOverride turns this off and RemoveMaterialOverride turns it back on. While it is
        /// off, BeginDraw binds no textures.
        /// </summary>
        private bool m_bUseTextures = true;

        public static Shader3D GetDefault()
        {
            return new Shader3D();
        }

        public Shader3D()
        {
            m_oMaterial = m_DefaultMaterial;
        }

        /// <summary>
        /// The base opacities are taken from the material's own alphas, so a material with diffuse
        /// alpha 0.5 starts half-transparent.
        /// </summary>
        public Shader3D(Material pMaterial)
        {
            this.m_fDiffuseOpacity = pMaterial.Diffuse.Alpha;
            this.m_fAmbientOpacity = pMaterial.Ambient.Alpha;
            this.m_oMaterial = pMaterial;
        }

        /// <summary>
        /// The colour's own alpha goes into the material. pTransparency is kept only in the opacity
        /// fields until an opacity or dim method writes it into the alphas. Power 100 later exports
        /// as reflectivity 100 / 128 = 0.78125.
        /// </summary>
        public Shader3D(System.Drawing.Color pColor, float pTransparency = 1.0f)
        {
            this.m_fDiffuseOpacity = pTransparency;
            this.m_fAmbientOpacity = pTransparency;
            Material m = new Material();
            m.Ambient = new Color4(pColor);
            m.Diffuse = new Color4(pColor);
            m.Specular = new Color4(1, 1, 1);
            m.Power = 100;
            this.m_oMaterial = m;
        }

        /// <summary>
        /// Same as the System.Drawing overload. A Color3 has no alpha, so the material alphas start
        /// at 1 whatever pTransparency is.
        /// </summary>
        public Shader3D(SlimDX.Color3 pColor, float pTransparency = 1.0f)
        {
            this.m_fDiffuseOpacity = pTransparency;
            this.m_fAmbientOpacity = pTransparency;
            Material m = new Material();
            m.Ambient = new Color4(pColor);
            m.Diffuse = new Color4(pColor);
            m.Specular = new Color4(1, 1, 1);
            m.Power = 100;
            this.m_oMaterial = m;
        }

        #region Textures

        /// <summary>
        /// Null until the first non-null texture is added, and set back to null when the last
        /// holder releases this shader in DecClone. List order is the texture stage order used by
        /// BeginDraw.
        /// </summary>
        List<TextureItem> m_Textures = null;

        /// <summary>
        /// pIndex must be below GetTextureCount(). With no textures the list is null and this
        /// throws.
        /// </summary>
        internal TextureItem GetTexture(int pIndex)
        {
            return m_Textures[pIndex];
        }

        /// <summary>
        /// Copies the base material and the texture flag and shares the same texture objects, which
        /// are not duplicated. Selection, override, dim and holder count start fresh. The base
        /// opacities come from the material alphas, so any dim factor already in those alphas
        /// becomes part of the clone's base opacity.
        /// </summary>
        internal Shader3D Clone()
        {
            Shader3D s = new Shader3D(m_oMaterial);
            s.m_bUseTextures = m_bUseTextures;
            if (m_Textures != null)
            {
                s.m_Textures = new List<TextureItem>();
                foreach (TextureItem texItem in m_Textures)
                {
                    s.m_Textures.Add(texItem);
                }
            }
            return s;
        }

        internal int GetTextureCount()
        {
            if (m_Textures != null)
            {
                return m_Textures.Count;
            }
            return 0;
        }

        /// <summary>
        /// A null texture is ignored. Each texture is appended after the earlier ones, so its draw
        /// stage is its position in the list, not pIndex. A sphere-map texture mode marks the item
        /// for camera-space normal coordinates in BeginDraw.
        /// </summary>
        internal void AddTexture(int pIndex, Texture pTexture, bool pHasTransparency, U3DTextureInformation pTextureInfo)
        {
            if (pTexture != null)
            {
                pTexture.AutoMipGenerationFilter = TextureFilter.Anisotropic;

                if (m_Textures == null)
                {
                    m_Textures = new List<TextureItem>();
                }

                TextureItem titem = new TextureItem() 
                { 
                    TextureIndex = pIndex,
                    Texture = pTexture,
                    TextureModeTypeReflection = (pTextureInfo.TextureMode == U3DTextureInformation.TextureModeType.spheremap),
                    BlendConstant = pTextureInfo.BlendConstant,
                    BlendFunction = DradeZa.PDFGraphics3D.Shader3D.ConvertBlendFunction(pTextureInfo.BlendFunction),
                    HasTransparency = pHasTransparency
                    
                };

                m_Textures.Add(titem);
            }
        }

        /// <summary>
        /// The PRC variant never uses reflection mapping. An alpha test reference, when present,
        /// becomes the blend constant; otherwise the constant is 1, which selects the full-strength
        /// branch in BeginDraw. It also records the texture dimension.
        /// </summary>
        internal void AddTexture(int pIndex, Texture pTexture, bool pHasTransparency, PRCTextureDefinition pTextureInfo)
        {
            if (pTexture != null)
            {
                pTexture.AutoMipGenerationFilter = TextureFilter.Anisotropic;

                if (m_Textures == null)
                {
                    m_Textures = new List<TextureItem>();
                }

                TextureItem titem = new TextureItem()
                {
                    TextureIndex = pIndex,
                    Texture = pTexture,
                    TextureModeTypeReflection = false,
                    BlendConstant = pTextureInfo.AlphaTestReference.HasValue ? (float)pTextureInfo.AlphaTestReference.Value : 1.0f,
                    BlendFunction = DradeZa.PDFGraphics3D.Shader3D.ConvertBlendFunction(pTextureInfo.Function),
                    HasTransparency = pHasTransparency,
                    Dimension = pTextureInfo.Dimension,
                };

                m_Textures.Add(titem);
            }
        }


        /// <summary>
        /// U3D has no decal mode in this mapping. Any unlisted value maps to None, for which
        /// BeginDraw sets no stage operation.
        /// </summary>
        public static TextureBlendFunction ConvertBlendFunction(U3DTextureInformation.BlendFunctionType pType)
        {
            switch (pType)
            {
                case U3DTextureInformation.BlendFunctionType.addFunction:
                    return TextureBlendFunction.Add;
                case U3DTextureInformation.BlendFunctionType.blendFunction:
                    return TextureBlendFunction.Blend;
                case U3DTextureInformation.BlendFunctionType.modulateFunction:
                    return TextureBlendFunction.Multiple;
                case U3DTextureInformation.BlendFunctionType.replaceFunction:
                    return TextureBlendFunction.Replace;
                default:
                    return TextureBlendFunction.None;
            }
        }

        /// <summary>
        /// Unknown is treated like Modulate, and unlisted values give None.
        /// </summary>
        public static TextureBlendFunction ConvertBlendFunction(PRCTextureDefinition.TextureFunctionEnum textureFunctionEnum)
        {
            switch (textureFunctionEnum)
            {
                case PRCTextureDefinition.TextureFunctionEnum.Blend:
                    return TextureBlendFunction.Blend;
                case PRCTextureDefinition.TextureFunctionEnum.Decal:
                    return TextureBlendFunction.Decal;
                case PRCTextureDefinition.TextureFunctionEnum.Modulate:
                case PRCTextureDefinition.TextureFunctionEnum.Unknown:
                    return TextureBlendFunction.Multiple;
                case PRCTextureDefinition.TextureFunctionEnum.Replace:
                    return TextureBlendFunction.Replace;
                default:
                    return TextureBlendFunction.None;
            }
        }

        #endregion

        #region Material related functions
        /// <summary>
        /// Replaces ambient and diffuse outright with the given colour and turns textures off, so
        /// the object renders as a flat colour. Specular and power stay at their zero struct
        /// defaults in the new material.
        /// </summary>
        public void ColorOverride(System.Drawing.Color pOverideColor)
        {
            Color4 c = (Color4)pOverideColor;
            m_oOverrideMaterial = new Material()
            {
                Ambient = c,
                Diffuse = c
            };
            m_bUseTextures = false;
            // The new material carries the colour's own alpha, so an active dim is reapplied to
            // keep the override as faded as the rest.
            if (m_fDimOpacity > 0)
            {
                UpdateDimOpacity(m_fDimOpacity);
            }
        }

        /// <summary>
        /// Mixes 60% of the base colour with 40% of the given colour and leaves textures on. For
        /// example, a red base (1,0,0) with blue (0,0,1) gives (0.6,0,0.4).
        /// </summary>
        internal void ApplyMaterialOverride(Color4 pOverideColor)
        {
            m_oOverrideMaterial = new Material()
            {
                Ambient = m_oMaterial.Ambient * 0.6f + pOverideColor * 0.4f,
                Diffuse = m_oMaterial.Diffuse * 0.6f + pOverideColor * 0.4f
            };
            if (m_fDimOpacity > 0)
            {
                UpdateDimOpacity(m_fDimOpacity);
            }
        }

        /// <summary>
        /// Also re-enables texturing that ColorOverride turned off.
        /// </summary>
        internal void RemoveMaterialOverride()
        {
            m_oOverrideMaterial = null;
            m_bUseTextures = true;
        }

        /// <summary>
        /// Each channel is 80% selection colour and 20% base colour, and the base alpha is kept.
        /// For example, a white selection over a red base gives red 1, green 0.8, blue 0.8.
        /// </summary>
        public void ColorSelection(System.Drawing.Color pSelectionColor)
        {
            Color4 sc = (Color4)pSelectionColor;
            Color4 am = m_oMaterial.Ambient;
            Color4 di = m_oMaterial.Diffuse;
            m_oSelectionMaterial = new Material()
            {
                Ambient = new Color4(am.Alpha, sc.Red * .8f + am.Red * .2f, sc.Green * .8f + am.Green * .2f, sc.Blue * .8f + am.Blue * .2f),
                Diffuse = new Color4(di.Alpha, sc.Red * .8f + di.Red * .2f, sc.Green * .8f + di.Green * .2f, sc.Blue * .8f + di.Blue * .2f)
            };
            if (m_fDimOpacity > 0)
            {
                UpdateDimOpacity(m_fDimOpacity);
            }
        }

        /// <summary>
        /// After this, GetMaterial falls back to the override or the base material.
        /// </summary>
        internal void RemoveColorSelection()
        {
            m_oSelectionMaterial = null;
        }

        /// <summary>
        /// Sets both base opacities and rewrites the alpha of every material present. The dim
        /// factor is not multiplied in here.
        /// </summary>
        internal void UpdateOpacity(float pOpacity)
        {
            m_fDiffuseOpacity = pOpacity;
            m_fAmbientOpacity = pOpacity;

            Color4 color = m_oMaterial.Diffuse;
            // m_fDiffuseOpacity has just been set to pOpacity, so the alpha written here is
            // pOpacity itself. For example, 0.5 gives 0.5.
            color.Alpha = m_fDiffuseOpacity;
            m_oMaterial.Diffuse = color;
            color = m_oMaterial.Ambient;
            color.Alpha = m_fAmbientOpacity;
            m_oMaterial.Ambient = color;

            if (m_oSelectionMaterial != null)
            {
                Material material = m_oSelectionMaterial.Value;
                color = material.Diffuse;
                // Selection alpha stays mostly opaque: it is 0.8 plus 20% of the opacity. For
                // example, an opacity of 0.5 gives 0.8 + 0.1 = 0.9.
                color.Alpha = (0.8f + m_fDiffuseOpacity * .2f);
                material.Diffuse = color;
                color = material.Ambient;
                color.Alpha = (0.8f + m_fAmbientOpacity * .2f);
                material.Ambient = color;
                m_oSelectionMaterial = material;
            }

            // Override alphas track the base opacities exactly.
            if (m_oOverrideMaterial != null)
            {
                Material material = m_oOverrideMaterial.Value;
                color = material.Diffuse;
                color.Alpha = m_fDiffuseOpacity;
                material.Diffuse = color;
                color = material.Ambient;
                color.Alpha = m_fAmbientOpacity;
                material.Ambient = color;
                m_oOverrideMaterial = material;
            }
        }

        /// <summary>
        /// Every alpha becomes its undimmed value times pOpacity. For example, a base opacity of
        /// 0.5 and a dim of 0.4 give a base alpha of 0.2 and a selection alpha of (0.8 + 0.1) × 0.4
        /// = 0.36.
        /// </summary>
        internal void UpdateDimOpacity(float pOpacity)
        {
            m_fDimOpacity = pOpacity;

            Color4 color = m_oMaterial.Diffuse;
            color.Alpha = m_fDiffuseOpacity * m_fDimOpacity;
            m_oMaterial.Diffuse = color;
            color = m_oMaterial.Ambient;
            color.Alpha = m_fAmbientOpacity * m_fDimOpacity;
            m_oMaterial.Ambient = color;

            if (m_oSelectionMaterial != null)
            {
                Material material = m_oSelectionMaterial.Value;
                color = material.Diffuse;
                color.Alpha = (0.8f + m_fDiffuseOpacity * .2f) * m_fDimOpacity;
                material.Diffuse = color;
                color = material.Ambient;
                color.Alpha = (0.8f + m_fAmbientOpacity * .2f) * m_fDimOpacity;
                material.Ambient = color;
                m_oSelectionMaterial = material;
            }

            if (m_oOverrideMaterial != null)
            {
                Material material = m_oOverrideMaterial.Value;
                color = material.Diffuse;
                color.Alpha = m_fDiffuseOpacity * m_fDimOpacity;
                material.Diffuse = color;
                color = material.Ambient;
                color.Alpha = m_fAmbientOpacity * m_fDimOpacity;
                material.Ambient = color;
                m_oOverrideMaterial = material;
            }
        }

        /// <summary>
        /// Restores the undimmed alphas from the stored opacities, using the same formulas as
        /// UpdateOpacity.
        /// </summary>
        internal void StopDim()
        {
            m_fDimOpacity = -1;
            Color4 color = m_oMaterial.Diffuse;
            color.Alpha = m_fDiffuseOpacity;
            m_oMaterial.Diffuse = color;
            color = m_oMaterial.Ambient;
            color.Alpha = m_fAmbientOpacity;
            m_oMaterial.Ambient = color;

            if (m_oSelectionMaterial != null)
            {
                Material material = m_oSelectionMaterial.Value;
                color = material.Diffuse;
                color.Alpha = (0.8f + m_fDiffuseOpacity * .2f);
                material.Diffuse = color;
                color = material.Ambient;
                color.Alpha = (0.8f + m_fAmbientOpacity * .2f);
                material.Ambient = color;
                m_oSelectionMaterial = material;
            }

            if (m_oOverrideMaterial != null)
            {
                Material material = m_oOverrideMaterial.Value;
                color = material.Diffuse;
                color.Alpha = m_fDiffuseOpacity;
                material.Diffuse = color;
                color = material.Ambient;
                color.Alpha = m_fAmbientOpacity;
                material.Ambient = color;
                m_oOverrideMaterial = material;
            }
        }

        /// <summary>
        /// Returns the base diffuse colour with whatever alpha it currently has, ignoring selection
        /// and override.
        /// </summary>
        internal Color4 GetColor4NoTransparency()
        {
            return m_oMaterial.Diffuse;
        }

        /// <summary>
        /// Uses the base diffuse colour with its alpha replaced by pTransparency.
        /// </summary>
        internal Color4 GetColor4Transparent(float pTransparency)
        {
            Color4 c = m_oMaterial.Diffuse;
            c.Alpha = pTransparency;
            return c;
        }

        /// <summary>
        /// The priority is selection, then override, then the base material.
        /// </summary>
        internal Material GetMaterial()
        {
            if (m_oSelectionMaterial != null)
            {
                return m_oSelectionMaterial.Value;
            }
            else if (m_oOverrideMaterial != null)
            {
                return m_oOverrideMaterial.Value;
            }
            return m_oMaterial;
        }
        #endregion

        /// <summary>
        /// Sets the effective material. When texturing is on, it configures one texture stage per
        /// texture in list order, then disables every later stage up to stage 7 so the
        /// fixed-function pipeline stops there. With no texture list, or with textures turned off,
        /// the texture stages are left as they were.
        /// </summary>
        public void BeginDraw(SlimDX.Direct3D9.Device pDevice)
        {
            //Assign material
            pDevice.Material = GetMaterial();

            //Assign textures
            if (m_Textures != null)
            {
                if (m_bUseTextures)
                {
                    int df = 0;
                    foreach (TextureItem texItem in m_Textures)
                    {
                        pDevice.SetTexture(df, texItem.Texture);

                        // Argument 1 is the texture sample. Argument 2 is the result of the
                        // previous stage, which at stage 0 is the diffuse colour. The operations
                        // chosen below combine the two.
                        pDevice.SetTextureStageState(df, TextureStage.AlphaArg1, (int)(TextureArgument.Texture | TextureArgument.AlphaReplicate));
                        pDevice.SetTextureStageState(df, TextureStage.AlphaArg2, (int)(TextureArgument.Current | TextureArgument.AlphaReplicate));
                        pDevice.SetTextureStageState(df, TextureStage.ColorArg1, (int)TextureArgument.Texture);
                        pDevice.SetTextureStageState(df, TextureStage.ColorArg2, (int)TextureArgument.Current);
                        
                        if (texItem.TextureModeTypeReflection)
                        {
                            // Sphere-map textures take their coordinates from camera-space
                            // normals, so the texture moves with the view like a reflection.
                            pDevice.SetTextureStageState(df, TextureStage.TexCoordIndex, (int)TextureCoordinateIndex.CameraSpaceNormal);
                            //Enable the refect if the color is black
                            Material m = pDevice.Material;
                            // With a black diffuse material, modulation would give black, so
                            // argument 2 is switched to the specular colour to let the reflection
                            // show.
                            if (m.Diffuse.Red == 0f && m.Diffuse.Green == 0f && pDevice.Material.Diffuse.Blue == 0f)
                            {
                                pDevice.SetTextureStageState(df, TextureStage.ColorArg2, (int)TextureArgument.Specular);
                            }
                        }
                        else
                        {
                            // Ordinary textures read coordinate set 0 without a texture transform.
                            pDevice.SetTextureStageState(df, TextureStage.TexCoordIndex, 0);
                            pDevice.SetTextureStageState(df, TextureStage.TextureTransformFlags, (int)TextureTransform.Disable);
                        }

                        // With a blend constant below 1, alpha is modulated for every listed
                        // function and Replace falls back to Modulate, so partly blended textures
                        // still mix with the colour beneath.
                        if (texItem.BlendConstant < 1)
                        {
                            switch (texItem.BlendFunction)
                            {
                                case TextureBlendFunction.Multiple:
                                    pDevice.SetTextureStageState(df, TextureStage.AlphaOperation, (int)TextureOperation.Modulate);
                                    pDevice.SetTextureStageState(df, TextureStage.ColorOperation, (int)TextureOperation.Modulate);                                    
                                    break;
                                case TextureBlendFunction.Add:
                                    pDevice.SetTextureStageState(df, TextureStage.AlphaOperation, (int)TextureOperation.Modulate);
                                    pDevice.SetTextureStageState(df, TextureStage.ColorOperation, (int)TextureOperation.Add);                                    
                                    break;
                                case TextureBlendFunction.Replace:
                                    pDevice.SetTextureStageState(df, TextureStage.AlphaOperation, (int)TextureOperation.Modulate);
                                    pDevice.SetTextureStageState(df, TextureStage.ColorOperation, (int)TextureOperation.Modulate);
                                    break;
                                case TextureBlendFunction.Blend:
                                    pDevice.SetTextureStageState(df, TextureStage.AlphaOperation, (int)TextureOperation.Modulate);
                                    pDevice.SetTextureStageState(df, TextureStage.ColorOperation, (int)TextureOperation.Modulate);
                                    break;
                                default:
                                    break;
                            }

                        }
                        else
                        {
                            // At full strength, Add also adds alpha, and Replace selects the
                            // texture alone, ignoring the material colour.
                            switch (texItem.BlendFunction)
                            {
                                case TextureBlendFunction.Multiple:
                                    pDevice.SetTextureStageState(df, TextureStage.AlphaOperation, (int)TextureOperation.Modulate);
                                    pDevice.SetTextureStageState(df, TextureStage.ColorOperation, (int)TextureOperation.Modulate);
                                    break;
                                case TextureBlendFunction.Add:
                                    pDevice.SetTextureStageState(df, TextureStage.AlphaOperation, (int)TextureOperation.Add);
                                    pDevice.SetTextureStageState(df, TextureStage.ColorOperation, (int)TextureOperation.Add);
                                    break;
                                case TextureBlendFunction.Replace:
                                    pDevice.SetTextureStageState(df, TextureStage.AlphaOperation, (int)TextureOperation.SelectArg1);
                                    pDevice.SetTextureStageState(df, TextureStage.ColorOperation, (int)TextureOperation.SelectArg1);
                                    break;
                                case TextureBlendFunction.Blend:
                                    pDevice.SetTextureStageState(df, TextureStage.AlphaOperation, (int)TextureOperation.Modulate);
                                    pDevice.SetTextureStageState(df, TextureStage.ColorOperation, (int)TextureOperation.Modulate);
                                    break;
                                default:
                                    break;
                            }
                        }
                        df++;
                    }
                    for (; df < 8; df++)
                    {
                        pDevice.SetTextureStageState(df, TextureStage.AlphaOperation, (int)TextureOperation.Disable);
                        pDevice.SetTextureStageState(df, TextureStage.ColorOperation, (int)TextureOperation.Disable);
                    }
                }
            }
        }

        /// <summary>
        /// Call after draw call ending
        /// </summary>
        /// <param name="pDevice"></param>
        public void EndDraw(SlimDX.Direct3D9.Device pDevice)
        {
            // Restores the shared pink default and unbinds stages 0 to count − 1. Stage operations
            // stay as BeginDraw left them.
            pDevice.Material = m_DefaultMaterial;

            if (m_Textures != null && m_Textures.Count > 0)
            {
                for (int c = 0; c < m_Textures.Count; c++)
                {
                    pDevice.SetTexture(c, null);
                }
            }
        }

        /// <summary>
        /// Any texture flagged as transparent decides first. Otherwise the effective material's
        /// diffuse alpha decides, in the same priority order as GetMaterial.
        /// </summary>
        internal bool HasTransparency()
        {
            //Check if we have transparency objects
            if (m_Textures != null)
            {
                if (m_Textures.Count > 0)
                    foreach (TextureItem textInfo in m_Textures)
                    {
                        if (textInfo.HasTransparency)
                        {
                            return true;
                        }
                    }
            }

            //Check if the material is transparency
            if (m_oSelectionMaterial != null)
            {
                return m_oSelectionMaterial.Value.Diffuse.Alpha < 1;
            }
            else if (m_oOverrideMaterial != null)
            {
                return m_oOverrideMaterial.Value.Diffuse.Alpha < 1;
            }
            return m_oMaterial.Diffuse.Alpha < 1;
        }

        /// <summary>
        /// Hands the effective material, after selection and override, to the lighting effect.
        /// </summary>
        internal void SetLightingData(LightingEffect pLightingData)
        {
            Material material = GetMaterial();
            pLightingData.PushMaterialInfo(material);
        }


        /// <summary>
        /// Holder count. It starts at 1 for the creator; IncClone adds a holder and DecClone
        /// releases one.
        /// </summary>
        int nCloneCount = 1;

        internal void IncClone()
        {
            nCloneCount++;
        }

        /// <summary>
        /// When the count reaches zero, the textures are disposed and the list is dropped, so
        /// GetTextureCount then returns 0 and BeginDraw skips texture setup. A further call takes
        /// the count below zero and does nothing more.
        /// </summary>
        internal void DecClone()
        {
            nCloneCount--;
            if (nCloneCount == 0)
            {
                if (m_Textures != null)
                {
                    for (int c = 0; c < m_Textures.Count; c++)
                    {
                        TextureItem tex = m_Textures[c];
                        if (tex.Texture != null && !tex.Texture.Disposed)
                        {
                            tex.Texture.Dispose();
                        }
                    }
                }
                m_Textures = null;
            }
        }

        //Return the shader label created this object.
        internal string LinkShaderResource(U3DFileBuilder pExporter)
        {
            //Parse a string containing this shader.
            string sMatStr = m_oMaterial.Ambient.ToArgb() + "-" + m_oMaterial.Diffuse.ToArgb() + "-" + m_oMaterial.Specular.ToArgb() + "-" +
                             m_oMaterial.Emissive.ToArgb() + "-" + m_fDimOpacity;

            //Add material
            string sMatName;
            // The key joins the ARGB values of the four material colours with the dim value, so
            // materials equal in all of these share one U3D resource. For example, a new key with
            // three materials already in the palette gets the name material_3.
            if (!pExporter.MaterialDict.TryGetValue(sMatStr, out sMatName))
            {
                sMatName = "material_" + pExporter.File.MaterialResourcePalette.Count;
                U3DBlockMaterialResource m = U3DBlockMaterialResource.GetDefault(null);
                m.SetName(sMatName);
                m.AmbientColor = U3DBuilder.ConvertToabgr(m_oMaterial.Ambient);
                m.DiffuseColor = U3DBuilder.ConvertToabgr(m_oMaterial.Diffuse);
                m.SpecularColor = U3DBuilder.ConvertToabgr(m_oMaterial.Specular);
                m.EmissiveColor = U3DBuilder.ConvertToabgr(m_oMaterial.Emissive);
                // Specular power divided by 128; a power of 100 gives 0.78125.
                m.Reflectivity = m_oMaterial.Power / 128.0f;
                // Opacity comes from the undimmed diffuse opacity, not from the material alpha.
                m.Opacity = this.m_fDiffuseOpacity;
                pExporter.File.MaterialResourcePalette.Add(m.Name, m);
                pExporter.MaterialDict.Add(sMatStr, sMatName);
            }

            //Add Shader
            string sShadName = sMatName;
            // The shader key extends the material name with each texture's identity in list order,
            // so the same material with different textures gets separate shaders.
            if (m_Textures != null)
            {
                foreach (TextureItem texItem in m_Textures)
                {
                    sShadName = sShadName + "-" + texItem.GetIdentify();
                }
            }
            string sShaderName;
            if (!pExporter.ShaderDict.TryGetValue(sShadName, out sShaderName))
            {
                // Shaders are numbered like materials, from the palette count before the add; the
                // first one is shader_0.
                sShaderName = "shader_" + pExporter.File.LitTextureShaderResourcePalette.Count;
                U3DBlockLitTextureShader s = U3DBlockLitTextureShader.GetDefault(null);
                s.SetName(sShaderName);
                s.SetMaterialName(sMatName);


                //Setup textures.
                if (m_Textures != null)
                {
                    // Eight texture slots are passed; any slot past the texture count stays null.
                    U3DTextureInformation[] tinfos = new U3DTextureInformation[8];
                    for (int c = 0; c < m_Textures.Count; c++)
                    {
                        TextureItem tex = m_Textures[c];

                        tinfos[c] = CreateU3dTextInfo(pExporter, tex);
                    }

                    s.SetTextureInformation(tinfos);
                }

                pExporter.File.LitTextureShaderResourcePalette.Add(s.Name, s);
                pExporter.ShaderDict.Add(sShadName, sShaderName);
            }
            return sShaderName;
        }

        /// <summary>
        /// Encodes the device texture as a BMP, flips it vertically (a 180° turn plus a horizontal
        /// flip) and stores it as a new texture resource with a continuation block. It returns
        /// texture information that names this resource and carries the mapped blend settings. Each
        /// call adds a new resource, named from the palette count before the add.
        /// </summary>
        private static U3DTextureInformation CreateU3dTextInfo(U3DFileBuilder pExporter, TextureItem pTexInfo)
        {
            String sTextureName = "texture_" + pExporter.File.TextureResourcePalette.Count;
            //Create a texture entry
            U3DBlockTextureResource text = U3DBlockTextureResource.GetDefault(pExporter.File);
            text.SetName(sTextureName);

            //Create a texture
            DataStream oStream = BaseTexture.ToStream(pTexInfo.Texture, ImageFileFormat.Bmp);

            Bitmap bm = new Bitmap(oStream);
            bm.RotateFlip(RotateFlipType.Rotate180FlipX);

            // The output buffer is taken from a growable MemoryStream, so it has exactly the
            // length of the re-encoded bitmap.
            MemoryStream s = new MemoryStream();
            bm.Save(s, System.Drawing.Imaging.ImageFormat.Bmp);
            Byte[] imageBuffer = s.ToArray();
            s.Close();
            bm.Dispose();
            // Both streams and the bitmap are released here; the texture itself remains owned by
            // the shader.
            oStream.Dispose();

            U3DBlockTextureContinuation cont = new U3DBlockTextureContinuation(pExporter.File, sTextureName, imageBuffer);
            text.SetContinuation(cont);

            pExporter.File.TextureResourcePalette.Add(sTextureName, text);

            //Create a texture info
            U3DTextureInformation tInfo = new U3DTextureInformation(sTextureName);

            // Decal and None have no separate U3D value in this mapping and are written as
            // replace.
            switch (pTexInfo.BlendFunction)
            {
                case TextureBlendFunction.Add:
                    tInfo.BlendFunction = U3DTextureInformation.BlendFunctionType.addFunction;
                    break;
                case TextureBlendFunction.Blend:
                    tInfo.BlendFunction = U3DTextureInformation.BlendFunctionType.blendFunction;
                    break;
                case TextureBlendFunction.Decal:
                case TextureBlendFunction.Replace:
                case TextureBlendFunction.None:
                    tInfo.BlendFunction = U3DTextureInformation.BlendFunctionType.replaceFunction;
                    break;
                case TextureBlendFunction.Multiple:
                    tInfo.BlendFunction = U3DTextureInformation.BlendFunctionType.modulateFunction;
                    break;
            }            
            // The blend constant passes through unchanged, so a PRC alpha test reference exports
            // as the U3D blend constant.
            tInfo.BlendConstant = pTexInfo.BlendConstant;            

            return tInfo;
        }
    }

    /// <summary>
    /// Collects the index-buffer corners that reuse one original vertex. Corners whose normals
    /// point roughly the same way are grouped, and the group exposes their averaged normal.
    /// </summary>
    public class SharedCorner
    {
        /// <summary>
        /// One use of the vertex: its position in the index buffer and the normal supplied with it.
        /// </summary>
        public struct Corner
        {
            public int IBIndex;
            public SlimDX.Vector3 Normal;
        }

        /// <summary>
        /// Friends are created with the same index, so every group in a chain refers to the same
        /// vertex.
        /// </summary>
        public int OriginalVBIndex
        {
            get
            {
                return m_OriginalVBIndex;
            }
        }

        /// <summary>
        /// With no corners the result is zero, and a single corner's normal is returned as given,
        /// without normalizing.
        /// </summary>
        public SlimDX.Vector3 Normal
        {
            get
            {
                // The average is normalized for two or more corners, so the result has unit
                // length.
                int size = m_Corners.Count;
                switch (size)
                {
                    case 0: return SlimDX.Vector3.Zero;
                    case 1: return m_Corners[0].Normal;
                    default:
                        SlimDX.Vector3 normal = SlimDX.Vector3.Zero;
                        foreach (Corner c in m_Corners)
                        {
                            normal += c.Normal;
                        }
                        normal /= m_Corners.Count;
                        normal.Normalize();
                        return normal;
                }
            }
        }

        public List<Corner> Corners
        {
            get { return m_Corners; }
        }

        private int m_OriginalVBIndex = 0;
        private List<Corner> m_Corners;
        /// <summary>
        /// Next group in the chain, holding corners whose normals did not match this group. It
        /// stays null until the first mismatch.
        /// </summary>
        private SharedCorner m_SharedcornerFriend = null;

        public SharedCorner(int pOriginalVBIndex)
        {
            m_OriginalVBIndex = pOriginalVBIndex;
            m_Corners = new List<Corner>();
        }

        #region Helpers

        /// <summary>
        /// pAngleTolerance is compared with the dot product of the new normal and the first
        /// corner's normal; for unit normals, that dot product is the cosine of the angle between
        /// them. A corner below the tolerance is passed down the friend chain, creating friends as
        /// needed, until a group accepts it or a new group starts with it.
        /// </summary>
        internal void AddCorner(int pIBIndex, SlimDX.Vector3 pNormal, float pAngleTolerance)
        {            
            if (m_Corners.Count == 0)
            {
                m_Corners.Add(new Corner() { IBIndex = pIBIndex, Normal = pNormal });
                return;
            }

            float dotResult = 0;
            {
                Corner c = m_Corners[0];
                SlimDX.Vector3 n1 = c.Normal;
                SlimDX.Vector3 n2 = pNormal;

                // Only the first corner's normal is the reference, so accepted corners cannot
                // shift the group's direction. For example, a reference of (0,0,1) and a new
                // normal of (1,0,0) give a dot of 0, which is below a tolerance of 0.9, so the
                // corner goes to a friend.
                dotResult = SlimDX.Vector3.Dot(n1, n2);
            }

            //Not a match, create a friend
            if (dotResult < pAngleTolerance)
            {
                if (m_SharedcornerFriend == null)
                {
                    m_SharedcornerFriend = new SharedCorner(this.m_OriginalVBIndex);
                }
                m_SharedcornerFriend.AddCorner(pIBIndex, pNormal, pAngleTolerance);
            }
            else
            {
                m_Corners.Add(new Corner() { IBIndex = pIBIndex, Normal = pNormal });
            }
        }

        /// <summary>
        /// Returns null when every corner matched. Each friend holds its own friend, so following
        /// these links visits every group for the vertex.
        /// </summary>
        public SharedCorner GetSharedcornerFriend()
        {
            return m_SharedcornerFriend;
        }

        #endregion
    }

}
