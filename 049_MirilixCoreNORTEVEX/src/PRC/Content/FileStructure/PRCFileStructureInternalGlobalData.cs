/*
 * Holds a file structure's global data, meaning two tessellation tolerances, a markup
 * serialization helper and a series of shared tables, and moves it to and from the PRC stream as
 * one section. Read and Write walk the same fixed order: two doubles, the markup helper, then for
 * each table an unsigned count followed by its entries. Any change to one order must be made in
 * the other. The constructor taking a file structure gives empty tables and default tolerances for
 * building new content, while the parameterless one leaves them unset for Read to fill.
 * TryGetExistingColorIndex grows the color table so that repeated colors share one index.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types;
using Mirilix.Core.NORTEVEX.PRC.Types.Graphics;
using Mirilix.Core.NORTEVEX.PRC.Types.RI;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{
    public class PRCFileStructureInternalGlobalData
    {
        private double myTessellationChordHeight;

        private double myTessellationAngle; // In Degrees

        private PRCMarkupSerializationHelper myMarkupSerializationHelper;

        private List<BBColor3> myColors;

        private List<PRCPicture> myPictures;

        private List<PRCTextureDefinition> myTextures;

        private List<APRCMaterial> myMaterials;

        private List<PRCLinePattern> myLinePatterns;

        private List<PRCStyle> myStyles;

        private List<APRCFillPattern> myFillPatterns;

        private List<PRCCoordinateSystem> myCoordSystems; 

        /// <summary>
        /// Maps each color passed to TryGetExistingColorIndex on this instance to its position in
        /// Colors; Read fills Colors directly and adds nothing here.
        /// </summary>
        private Dictionary<BBColor3, int> colorDictionary; 

        #region properties

        public double TessellationChordHeight
        {
            get { return myTessellationChordHeight; }
            private set { myTessellationChordHeight = value; }
        }

        public double TessellationAngle
        {
            get { return myTessellationAngle; }
            private set { myTessellationAngle = value; }
        }

        public PRCMarkupSerializationHelper MarkupSerializationHelper
        {
            get { return myMarkupSerializationHelper; }
            private set { myMarkupSerializationHelper = value; }
        }

        public List<BBColor3> Colors
        {
            get { return myColors; }
            private set { myColors = value; }
        }

        public List<PRCPicture> Pictures
        {
            get { return myPictures; }
            private set { myPictures = value; }
        }

        public List<PRCTextureDefinition> Textures
        {
            get { return myTextures; }
            private set { myTextures = value; }
        }

        public List<APRCMaterial> Materials
        {
            get { return myMaterials; }
            private set { myMaterials = value; }
        }

        public List<PRCLinePattern> LinePatterns
        {
            get { return myLinePatterns; }
            private set { myLinePatterns = value; }
        }

        public List<PRCStyle> Styles
        {
            get { return myStyles; }
            private set { myStyles = value; }
        }

        public List<APRCFillPattern> FillPatterns
        {
            get { return myFillPatterns; }
            private set { myFillPatterns = value; }
        }

        public List<PRCCoordinateSystem> CoordSystems
        {
            get { return myCoordSystems; }
            private set { myCoordSystems = value; }
        }
        #endregion

        /// <summary>
        /// Only called by static read function
        /// </summary>
        public PRCFileStructureInternalGlobalData() {
            // Only the color dictionary is created here; Read then assigns both tolerances, the
            // markup helper and every table.
            colorDictionary = new Dictionary<BBColor3, int>();
        }

        public PRCFileStructureInternalGlobalData(PRCFileStructure pFileStructure)
        {
            // Defaults for new content: a chord height of 2000.0 and an angle of 40 degrees.
            this.TessellationChordHeight = 2000.0;
            this.TessellationAngle = 40.0;
            this.MarkupSerializationHelper = new PRCMarkupSerializationHelper();
            this.Colors = new List<BBColor3>();
            this.Pictures = new List<PRCPicture>();
            this.Textures = new List<PRCTextureDefinition>();
            this.Materials = new List<APRCMaterial>();
            this.LinePatterns = new List<PRCLinePattern>();
            this.Styles = new List<PRCStyle>();
            this.FillPatterns = new List<APRCFillPattern>();
            this.CoordSystems = new List<PRCCoordinateSystem>();

            colorDictionary = new Dictionary<BBColor3, int>();
        }

        /// <summary>
        /// Reads the relevant variables from the passed and returns them as an instance of this class.
        /// </summary>
        internal static PRCFileStructureInternalGlobalData Read(PRCReader pReader)
        {
            // Indent and the matching Dedent at the end bracket this section under its name in the
            // reader; everything between is read in the exact order Write emits it.
            pReader.Indent("FileStructureInternalGlobalData");
            PRCFileStructureInternalGlobalData pGlobal = new PRCFileStructureInternalGlobalData();

            pGlobal.TessellationChordHeight = pReader.ReadDouble("TessellationChordHeight");

            pGlobal.TessellationAngle = pReader.ReadDouble("TessellationAngle");

            pGlobal.MarkupSerializationHelper = PRCMarkupSerializationHelper.Read(pReader);

            // Each color is stored as three doubles in red, green, blue order and narrowed to
            // float for BBColor3, so a stored 0.5 becomes 0.5f, while values not exact in single
            // precision lose digits; a count of zero leaves an empty list.
            uint colorCount = pReader.ReadUnsignedInteger("ColorCount");
            pGlobal.Colors = new List<BBColor3>();
            for (int i = 0; i < colorCount; i++)
            {
                float r = (float) pReader.ReadDouble("R" + i);
                float g = (float) pReader.ReadDouble("G" + i);
                float b = (float) pReader.ReadDouble("B" + i);

                pGlobal.Colors.Add(new BBColor3(r, g, b));
            }

            // Every remaining table follows the same pattern: an unsigned count, then that many
            // entries each read by its type's own Read, so a count of zero leaves an empty list
            // rather than null.
            uint pictureCount = pReader.ReadUnsignedInteger("PictureCount");
            pGlobal.Pictures = new List<PRCPicture>();
            for (int i = 0; i < pictureCount; i++)
            {
                pGlobal.Pictures.Add(PRCPicture.Read(pReader));
            }

            uint textureCount = pReader.ReadUnsignedInteger("TextureCount");
            pGlobal.Textures = new List<PRCTextureDefinition>();
            for (int i = 0; i < textureCount; i++)
            {
                pGlobal.Textures.Add(PRCTextureDefinition.Read(pReader));
            }

            uint materialCount = pReader.ReadUnsignedInteger("MaterialCount");
            pGlobal.Materials = new List<APRCMaterial>();
            for (int i = 0; i < materialCount; i++)
            {
                pGlobal.Materials.Add(APRCMaterial.Read(pReader));
            }

            uint linePatternCount = pReader.ReadUnsignedInteger("LinePatternCount");
            pGlobal.LinePatterns = new List<PRCLinePattern>();
            for (int i = 0; i < linePatternCount; i++)
            {
                pGlobal.LinePatterns.Add(PRCLinePattern.Read(pReader));
            }

            uint styleCount = pReader.ReadUnsignedInteger("StyleCount");
            pGlobal.Styles = new List<PRCStyle>();
            for (int i = 0; i < styleCount; i++)
            {
                pGlobal.Styles.Add(PRCStyle.Read(pReader));
            }

            uint fillPatternCount = pReader.ReadUnsignedInteger("FillPatternCount");
            pGlobal.FillPatterns = new List<APRCFillPattern>();
            for (int i = 0; i < fillPatternCount; i++)
            {
                pGlobal.FillPatterns.Add(APRCFillPattern.Read(pReader));
            }

            uint coordSystemCount = pReader.ReadUnsignedInteger("CoordSystemCount");
            pGlobal.CoordSystems = new List<PRCCoordinateSystem>();
            for (int i = 0; i < coordSystemCount; i++)
            {
                // The true argument is passed for every coordinate system in this table.
                pGlobal.CoordSystems.Add(PRCCoordinateSystem.Read(pReader, true));
            }

            pReader.Dedent("FileStructureInternalGlobalData");
            return pGlobal;
        }

        /// <summary>
        /// Emits the section in the order Read consumes it, each table as its Count cast to uint
        /// followed by the entries; unlike Read it adds no Indent or Dedent markers. It needs the
        /// markup helper and every table to be set, as they are after the file-structure
        /// constructor or Read.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteDouble(this.TessellationChordHeight);
            pWriter.WriteDouble(this.TessellationAngle);
            this.MarkupSerializationHelper.Write(pWriter);

            pWriter.WriteUnsignedInteger((uint) this.Colors.Count);
            foreach (BBColor3 color in this.Colors)
            {
                // Each component goes through WriteDouble, matching the three doubles per color
                // that Read expects.
                pWriter.WriteDouble(color.Red);
                pWriter.WriteDouble(color.Green);
                pWriter.WriteDouble(color.Blue);
            }

            pWriter.WriteUnsignedInteger((uint) this.Pictures.Count);
            foreach (PRCPicture pic in this.Pictures)
            {
                pic.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint) this.Textures.Count);
            foreach (PRCTextureDefinition tex in this.Textures)
            {
                tex.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint) this.Materials.Count);
            foreach (APRCMaterial material in this.Materials)
            {
                material.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint) this.LinePatterns.Count);
            foreach (PRCLinePattern pat in this.LinePatterns)
            {
                pat.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint) this.Styles.Count);
            foreach (PRCStyle style in this.Styles)
            {
                style.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint) this.FillPatterns.Count);
            foreach (APRCFillPattern fillPattern in this.FillPatterns)
            {
                fillPattern.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint)this.CoordSystems.Count);
            foreach(var cs in this.CoordSystems)
            {
                cs.Write(pWriter);
            }
        }

        /// <summary>
        /// Returns the index of pColor in Colors, appending it when unseen. For example, on an
        /// empty table red returns 0 and blue returns 1, while red again is found in the dictionary
        /// and returns 0 without growing Colors. Whether two colors match is decided by the
        /// dictionary's default comparer for BBColor3.
        /// </summary>
        internal int TryGetExistingColorIndex(BBColor3 pColor)
        {
            int ret;
            if (colorDictionary.TryGetValue(pColor, out ret))
            {
                return ret;
            }
            
            // The index is taken before Add, so it equals the position the color is about to
            // occupy.
            ret = Colors.Count;

            this.Colors.Add(pColor);

            colorDictionary.Add(pColor, ret);
            
            return ret;
        }
    }
}
