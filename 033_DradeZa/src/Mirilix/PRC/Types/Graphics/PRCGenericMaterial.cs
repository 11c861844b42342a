/*
 * Holds a PRC generic material: four colour references into the file structure's global colour
 * list, a shininess and four alpha values. It is filled either from a Direct3D material, whose
 * colours it registers in the globals, or by Read from a PRC stream. Write emits the same fields
 * in the same order as Read, with the one-based index shift undone. BuildShader turns the stored
 * data back into a Direct3D material, reaching the colours through FileStructure, so that property
 * must point at the structure whose globals hold them.
 */
using System;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using SlimDX;
using SlimDX.Direct3D9;

namespace Mirilix.PRC.Types.Graphics
{
    public class PRCGenericMaterial : APRCMaterial
    {
        #region Public properties

        /// <summary>
        /// The content of PRC_Type4_ContentPRCBase
        /// </summary>
        public PRCContentPRCBase ContentPRCBase { get { return _contentPRCBase; } private set { _contentPRCBase = value; } }

        /// <summary>
        /// Index of the ambient color in the global colors.
        /// </summary>
        public uint AmbientIndex { get { return _ambientIndex; } private set { _ambientIndex = value; } }

        /// <summary>
        /// Index of the diffuse color in the global colors.
        /// </summary>
        public uint DiffuseIndex { get { return _diffuseIndex; } private set { _diffuseIndex = value; } }

        /// <summary>
        /// Index of the emissive color in the global colors.
        /// </summary>
        public uint EmissiveIndex { get { return _emissiveIndex; } private set { _emissiveIndex = value; } }

        /// <summary>
        /// Index of the specular color in the global colors.
        /// </summary>
        public uint SpecularIndex { get { return _specularIndex; } private set { _specularIndex = value; } }

        /// <summary>
        /// The shininess of the material.
        /// </summary>
        public double Shininess { get { return _shininess; } private set { _shininess = value; } }

        /// <summary>
        /// The alpha of the ambient color.
        /// </summary>
        public double AmbientAlpha { get { return _ambientAlpha; } private set { _ambientAlpha = value; } }

        /// <summary>
        /// The alpha of the diffuse color.
        /// </summary>
        public double DiffuseAlpha { get { return _diffuseAlpha; } private set { _diffuseAlpha = value; } }

        /// <summary>
        /// The alpha of the emissive color.
        /// </summary>
        public double EmissiveAlpha { get { return _emissiveAlpha; } private set { _emissiveAlpha = value; } }

        /// <summary>
        /// The alpha of the specular color.
        /// </summary>
        public double SpecularAlpha { get { return _specularAlpha; } private set { _specularAlpha = value; } }
        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every field at zero or null, and Read then overwrites each field from the stream.
        /// The base is given 702, the type code that Read checks and Write emits.
        /// </summary>
        public PRCGenericMaterial()
            : base(702)
        {
            ContentPRCBase = null;
            AmbientIndex = 0;
            DiffuseIndex = 0;
            EmissiveIndex = 0;
            SpecularIndex = 0;
            Shininess = 0;
            AmbientAlpha = 0;
            DiffuseAlpha = 0;
            EmissiveAlpha = 0;
            SpecularAlpha = 0;
        }

        /// <summary>
        /// Converts a Direct3D material into PRC form, adding each of its four colours to the given
        /// globals.
        /// </summary>
        public PRCGenericMaterial(PRCFileStructureGlobals pGlobals, Material pMaterial)
            : base(702)
        {
            ContentPRCBase = new PRCContentPRCBase(pGlobals.FileStructure.ParentFile, IsReferenceable, null);
            // Each index is stored as three times the value AddColor returns, and BuildShader
            // divides by three to get back to the entry in Colors, so a colour at position 4 is
            // stored as 12.
            AmbientIndex = (uint)(pGlobals.AddColor(pMaterial.Ambient) * 3);
            DiffuseIndex = (uint)(pGlobals.AddColor(pMaterial.Diffuse) * 3);
            EmissiveIndex = (uint)(pGlobals.AddColor(pMaterial.Emissive) * 3);
            SpecularIndex = (uint)(pGlobals.AddColor(pMaterial.Specular) * 3);
            // Shininess is stored as 128 minus the Direct3D specular power, and BuildShader
            // applies the same subtraction to recover it: power 20 is stored as 108 and comes back
            // as 20.
            Shininess = 128f - pMaterial.Power;
            // Alphas are kept apart from the colours because BuildShader reads the colours back as
            // Color3, which has no alpha.
            AmbientAlpha = pMaterial.Ambient.Alpha;
            DiffuseAlpha = pMaterial.Diffuse.Alpha;
            EmissiveAlpha = pMaterial.Emissive.Alpha;
            SpecularAlpha = pMaterial.Specular.Alpha;
        }
        #endregion

        #region Private members

        private PRCContentPRCBase _contentPRCBase;
        private uint _ambientIndex;
        private uint _diffuseIndex;
        private uint _emissiveIndex;
        private uint _specularIndex;
        private double _shininess;
        private double _ambientAlpha;
        private double _diffuseAlpha;
        private double _emissiveAlpha;
        private double _specularAlpha;

        #endregion

        #region Reader

        /// <summary>
        /// Reads a generic material. When doProcessHeader is true, the leading type code must be
        /// 702 or null is returned; when it is false, reading starts directly at the content base.
        /// </summary>
        internal static PRCGenericMaterial Read(PRCReader pReader, bool doProcessHeader = true)
        {
            if (doProcessHeader && pReader.ReadUnsignedInteger() != 702u)
                return null;

            // Indent and the matching Dedent bracket this material's fields under one label.
            pReader.Indent("GenericMaterial");

            PRCGenericMaterial pMaterial = new PRCGenericMaterial();

            // FileStructure is taken from the reader's current structure, and BuildShader later
            // reaches the global colour list through it.
            pMaterial.FileStructure = pReader.CurrentFileStructure;
            pMaterial.ContentPRCBase = PRCContentPRCBase.Read(pReader, pMaterial.IsReferenceable, pMaterial);

            // Indices are stored one-based in the stream; subtracting 1 gives the value kept here,
            // and Write adds it back.
            pMaterial.AmbientIndex = pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("AmbientIndex: " + pMaterial.AmbientIndex);
            pMaterial.DiffuseIndex = pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("DiffuseIndex: " + pMaterial.DiffuseIndex);
            pMaterial.EmissiveIndex = pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("EmissiveIndex: " + pMaterial.EmissiveIndex);
            pMaterial.SpecularIndex = pReader.ReadUnsignedInteger() - 1;
            pReader.WriteString("SpecularIndex: " + pMaterial.SpecularIndex);

            // The five doubles follow in a fixed order: shininess first, then the ambient,
            // diffuse, emissive and specular alphas.
            pMaterial.Shininess = pReader.ReadDouble("Shininess");
            pMaterial.AmbientAlpha = pReader.ReadDouble("AmbientAlpha");
            pMaterial.DiffuseAlpha = pReader.ReadDouble("DiffuseAlpha");
            pMaterial.EmissiveAlpha = pReader.ReadDouble("EmissiveAlpha");
            pMaterial.SpecularAlpha = pReader.ReadDouble("SpecularAlpha");

            pReader.Dedent("GenericMaterial");

            return pMaterial;
        }
        #endregion

        #region Writer

        /// <summary>
        /// Writes the type code 702 and then each field in the order Read expects, so its output
        /// reads back with doProcessHeader true. ContentPRCBase must be non-null, which the default
        /// constructor alone does not provide.
        /// </summary>
        internal override void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(702u);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.WriteUnsignedInteger(AmbientIndex + 1);
            pWriter.WriteUnsignedInteger(DiffuseIndex + 1);
            pWriter.WriteUnsignedInteger(EmissiveIndex + 1);
            pWriter.WriteUnsignedInteger(SpecularIndex + 1);
            pWriter.Write(Shininess);
            pWriter.Write(AmbientAlpha);
            pWriter.Write(DiffuseAlpha);
            pWriter.Write(EmissiveAlpha);
            pWriter.Write(SpecularAlpha);
        }
        #endregion

        #region Rendering

        /// <summary>
        /// Rebuilds a Direct3D material and wraps it in a Shader3D. Each colour comes from the
        /// global list at its index divided by three, and its alpha is multiplied by pTransparency:
        /// alpha 0.8 with transparency 0.5 gives 0.4, and the default of 1 leaves the alpha
        /// unchanged.
        /// </summary>
        internal override Shader3D BuildShader(Device pDevice, float pTransparency = 1f)
        {
            Material material = new Material();

            Color3 color = FileStructure.FileStructureGlobals.GlobalData.Colors[(int)AmbientIndex / 3];
            // Color4 takes alpha first, then red, green and blue.
            material.Ambient = new Color4((float)AmbientAlpha * pTransparency, color.Red, color.Green, color.Blue);

            color = FileStructure.FileStructureGlobals.GlobalData.Colors[(int)DiffuseIndex / 3];
            material.Diffuse = new Color4((float)DiffuseAlpha * pTransparency, color.Red, color.Green, color.Blue);

            color = FileStructure.FileStructureGlobals.GlobalData.Colors[(int)EmissiveIndex / 3];
            material.Emissive = new Color4((float)EmissiveAlpha * pTransparency, color.Red, color.Green, color.Blue);

            color = FileStructure.FileStructureGlobals.GlobalData.Colors[(int)SpecularIndex / 3];
            material.Specular = new Color4((float)SpecularAlpha * pTransparency, color.Red, color.Green, color.Blue);

            // Undoes the 128-minus-power mapping applied when the material was built.
            material.Power = 128f - (float)Shininess;

            return new Shader3D(material);
        }
        #endregion
    }
}
