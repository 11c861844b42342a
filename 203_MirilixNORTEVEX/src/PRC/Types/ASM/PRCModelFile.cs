using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Types.ASM
{
    /// <summary>
    /// A model file is composed of a list of products where the top element provides
    /// the real entry inside the file. The model file provides also general information
    /// about the file.
    /// </summary>
    public class PRCModelFile
    {
        /// <summary>
        /// Content of the PRCBase data type
        /// </summary>
        public PRCContentPRCBase Base { get; private set; }
        /// <summary>
        /// If true, then a scale factor for the CAD file units to millimeters already
        /// applied to the model geometry.
        /// </summary>
        public bool HasUnitsFromCADFile { get; private set; }
        /// <summary>
        /// Scale factor for the CAD file units to millimeters. Note that this factor has
        /// already applied to the model geometry.
        /// </summary>
        public double UnitsFromCADFile { get; private set; }
        /// <summary>
        /// The root of product occurrences
        /// </summary>
        public List<PRCProductOccurrenceReference> RootProductOccurrences { get; private set; }
        /// <summary>
        /// List of indexes in the model file
        /// </summary>
        public List<uint> FileStructureIndexInModelFile { get; private set; }
        /// <summary>
        /// Provides user extensibility
        /// </summary>
        public PRCUserData UserData { get; private set; }
        /// <summary>
        /// The containing PRCFile
        /// </summary>
        public PRCFile ParentFile { get; private set; }

        /// <summary>
        /// Instantiate a new PRCModelFile
        /// </summary>
        public PRCModelFile()
        {
        }

        /// <summary>
        /// Instantiate a new PRCModelFile
        /// </summary>
        /// <param name="pFile"></param>
        public PRCModelFile(PRCFile pFile)
        {
            ParentFile = pFile;
            Base = new PRCContentPRCBase(pFile, false, "PRC file");
            List<PRCAttribute> attributes = new List<PRCAttribute>();
            List<PRCAttributeKeyValue> attrList = new List<PRCAttributeKeyValue>();
            // Stores PRCFile.PRCVersion under a reserved attribute name. The key is null here.
            attrList.Add(new PRCAttributeKeyValue(null, (int)PRCFile.PRCVersion));
            attributes.Add(new PRCAttribute("__PRC_RESERVED_ATTRIBUTE_PRCInternalVersion", attrList));
            Base.AttributeData = new PRCAttributeData(attributes);
            
            HasUnitsFromCADFile = true;
            // The factor for one point (1/72 inch) in millimetres: 25.4 / 72 = 0.3527...
            UnitsFromCADFile = 1d / 72 * 25.4;
            RootProductOccurrences = new List<PRCProductOccurrenceReference>();
            FileStructureIndexInModelFile = new List<uint>();
            UserData = new PRCUserData();
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(301);
            Base.Write(pWriter, false);
            pWriter.WriteBoolean(HasUnitsFromCADFile);
            // The double follows the flag whether or not the flag is set, as Read expects.
            pWriter.WriteDouble(UnitsFromCADFile);
            pWriter.WriteUnsignedInteger((uint)RootProductOccurrences.Count);
            for (int i = 0; i < RootProductOccurrences.Count; ++i)
            {
                RootProductOccurrences[i].Write(pWriter);
            }
            // Writes one index per root occurrence, all after the references.
            // FileStructureIndexInModelFile must hold at least as many entries as
            // RootProductOccurrences.
            for (int i = 0; i < RootProductOccurrences.Count; ++i)
            {
                pWriter.WriteUnsignedInteger(FileStructureIndexInModelFile[i]);
            }
            UserData.Write(pWriter);
        }

        internal static PRCModelFile Read(PRCReader pReader, PRCFile pFile)
        {
            if (pReader.ReadUnsignedInteger("TypeModelFile") != 301)
                return null;

            pReader.Indent("ModelFile");
            PRCModelFile modelFile = new PRCModelFile();
            modelFile.ParentFile = pFile;
            modelFile.Base = PRCContentPRCBase.Read(pReader, false, null);
            modelFile.HasUnitsFromCADFile = pReader.ReadBoolean("HasUnitsFromCADFile");
            // The double is read whatever the flag says.
            modelFile.UnitsFromCADFile = pReader.ReadDouble("UnitsFromCADFile");
            
            // One count covers both following arrays, references first and indexes second.
            uint count = pReader.ReadUnsignedInteger("RootProductOccurrencesCount");
            modelFile.RootProductOccurrences = new List<PRCProductOccurrenceReference>();
            modelFile.FileStructureIndexInModelFile = new List<uint>();
            for (uint i = 0; i < count; ++i)
            {
                modelFile.RootProductOccurrences.Add(PRCProductOccurrenceReference.Read(pReader));
            }
            for (uint i = 0; i < count; ++i)
            {
                modelFile.FileStructureIndexInModelFile.Add(pReader.ReadUnsignedInteger("FileStructureIndexInModelFile[" + i + "]"));
            }
            modelFile.UserData = PRCUserData.Read(pReader);
            pReader.Dedent("ModelFile");
            return modelFile;
        }

        /// <summary>
        /// Uncompress the i-th root product occurrence
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public PRCProductOccurrence GetRootProductOccurrence(int i)
        {
            // Throws if i is out of range. Also assumes the file structure with this unique id
            // exists and holds RootIndex among its product occurrences.
            PRCFileStructure fileStructure = ParentFile.GetFileStructureOfUniqueId(RootProductOccurrences[i].UniqueId);
            return fileStructure.FileStructureTree.ProductOccurrences[RootProductOccurrences[i].RootIndex];
        }

        /// <summary>
        /// Add a root product occurrence
        /// </summary>
        /// <param name="pReference"></param>
        public void AddRootProductOccurrance(PRCProductOccurrenceReference pReference)
        {
            // The index is added before the reference so it equals the reference's position. This
            // keeps the two lists the same length for Write.
            FileStructureIndexInModelFile.Add((uint)RootProductOccurrences.Count);
            RootProductOccurrences.Add(pReference);
        }
    }
}
