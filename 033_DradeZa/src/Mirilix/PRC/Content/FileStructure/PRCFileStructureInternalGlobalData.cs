/*
 * Holds a file structure's global tables: two tessellation tolerances, a markup serialization
 * helper and lists of colors, pictures, textures, materials, line patterns, styles, fill patterns
 * and coordinate systems. Read parses each list as a count followed by that many entries, in a
 * fixed order. Write emits the lists in the same order, taking each count from the list's size, so
 * any change to one method must be made in the other as well. Entries are referred to elsewhere by
 * their list index, and AddColor keeps a color-to-index map so that a repeated color reuses its
 * first entry.
 */
#region

using System;
using System.Collections.Generic;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Exceptions;
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.Graphics;
using Mirilix.PRC.Types.RI;
using SlimDX;

#endregion

namespace Mirilix.PRC.Content.FileStructure
{
    /// <summary>
    ///   PDF 32000-2008 Specification Section 13.6.3.2 Table 346 (entEFileStructureInternalGlobalData)
    /// </summary>
    public class PRCFileStructureInternalGlobalData
    {
        #region Fields

        /// <summary>
        /// Maps each color given to AddColor to its index in Colors. Only AddColor adds to it; Read
        /// does not enter the colors it loads.
        /// </summary>
        private Dictionary<Color3, int> m_colorDictionary;

        #endregion

        #region Properties

        public double TessellationChordHeight { get; private set; }

        public double TessellationAngle { get; private set; }

        public PRCMarkupSerializationHelper MarkupSerializationHelper { get; private set; }

        public List<Color3> Colors { get; private set; }

        public List<PRCPicture> Pictures { get; private set; }

        public List<PRCTextureDefinition> Textures { get; private set; }

        public List<APRCMaterial> Materials { get; private set; }

        public List<PRCLinePattern> LinePatterns { get; private set; }

        public List<PRCStyle> Styles { get; private set; }

        public List<APRCFillPattern> FillPatterns { get; private set; }

        public List<PRCCoordinateSystem> CoordSystems { get; private set; }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Used by Read, which assigns every property; until then the lists are null.
        /// </summary>
        public PRCFileStructureInternalGlobalData()
        {
            this.m_colorDictionary = new Dictionary<Color3, int>();
        }

        /// <summary>
        /// Defaults for a new file: chord height 2000, angle 40, a fresh markup helper and empty
        /// lists.
        /// </summary>
        public PRCFileStructureInternalGlobalData(PRCFileStructure pFileStructure)
        {
            this.TessellationChordHeight = 2000;
            this.TessellationAngle = 40;
            this.MarkupSerializationHelper = new PRCMarkupSerializationHelper();
            this.Colors = new List<Color3>();
            this.Pictures = new List<PRCPicture>();
            this.Textures = new List<PRCTextureDefinition>();
            this.Materials = new List<APRCMaterial>();
            this.LinePatterns = new List<PRCLinePattern>();
            this.Styles = new List<PRCStyle>();
            this.FillPatterns = new List<APRCFillPattern>();
            this.CoordSystems = new List<PRCCoordinateSystem>();

            this.m_colorDictionary = new Dictionary<Color3, int>();
        }

        #endregion

        #region Public Methods and Operators

        internal static PRCFileStructureInternalGlobalData Read(PRCReader prcReader)
        {
            prcReader.Indent("FileStructureInternalGlobalData");

            PRCFileStructureInternalGlobalData retr = new PRCFileStructureInternalGlobalData();

            // The two tolerances and then the markup helper come before all the lists, as in
            // Write.
            retr.TessellationChordHeight = prcReader.ReadDouble("TessellationChordHeight");
            retr.TessellationAngle = prcReader.ReadDouble("TessellationAngle");
            retr.MarkupSerializationHelper = PRCMarkupSerializationHelper.Read(prcReader);

            // Each color is three doubles in red, green, blue order, with no type id.
            uint colorCount = prcReader.ReadUnsignedInteger("ColorCount");
            retr.Colors = new List<Color3>();
            for (int i = 0; i < colorCount; ++i)
            {
                // Each component is narrowed from double to float for Color3. Write widens it
                // back, so any precision a float cannot hold is lost when a file is read and
                // written again.
                float r = (float)prcReader.ReadDouble("R" + i);
                float g = (float)prcReader.ReadDouble("G" + i);
                float b = (float)prcReader.ReadDouble("B" + i);
                retr.Colors.Add(new Color3(r, g, b));
            }

            // The remaining tables follow in this order: pictures, textures, materials, line
            // patterns, styles, fill patterns, coordinate systems. Each table is a count and then
            // its entries.
            uint pictureCount = prcReader.ReadUnsignedInteger("PictureCount");
            retr.Pictures = new List<PRCPicture>();
            for (int i = 0; i < pictureCount; i++)
            {
                retr.Pictures.Add(PRCPicture.Read(prcReader));
            }

            uint textureCount = prcReader.ReadUnsignedInteger("TextureCount");
            retr.Textures = new List<PRCTextureDefinition>();
            for (int i = 0; i < textureCount; i++)
            {
                retr.Textures.Add(PRCTextureDefinition.Read(prcReader));
            }

            uint materialCount = prcReader.ReadUnsignedInteger("MaterialCount");
            retr.Materials = new List<APRCMaterial>();
            for (int i = 0; i < materialCount; i++)
            {
                // The abstract material and fill pattern reads return the entries as their base
                // types.
                retr.Materials.Add(APRCMaterial.Read(prcReader));
            }

            uint linePatternCount = prcReader.ReadUnsignedInteger("LinePatternCount");
            retr.LinePatterns = new List<PRCLinePattern>();
            for (int i = 0; i < linePatternCount; i++)
            {
                retr.LinePatterns.Add(PRCLinePattern.Read(prcReader));
            }

            uint styleCount = prcReader.ReadUnsignedInteger("StyleCount");
            retr.Styles = new List<PRCStyle>();
            for (int i = 0; i < styleCount; i++)
            {
                retr.Styles.Add(PRCStyle.Read(prcReader));
            }

            uint fillPatternCount = prcReader.ReadUnsignedInteger("FillPatternCount");
            retr.FillPatterns = new List<APRCFillPattern>();
            for (int i = 0; i < fillPatternCount; i++)
            {
                retr.FillPatterns.Add(APRCFillPattern.Read(prcReader));
            }

            uint coordSystemCount = prcReader.ReadUnsignedInteger("CoordSystemCount");
            retr.CoordSystems = new List<PRCCoordinateSystem>();
            for (int i = 0; i < coordSystemCount; i++)
            {
                // Each coordinate system is read with the flag set to true.
                retr.CoordSystems.Add(PRCCoordinateSystem.Read(prcReader, true));
            }

            prcReader.Dedent("FileStructureInternalGlobalData");

            return retr;
        }

        /// <summary>
        /// No type id and no indentation are written; the caller places this block between the ids
        /// and the user data.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteDouble(this.TessellationChordHeight);
            pWriter.WriteDouble(this.TessellationAngle);
            this.MarkupSerializationHelper.Write(pWriter);

            // Every count is taken from its list's current size, so a list changed by the Add
            // methods is written in full.
            pWriter.WriteUnsignedInteger((uint)this.Colors.Count);
            foreach (Color3 c in this.Colors)
            {
                pWriter.WriteDouble(c.Red);
                pWriter.WriteDouble(c.Green);
                pWriter.WriteDouble(c.Blue);
            }

            pWriter.WriteUnsignedInteger((uint)this.Pictures.Count);
            foreach (PRCPicture t in this.Pictures)
            {
                t.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint)this.Textures.Count);
            foreach (PRCTextureDefinition t in this.Textures)
            {
                t.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint)this.Materials.Count);
            foreach (APRCMaterial t in this.Materials)
            {
                t.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint)this.LinePatterns.Count);
            foreach (PRCLinePattern t in this.LinePatterns)
            {
                t.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint)this.Styles.Count);
            foreach (PRCStyle t in this.Styles)
            {
                t.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint)this.FillPatterns.Count);
            foreach (APRCFillPattern t in this.FillPatterns)
            {
                t.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger((uint)this.CoordSystems.Count);
            foreach (PRCCoordinateSystem t in this.CoordSystems)
            {
                t.Write(pWriter);
            }
        }

        /// <summary>
        /// Returns the index of pColor in Colors and appends it only when it has not been added
        /// through this method before.
        /// </summary>
        internal int AddColor(Color3 pColor)
        {
            int ind;
            if (!this.m_colorDictionary.TryGetValue(pColor, out ind))
            {
                // The index is the count before the append. For example, adding red, then blue,
                // then red again gives 0, then 1, then 0, and Colors holds two entries.
                ind = this.Colors.Count;
                this.Colors.Add(pColor);
                this.m_colorDictionary.Add(pColor, ind);
            }
            return ind;
        }

        #endregion
    }
}
