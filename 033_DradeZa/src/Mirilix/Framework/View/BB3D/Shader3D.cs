using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using Mirilix.NORTEVEX;
using Mirilix.NORTEVEX.CRC32;
using Mirilix.NORTEVEX.U3D;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.NORTEVEX.PRC;
using Mirilix.NORTEVEX.PRC.Types;
using Mirilix.NORTEVEX.PRC.Types.Graphics;

using Mirilix.Framework.View.BB3D.Renderers;

using Mirilix.U3D;

namespace Mirilix.Framework.View.BB3D
{
    public class Shader3D
    {
        /// <summary>
        /// When set, this takes priority over both the override and the base material in
        /// GetMaterial and HasTransparency.
        /// </summary>
        public Material3D? m_oSelectionMaterial;
        /// <summary>
        /// Used only when no selection material is set. ColorOverride also turns off texture
        /// rendering while it is active; ColorHyperLink does not.
        /// </summary>
        public Material3D? m_oOverrideMaterial;

        /// <summary>
        /// Base diffuse alpha is kept apart from the material so that an override factor can be
        /// multiplied in and later taken out again.
        /// </summary>
        private float m_fTransparency;
        private float m_fAmbientTransparency;
        /// <summary>
        /// -1 means no override factor. Only positive values are reapplied when a colour override,
        /// hyperlink colour or selection is created.
        /// </summary>
        private float m_fOverrideTransparency;
        /// <summary>
        /// Material3D is a value type, so this field holds its own copy. Edits never reach
        /// DEFAULT_MATERIAL, and each colour is copied out, changed and written back.
        /// </summary>
        private Material3D m_oMat;
        /// <summary>
        /// Null until the first texture is added, and null again after DisposeRenderer.
        /// </summary>
        private List<TextureItem> m_aoTextureItem;

        public static Material3D DEFAULT_MATERIAL = new Material3D() { Diffuse = (BBColor4)Color.HotPink, Ambient = (BBColor4)Color.HotPink };

        private bool m_bRenderTexture;
        public bool RenderTexture { get { return m_bRenderTexture; } }

        /// <summary>
        /// Returns null when no list exists, while TextureCount reports 0 in that case.
        /// </summary>
        internal IReadOnlyList<TextureItem> TextureItems { get { return m_aoTextureItem; } }
        internal TextureItem GetTextureItemAt(int pIndex) { return m_aoTextureItem[pIndex]; }
        internal int TextureCount { get { if(m_aoTextureItem != null) { return m_aoTextureItem.Count; } return 0; } }

        public static Shader3D GetDefault() { return new Shader3D(); }
        #region Construction

        public Shader3D()
        {
            m_fAmbientTransparency = 1.0f;
            m_fTransparency = 1.0f;
            m_fOverrideTransparency = -1.0f;
            m_oMat = DEFAULT_MATERIAL;
            m_aoTextureItem = null;
            m_oOverrideMaterial = null;
            m_oSelectionMaterial = null;
            m_bRenderTexture = true;
        }

        /// <summary>
        /// The base transparencies are read from the material's own diffuse and ambient alpha, so
        /// the alpha already in the material is kept.
        /// </summary>
        public Shader3D(Material3D pMaterial)
        {
            m_fTransparency = pMaterial.Diffuse.Alpha;
            m_fAmbientTransparency = pMaterial.Ambient.Alpha;
            m_fOverrideTransparency = -1.0f;
            m_oMat = pMaterial;
            m_aoTextureItem = null;
            m_oOverrideMaterial = null;
            m_oSelectionMaterial = null;
            m_bRenderTexture = true;
        }

        /// <summary>
        /// pTransparency is only stored here. The material colours keep whatever alpha BBColor4
        /// gives them until a transparency call rewrites it.
        /// </summary>
        public Shader3D(System.Drawing.Color pColor, float pTransparency = 1.0f)
        {
            m_fTransparency = pTransparency;
            m_fAmbientTransparency = pTransparency;
            m_oMat = new Material3D()
            {
                Ambient = new BBColor4(pColor),
                Diffuse = new BBColor4(pColor),
                Specular = new BBColor4(1f, 1f, 1f),
                Power = 100f
            };
            m_aoTextureItem = null;
            m_oOverrideMaterial = null;
            m_oSelectionMaterial = null;
            m_bRenderTexture = true;
        }

        /// <summary>
        /// Same as the Color overload, with the colour given as a BBColor3.
        /// </summary>
        public Shader3D(BBColor3 pColor, float pTransparency = 1.0f)
        {
            m_fTransparency = pTransparency;
            m_fAmbientTransparency = pTransparency;
            m_oMat = new Material3D()
            {
                Ambient = new BBColor4(pColor),
                Diffuse = new BBColor4(pColor),
                Specular = new BBColor4(1f, 1f, 1f),
                Power = 100f
            };
            m_aoTextureItem = null;
            m_oOverrideMaterial = null;
            m_oSelectionMaterial = null;
            m_bRenderTexture = true;
        }
        #endregion

        /// <summary>
        /// The clone is built from the current base material, so its transparencies come from that
        /// material's alpha, including any override factor multiplied in. Selection and override
        /// materials are not carried over, and the override factor starts at -1. The texture list
        /// is new but holds the entries of this list.
        /// </summary>
        internal Shader3D Clone()
        {
            Shader3D oClone = new Shader3D(m_oMat);
            oClone.m_bRenderTexture = m_bRenderTexture;
            if(m_aoTextureItem != null)
            {
                oClone.m_aoTextureItem = new List<TextureItem>();
                foreach(TextureItem t in m_aoTextureItem)
                {
                    oClone.m_aoTextureItem.Add(t);
                }
            }
            return oClone;
        }

        #region Apply To Renderer
        /// <summary>
        /// Null entries are skipped. Each texture item sets itself up on the given renderer.
        /// </summary>
        internal void ApplyToRenderer(A3DRenderer pRenderer)
        {
            if(m_aoTextureItem != null)
            {
                for(int i = 0; i < m_aoTextureItem.Count; i++)
                {
                    TextureItem t = m_aoTextureItem[i];
                    if(t != null)
                    {
                        t.InitRenderer(pRenderer);
                    }
                }
            }
        }
        internal void ReInitializeShader(A3DRenderer pRenderer)
        {
            if(m_aoTextureItem != null)
            {
                for(int i = 0; i < m_aoTextureItem.Count; i++)
                {
                    TextureItem t = m_aoTextureItem[i];
                    if(t != null)
                    {
                        t.ReInitializeDevice(pRenderer);
                    }
                }
            }
        }
        /// <summary>
        /// Drops the list after releasing resources, so TextureCount becomes 0 and later renderer
        /// calls do nothing until textures are added again.
        /// </summary>
        internal void DisposeRenderer()
        {
            if(m_aoTextureItem != null)
            {
                for(int i = 0; i < m_aoTextureItem.Count; i++)
                {
                    TextureItem t = m_aoTextureItem[i];
                    if(t != null)
                    {
                        t.DisposeResources();
                    }
                }
            }
            m_aoTextureItem = null;
        }
        #endregion
        #region Apply To Shader
        /// <summary>
        /// Modulate maps to Multiple. Any value not listed yields None.
        /// </summary>
        public static TextureBlendFunction ConvertBlendFunction(U3DTextureInformation.BlendFunctionType pType)
        {
            switch(pType)
            {
                case U3DTextureInformation.BlendFunctionType.Add:
                    return TextureBlendFunction.Replace;
                case U3DTextureInformation.BlendFunctionType.Multiple:
                    return TextureBlendFunction.Replace;
                case U3DTextureInformation.BlendFunctionType.Replace:
                    return TextureBlendFunction.Replace;
                case U3DTextureInformation.BlendFunctionType.Modulate:
                    return TextureBlendFunction.Multiple;
            }
            return TextureBlendFunction.None;
        }
        /// <summary>
        /// Glossmap and Modulate both map to Multiple. Unlisted values yield None.
        /// </summary>
        public static TextureBlendFunction ConvertBlendFunction(PRCTextureDefinition.TextureFunctionEnum textureFunctionEnum)
        {
            switch(textureFunctionEnum)
            {
                case PRCTextureDefinition.TextureFunctionEnum.Blend:
                    return TextureBlendFunction.Blend;
                case PRCTextureDefinition.TextureFunctionEnum.Decal:
                    return TextureBlendFunction.Decal;
                case PRCTextureDefinition.TextureFunctionEnum.Glossmap:
                case PRCTextureDefinition.TextureFunctionEnum.Modulate:
                    return TextureBlendFunction.Multiple;
                case PRCTextureDefinition.TextureFunctionEnum.Replace:
                    return TextureBlendFunction.Replace;
            }
            return TextureBlendFunction.None;
        }
        /// <summary>
        /// Does nothing when pTexture is null. Otherwise pTexInfo must be non-null, because its
        /// mode, blend constant and blend function are copied into the new item.
        /// </summary>
        internal void AddTexture(int pIndex, A3DTexture pTexture, bool pbHasTransparency, U3DTextureInformation pTexInfo)
        {
            if(pTexture != null)
            {
                if(m_aoTextureItem == null) { m_aoTextureItem = new List<TextureItem>(); }
                m_aoTextureItem.Add(new TextureItem(pTexture)
                {
                    TextureIndex = pIndex,
                    TextureModeTypeReflection = ((pTexInfo.TextureMode == U3DTextureInformation.TextureModeType.Reflection)),
                    BlendConstant = pTexInfo.BlendConstant,
                    BlendFunction = ConvertBlendFunction(pTexInfo.BlendFunction),
                    HasTransparency = pbHasTransparency
                });
            }
        }
        /// <summary>
        /// The PRC alpha-test reference becomes the blend constant, with 1 when it is absent.
        /// Reflection mode is always off for PRC textures.
        /// </summary>
        internal void AddTexture(int pIndex, A3DTexture pColorTex, bool pbHasTransparency, PRCTextureDefinition pTexture)
        {
            if(pColorTex != null)
            {
                if(m_aoTextureItem == null) { m_aoTextureItem = new List<TextureItem>(); }
                m_aoTextureItem.Add(new TextureItem(pColorTex)
                {
                    TextureIndex = pIndex,
                    TextureModeTypeReflection = (false),
                    BlendConstant = (((float?)(pTexture.AlphaTestReference))) ?? (1f),
                    BlendFunction = ConvertBlendFunction(pTexture.Function),
                    HasTransparency = pbHasTransparency,
                    Dimension = pTexture.Dimension,
                });
            }
        }
        #endregion
        #region Color Shading
        /// <summary>
        /// Replaces the colour outright and hides textures. The new material takes its alpha from
        /// the colour, so a positive override factor is applied again on top.
        /// </summary>
        public void ColorOverride(Color pOverideColor)
        {
            BBColor4 c = (BBColor4)pOverideColor;
            m_oOverrideMaterial = new Material3D()
            {
                Ambient = c,
                Diffuse = c,
            };
            m_bRenderTexture = (false);
            if(m_fOverrideTransparency > 0f) { OverrideTransparency(m_fOverrideTransparency); }
        }
        /// <summary>
        /// Mixes 60% of the base colour with 40% of c. For example, a red diffuse (1,0,0) with blue
        /// c (0,0,1) gives (0.6,0,0.4). Textures stay visible.
        /// </summary>
        internal void ColorHyperLink(BBColor4 c)
        {
            m_oOverrideMaterial = new Material3D()
            {
                Ambient = (m_oMat.Ambient * 0.6f) + (c * 0.4f),
                Diffuse = (m_oMat.Diffuse * 0.6f) + (c * 0.4f),
            };
            if(m_fOverrideTransparency > 0f) { OverrideTransparency(m_fOverrideTransparency); }
        }
        /// <summary>
        /// Removes only the override. Any selection material is kept.
        /// </summary>
        internal void ColorClear()
        {
            m_oOverrideMaterial = null;
            m_bRenderTexture = (true);
        }
        /// <summary>
        /// Mixes 80% of the selection colour with 20% of the base colour and keeps the base alpha.
        /// For example, selection (1,1,0) over ambient (0,0,1) gives (0.8,0.8,0.2).
        /// </summary>
        public void ColorSelection(Color pSelectionColor)
        {
            BBColor4 selectionColor = (BBColor4)pSelectionColor;
            BBColor4 ambient = m_oMat.Ambient;
            BBColor4 diffuse = m_oMat.Diffuse;
            m_oSelectionMaterial = new Material3D()
            {
                Ambient = new BBColor4(ambient.Alpha, (0.8f * selectionColor.Red) + (0.2f * ambient.Red), (0.8f * selectionColor.Green) + (0.2f * ambient.Green), (0.8f * selectionColor.Blue) + (0.2f * ambient.Blue)),
                Diffuse = new BBColor4(diffuse.Alpha, (0.8f * selectionColor.Red) + (0.2f * diffuse.Red), (0.8f * selectionColor.Green) + (0.2f * diffuse.Green), (0.8f * selectionColor.Blue) + (0.2f * diffuse.Blue))
            };
            if(m_fOverrideTransparency > 0f) { OverrideTransparency(m_fOverrideTransparency); }
        }
        /// <summary>
        /// Leaves the override material and the texture flag as they are.
        /// </summary>
        internal void ColorSelectionClear()
        {
            m_oSelectionMaterial = null;
        }
        /// <summary>
        /// The new value is stored and used directly as the base alpha. For example, 0.5 gives
        /// 0.5.
        /// </summary>
        internal void SetTransparency(float pfTrans)
        {
            m_fTransparency = pfTrans;
            m_fAmbientTransparency = pfTrans;
            BBColor4 oColor = m_oMat.Diffuse;
            oColor.Alpha = m_fTransparency;
            m_oMat.Diffuse = oColor;
            oColor = m_oMat.Ambient;
            oColor.Alpha = m_fAmbientTransparency;
            m_oMat.Ambient = oColor;
            if(m_oSelectionMaterial != null)
            {
                Material3D oMat = m_oSelectionMaterial.Value;
                oColor = oMat.Diffuse;
                // Selection alpha stays at least 0.8, so selected parts remain
                // mostly visible. For example, transparency 0.5 gives 0.8 + 0.1.
                oColor.Alpha = 0.8f + (m_fTransparency * 0.2f);
                oMat.Diffuse = oColor;
                oColor = oMat.Ambient;
                oColor.Alpha = 0.8f + (m_fAmbientTransparency * 0.2f);
                oMat.Ambient = oColor;
                m_oSelectionMaterial = oMat;
            }
            // The override material follows the base alpha exactly.
            if(m_oOverrideMaterial != null)
            {                
                Material3D oMat = m_oOverrideMaterial.Value;
                oColor = oMat.Diffuse;
                oColor.Alpha = m_fTransparency;
                oMat.Diffuse = oColor;
                oColor = oMat.Ambient;
                oColor.Alpha = m_fAmbientTransparency;
                oMat.Ambient = oColor;
                m_oOverrideMaterial = oMat;
            }
        }
        /// <summary>
        /// Multiplies the factor into the stored base alphas, which stay unchanged so the factor
        /// can be removed later. For example, base 0.5 with factor 0.4 gives 0.2, and the selection
        /// gets (0.8 + 0.1) × 0.4 = 0.36. SetTransparency does not apply the stored factor, so the
        /// order of these calls matters.
        /// </summary>
        internal void OverrideTransparency(float pfTrans)
        {
            m_fOverrideTransparency = pfTrans;
            BBColor4 oColor = m_oMat.Diffuse;
            oColor.Alpha = (m_fTransparency*m_fOverrideTransparency);
            m_oMat.Diffuse = oColor;
            oColor = m_oMat.Ambient;
            oColor.Alpha = (m_fAmbientTransparency*m_fOverrideTransparency);
            m_oMat.Ambient = oColor;
            if(m_oSelectionMaterial != null)
            {
                Material3D oMat = m_oSelectionMaterial.Value;
                oColor = oMat.Diffuse;
                oColor.Alpha = (0.8f + (m_fTransparency * 0.2f))*m_fOverrideTransparency;
                oMat.Diffuse = oColor;
                oColor = oMat.Ambient;
                oColor.Alpha = (0.8f + (m_fAmbientTransparency * 0.2f))*m_fOverrideTransparency;
                oMat.Ambient = oColor;
                m_oSelectionMaterial = oMat;
            }
            if(m_oOverrideMaterial != null)
            {
                Material3D oMat = m_oOverrideMaterial.Value;
                oColor = oMat.Diffuse;
                oColor.Alpha = (m_fTransparency*m_fOverrideTransparency);
                oMat.Diffuse = oColor;
                oColor = oMat.Ambient;
                oColor.Alpha = (m_fAmbientTransparency*m_fOverrideTransparency);
                oMat.Ambient = oColor;
                m_oOverrideMaterial = oMat;
            }
        }
        /// <summary>
        /// Sets every present material back to the alpha from the stored base transparencies,
        /// without any factor.
        /// </summary>
        internal void SetOverrideTransparencyClear() 
        {
            m_fOverrideTransparency = -1.0f;
            BBColor4 oColor = m_oMat.Diffuse;
            oColor.Alpha = m_fTransparency;
            m_oMat.Diffuse = oColor;
            oColor = m_oMat.Ambient;
            oColor.Alpha = m_fAmbientTransparency;
            m_oMat.Ambient = oColor;
            if(m_oSelectionMaterial != null)
            {
                Material3D oMat = m_oSelectionMaterial.Value;
                oColor = oMat.Diffuse;
                oColor.Alpha = 0.8f + (m_fTransparency * 0.2f);
                oMat.Diffuse = oColor;
                oColor = oMat.Ambient;
                oColor.Alpha = 0.8f + (m_fAmbientTransparency * 0.2f);
                oMat.Ambient = oColor;
                m_oSelectionMaterial = oMat;
            }
            if(m_oOverrideMaterial != null)
            {
                Material3D oMat = m_oOverrideMaterial.Value;
                oColor = oMat.Diffuse;
                oColor.Alpha = m_fTransparency;
                oMat.Diffuse = oColor;
                oColor = oMat.Ambient;
                oColor.Alpha = m_fAmbientTransparency;
                oMat.Ambient = oColor;
                m_oOverrideMaterial = oMat;
            }
        }
        internal BBColor4 GetColor() { return m_oMat.Diffuse; }

        /// <summary>
        /// Reads only the base diffuse colour, not the selection or override colours.
        /// </summary>
        internal BBColor4 GetColorByRef(float pfNewAlpha)
        {
            BBColor4 oColor = m_oMat.Diffuse;
            oColor.Alpha = pfNewAlpha;
            return oColor;
        }
        /// <summary>
        /// Priority is selection, then override, then base material.
        /// </summary>
        internal Material3D GetMaterial() 
        {
            if(m_oSelectionMaterial != null) 
            { 
                return m_oSelectionMaterial.Value; 
            }
            else if(m_oOverrideMaterial != null) 
            { 
                return m_oOverrideMaterial.Value; 
            }
            return m_oMat;
        }
        #endregion
        #region HasTransparency
        /// <summary>
        /// Any texture flagged as transparent makes the result true. Otherwise the diffuse alpha of
        /// the material that GetMaterial would return decides; ambient alpha is ignored.
        /// </summary>
        internal bool HasTransparency()
        {
            if(m_aoTextureItem != null && m_aoTextureItem.Count > 0)
            {
                foreach(TextureItem t in m_aoTextureItem)
                {
                    if(t.HasTransparency) return (true);
                }
            }
            if(m_oSelectionMaterial != null) { return (m_oSelectionMaterial.Value.Diffuse.Alpha < 1f); }
            if(m_oOverrideMaterial != null) { return (m_oOverrideMaterial.Value.Diffuse.Alpha < 1f);}
            return (m_oMat.Diffuse.Alpha < 1f);
        }
        #endregion
        #region Write
        /// <summary>
        /// Exports only the base material, never the selection or override materials. Returns the
        /// name of the shader resource, creating the material and shader resources only when their
        /// keys are new to the builder.
        /// </summary>
        internal String WriteShader(U3DFileBuilder pU3DWriter)
        {
            // The key joins the four colour ARGB values with the override factor. Shaders with
            // equal colours and factor share one material resource.
            String sMaterial = m_oMat.Ambient.ToArgb() + "-" + m_oMat.Diffuse.ToArgb() + "-" + m_oMat.Specular.ToArgb() + "-" + m_oMat.Emissive.ToArgb() + "-" + m_fOverrideTransparency;
            String sMaterialResource;
            if(!pU3DWriter.MaterialDict.TryGetValue(sMaterial, out sMaterialResource))
            {
                // Names come from the palette size, so the first material is material_0, the next
                // material_1, and so on.
                sMaterialResource = "material_" + pU3DWriter.File.MaterialResourcePalette.Count;
                 
                U3DBlockMaterialResource mat = U3DBlockMaterialResource.GetDefault(null);
                mat.SetName(sMaterialResource);
                mat.AmbientColor = new BBColor4(m_oMat.Ambient.ToArgb());
                mat.DiffuseColor = new BBColor4(m_oMat.Diffuse.ToArgb());
                mat.SpecularColor = new BBColor4(m_oMat.Specular.ToArgb());
                mat.EmissiveColor = new BBColor4(m_oMat.Emissive.ToArgb());
                // The power is scaled by 128, so the default power of 100 gives 0.78125.
                mat.Reflectivity = m_oMat.Power / 128f;
                // Opacity is the base transparency without the override factor.
                mat.Opacity = m_fTransparency;

                pU3DWriter.File.MaterialResourcePalette.Add(mat.Name, mat);
                pU3DWriter.MaterialDict.Add(sMaterial, sMaterialResource);                
            }

            // The shader key adds each texture's CRC code to the material name, so equal materials
            // with different textures get separate shaders.
            String sShader = sMaterialResource;
            if(m_aoTextureItem != null)
            {
                foreach(TextureItem textureItem in m_aoTextureItem)
                {
                    sShader += ("-" + textureItem.GetCRC32Code());
                }
            }

            String sShaderResource;
            if(!pU3DWriter.ShaderDict.TryGetValue(sShader, out sShaderResource))
            {
                sShaderResource = "shader_" + pU3DWriter.File.LitTextureShaderResourcePalette.Count;

                U3DBlockLitTextureShader shader = U3DBlockLitTextureShader.GetDefault(null);
                shader.SetName(sShaderResource);
                shader.SetMaterialName(sMaterialResource);

                U3DTextureInformation[] texInfos = null;
                if(m_aoTextureItem != null)
                {
                    // The array always has eight slots. Slots past the texture count stay null.
                    texInfos = new U3DTextureInformation[8];
                    for(Int32 iTex = 0; iTex < m_aoTextureItem.Count; iTex++)
                    {
                        TextureItem textureItem = m_aoTextureItem[iTex];
                        texInfos[iTex] = WriteTexture(pU3DWriter, textureItem);
                    }
                    shader.SetTextureInformation(texInfos);
                }

                pU3DWriter.File.LitTextureShaderResourcePalette.Add(shader.Name, shader);
                pU3DWriter.ShaderDict.Add(sShader, sShaderResource);
                // Shader indexes are 1-based, so the first shader written gets 1.
                pU3DWriter.ShaderIndexDict.Add(sShaderResource, (uint)(pU3DWriter.ShaderIndexDict.Count + 1));
            }
            return sShaderResource;
        }
        /// <summary>
        /// Writes a new texture resource on every call, with no reuse here. Reuse happens only
        /// through the shader key in WriteShader.
        /// </summary>
        private U3DTextureInformation WriteTexture(U3DFileBuilder pU3DWriter, TextureItem pTexture)
        {
            string sTextureResource = "texture_" + pU3DWriter.File.TextureResourcePalette.Count;

            U3DBlockTextureResource texture = U3DBlockTextureResource.GetDefault(pU3DWriter.File);
            texture.SetName(sTextureResource);

            Bitmap bitmap = (Bitmap)pTexture.GetFirstTexture().ToImage();
            // Rotate180FlipX is the same as a vertical flip, so the rows are reversed before PNG
            // encoding.
            bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            MemoryStream mstreamTemp = new MemoryStream();
            bitmap.Save(mstreamTemp, ImageFormat.Png);
            var data = mstreamTemp.ToArray();
            mstreamTemp.Close();
            var cont = new U3DBlockTextureContinuation(pU3DWriter.File, sTextureResource, data);
            texture.SetContinuation(cont);
            pU3DWriter.File.TextureResourcePalette.Add(sTextureResource, texture); 

            U3DTextureInformation texInfo = new U3DTextureInformation(sTextureResource);

            // Replace stays Replace. Every other listed function is written as Modulate. An
            // unlisted value leaves the default blend function.
            switch(pTexture.BlendFunction)
            {
                case TextureBlendFunction.None:
                case TextureBlendFunction.Multiple:
                case TextureBlendFunction.Add:
                case TextureBlendFunction.Blend:
                case TextureBlendFunction.Decal:
                    texInfo.BlendFunction = U3DTextureInformation.BlendFunctionType.Modulate;
                    break; 
                case TextureBlendFunction.Replace:
                    texInfo.BlendFunction = U3DTextureInformation.BlendFunctionType.Replace;
                    break; 
            }
            
            texInfo.BlendConstant = pTexture.BlendConstant;            
            return texInfo;
        }
        #endregion
    }
}
