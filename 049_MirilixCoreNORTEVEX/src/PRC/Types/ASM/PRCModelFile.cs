/*
 * Reads and writes the PRC model-file record, tagged 301, which lists the file's root product
 * occurrences. It also resolves those roots through the parent PRCFile. RootProductOccurrences and
 * FileStructureIndexInModelFile are parallel lists. Write emits all the references first and then
 * one index per reference. Read expects the same layout, with one count covering both lists.
 * AddRootProductOccurrance keeps the two lists the same length.
 */
using Mirilix.Core.NORTEVEX.PRC.Content;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC.Types.ASM
{
    public class PRCModelFile
    {
        // Name: PRC_TYPE_ASM_ModelFile - 301
        public PRCContentPRCBase Base { get; private set; }
        public bool HasUnitsFromCADFile { get; private set; }
        public double UnitsFromCADFile { get; private set; }
        public List<PRCProductOccurrenceReference> RootProductOccurrences { get; private set; }
        public List<uint> FileStructureIndexInModelFile { get; private set; }
        public PRCUserData UserData { get; private set; }

        public PRCFile ParentFile { get; private set; }

        public PRCModelFile() { }

        /// <summary>
        /// Builds a new model file. Its base block carries a reserved attribute holding the
        /// authoring version as an integer value with a null key. It starts with the unit flag set,
        /// empty root lists and empty user data.
        /// </summary>
        public PRCModelFile(PRCFile pFile)
        {
            ParentFile = pFile;
            Base = new PRCContentPRCBase(pFile, false, "PRC file");
            List<Misc.PRCAttribute> attributes = new List<Misc.PRCAttribute>();
            List<Misc.PRCAttributeKeyValue> keyvalues = new List<Misc.PRCAttributeKeyValue>();
            keyvalues.Add(new Misc.PRCAttributeKeyValue((string)null, (int)PRCFile.AUTHORING_VERSION));
            attributes.Add(new Misc.PRCAttribute("__PRC_RESERVED_ATTRIBUTE_PRCInternalVersion", keyvalues));
            Base.AttributeData = new PRCAttributeData(attributes);
            HasUnitsFromCADFile = true;
            UnitsFromCADFile = 0.352777777777778;
            RootProductOccurrences = new List<PRCProductOccurrenceReference>();
            FileStructureIndexInModelFile = new List<uint>();
            UserData = new PRCUserData();
        }

        /// <summary>
        /// The tag, base block and unit flag come first, then the shared count, the references, the
        /// indices and the user data. This is the same order Read uses.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(301u);
            Base.Write(pWriter, false);
            pWriter.WriteBoolean(HasUnitsFromCADFile);

            // The units double follows the flag whether or not the flag is set, as Read expects.
            pWriter.WriteDouble(UnitsFromCADFile);

            pWriter.WriteUnsignedInteger((uint)RootProductOccurrences.Count);

            for (int i = 0; i < RootProductOccurrences.Count; i++)
            {
                RootProductOccurrences[i].Write(pWriter);
            }

            // This loop runs to RootProductOccurrences.Count, so FileStructureIndexInModelFile
            // needs at least that many entries.
            for (int i = 0; i < RootProductOccurrences.Count; i++)
            {
                pWriter.WriteUnsignedInteger(FileStructureIndexInModelFile[i]);
            }

            UserData.Write(pWriter);
        }

        internal static PRCModelFile Read(PRCReader prcReader, PRCFile pFile)
        {
            uint id = prcReader.ReadUnsignedInteger("TypeModelFile");
            if (id != 301u)
            {
                return null;
            }

            prcReader.Indent("ModelFile");
            PRCModelFile retVal = new PRCModelFile();
            retVal.ParentFile = pFile;
            // Reading the base block with false and a null owner matches Base.Write(pWriter,
            // false) in Write.
            retVal.Base = PRCContentPRCBase.Read(prcReader, false, null);
            retVal.HasUnitsFromCADFile = prcReader.ReadBoolean("HasUnitsFromCADFile");

            // The double follows the flag whether or not the flag is set.
            retVal.UnitsFromCADFile = prcReader.ReadDouble("UnitsFromCADFile");
            // The count is cast to int, and a single count drives both loops that follow. Both
            // lists therefore end up the same length after Read.
            int rootProductOccurrencesCount = (int)prcReader.ReadUnsignedInteger("RootProductOccurrencesCount");
            retVal.RootProductOccurrences = new List<PRCProductOccurrenceReference>();
            retVal.FileStructureIndexInModelFile = new List<uint>();

            for (int i = 0; i < rootProductOccurrencesCount; i++)
            {
                retVal.RootProductOccurrences.Add(PRCProductOccurrenceReference.Read(prcReader));
            }

            for (int i = 0; i < rootProductOccurrencesCount; i++)
            {
                retVal.FileStructureIndexInModelFile.Add(prcReader.ReadUnsignedInteger("FileStructureIndexInModelFile[" + i + "]"));
            }

            retVal.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("ModelFile");
            return retVal;
        }

        /// <summary>
        /// Finds the file structure named by reference i's UniqueId, then takes the product
        /// occurrence at that reference's RootIndex in that structure's tree.
        /// </summary>
        public PRCProductOccurrence GetRootProductOccurrence(int i)
        {
            return ParentFile.GetFileStructure(RootProductOccurrences[i].UniqueId).FileStructureTree.ProductOccurrences[RootProductOccurrences[i].RootIndex];
        }

        /// <summary>
        /// Stores the position the new reference is about to take as its file-structure index. The
        /// first call stores 0 and the second stores 1, which keeps both lists in step.
        /// </summary>
        public void AddRootProductOccurrance(PRCProductOccurrenceReference pReference)
        {
            FileStructureIndexInModelFile.Add((uint)RootProductOccurrences.Count);
            RootProductOccurrences.Add(pReference);
        }
    }
}
