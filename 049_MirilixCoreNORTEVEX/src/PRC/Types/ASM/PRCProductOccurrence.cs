/*
 * Reads and writes a PRC product occurrence, an assembly node, and resolves its transform through
 * a chain of prototypes. Read accepts the tag 0x136, which is 310 and the same value Write emits.
 * It then reads base content, references, behaviour, product information, an optional location,
 * entity references, markup, views, an optional entity filter, display filters, scene display
 * parameters and user data. Each repeated field has a separately stored count, and Write loops on
 * those counts. GetPrototype finds the node's prototype either in the same file structure or, by
 * UUID, in another structure of the parent file. GetTransform walks that chain.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.ASM
{
    [System.Diagnostics.DebuggerDisplay("PO: {ContentPRCBaseWithGraphics.ContentPRCBase.Name}")]
    public class PRCProductOccurrence : PRCDataType
    {
        // Name: PRC_TYPE_ASM_ProductOccurrence
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics { get; private set; }
        public PRCReferencesOfProductOccurrence ReferencesOfProductOccurrence { get; private set; }
        public byte Behaviour { get; private set; }
        public PRCProductInformation ProductInformation { get; private set; }

        public bool HasLocation { get; private set; }
        public BBMatrix44 Location { get; private set; }

        public uint ReferenceCount { get; private set; }
        public Misc.PRCEntityReference[] References { get; private set; }

        public PRCMarkupData MarkupData { get; private set; }

        public uint ViewCount { get; private set; }
        public Markup.PRCMarkupView[] Views { get; private set; }

        public bool HasEntityFilter { get; private set; }
        public PRCFilter EntityFilter { get; private set; }
        public uint DisplayFilterCount { get; private set; }
        public PRCFilter[] DisplayFilters { get; private set; }

        public uint SceneDisplayParameterCount { get; private set; }
        public Graphics.PRCSceneDisplayParameters[] SceneDisplayParameters { get; private set; }

        public PRCUserData UserData { get; private set; }

        public Content.FileStructure.PRCFileStructureTree FileStructureTree { get; private set; }

        public PRCProductOccurrence() : base(310u, true)
        {
            ContentPRCBaseWithGraphics = null;
            ReferencesOfProductOccurrence = null;
            Behaviour = 0;
            ProductInformation = null;

            HasLocation = false;
            Location = BBMatrix44.Identity;

            ReferenceCount = 0;
            References = null;

            MarkupData = null;

            ViewCount = 0;
            Views = null;

            HasEntityFilter = false;
            EntityFilter = null;
            DisplayFilterCount = 0;
            DisplayFilters = null;

            SceneDisplayParameterCount = 0;
            SceneDisplayParameters = null;

            UserData = null;
        }

        /// <summary>
        /// Returns null on a wrong tag. The tree and its file structure are attached before any
        /// nested data is read, so GetPrototype and GetUniqueIdString can use them later.
        /// </summary>
        public static PRCProductOccurrence Read(PRCReader prcReader, Content.FileStructure.PRCFileStructureTree pFileStructureTree)
        {
            uint id = prcReader.ReadUnsignedInteger("TypeProductOccurrence");
            if (id != 0x136/* PRC_TYPE_ASM_ProductOccurrence*/)
            {
                return null;
            }

            prcReader.Indent("ProductOccurence");
            PRCProductOccurrence retVal = new PRCProductOccurrence();
            retVal.FileStructureTree = pFileStructureTree;
            retVal.FileStructure = pFileStructureTree.FileStructure;

            retVal.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, retVal.IsReferenceable, retVal);
            retVal.ReferencesOfProductOccurrence = PRCReferencesOfProductOccurrence.Read(prcReader);
            retVal.Behaviour = prcReader.ReadCharacter("Behavior");
            retVal.ProductInformation = PRCProductInformation.Read(prcReader);

            retVal.HasLocation = prcReader.ReadBoolean("HasLocation");
            // Only a location of type 0xCA or 0xCF sets Location. Any other type, or a false flag,
            // leaves the identity matrix set by the constructor.
            if (retVal.HasLocation)
            {
                prcReader.WriteString("POTransform");
                switch (prcReader.ReadUnsignedInteger("xform type"))
                {
                    case 0xCA: // PRC_TYPE_ASM_Tra
                        retVal.Location = PRC.Types.Misc.PRCTransformation.Read(prcReader, false).TransformMatrix;
                        break;
                    case 0xCF: // PRC_TYPE_ASM_TraW
                        retVal.Location = PRC.Types.Misc.PRCGeneralTransformation.Read(prcReader, false).TransformMatrix;
                        break;
                    default:
                        prcReader.WriteString("bad xform type");
                        break;
                }
            }

            // A count of zero produces an empty array rather than null. The views, display filters
            // and scene parameters below follow the same rule.
            retVal.ReferenceCount = prcReader.ReadUnsignedInteger("ReferenceCount");
            var references = new List<PRC.Types.Misc.PRCEntityReference>();
            for (int i = 0; i < retVal.ReferenceCount; i++)
            {
                references.Add(PRC.Types.Misc.PRCEntityReference.Read(prcReader));
            }
            retVal.References = references.ToArray();

            retVal.MarkupData = PRCMarkupData.Read(prcReader);

            retVal.ViewCount = prcReader.ReadUnsignedInteger("ViewCount");
            var views = new List<PRC.Types.Markup.PRCMarkupView>();
            for (int i = 0; i < retVal.ViewCount; i++)
            {
                views.Add(PRC.Types.Markup.PRCMarkupView.Read(prcReader));
            }
            retVal.Views = views.ToArray();

            // The entity filter is only present in the stream when the flag is set. Otherwise
            // EntityFilter stays null.
            retVal.HasEntityFilter = prcReader.ReadBoolean("HasEntityFilter");
            if (retVal.HasEntityFilter)
            {
                retVal.EntityFilter = PRCFilter.Read(prcReader);
            }
            retVal.DisplayFilterCount = prcReader.ReadUnsignedInteger("DisplayFilterCount");
            var displayFilters = new List<PRCFilter>();
            for (int i = 0; i < retVal.DisplayFilterCount; i++)
            {
                displayFilters.Add(PRCFilter.Read(prcReader));
            }
            retVal.DisplayFilters = displayFilters.ToArray();

            retVal.SceneDisplayParameterCount = prcReader.ReadUnsignedInteger("SceneDisplayParameterCount");
            var sceneDisplayParameters = new List<PRC.Types.Graphics.PRCSceneDisplayParameters>();
            for (int i = 0; i < retVal.SceneDisplayParameterCount; i++)
            {
                sceneDisplayParameters.Add(PRC.Types.Graphics.PRCSceneDisplayParameters.Read(prcReader, true));
            }
            retVal.SceneDisplayParameters = sceneDisplayParameters.ToArray();

            retVal.UserData = PRC.Types.PRCUserData.Read(prcReader);

            prcReader.Dedent("ProductOccurence");
            return retVal;
        }

        /// <summary>
        /// Write loops on the stored count fields, not on the array lengths, so each array must
        /// hold at least its count. The location is always written as a PRCTransformation built
        /// from the Location matrix.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(310u);

            ContentPRCBaseWithGraphics.Write(pWriter, IsReferenceable);
            ReferencesOfProductOccurrence.Write(pWriter);
            // Read gets this value with ReadCharacter, and here it is written back as a single
            // byte.
            pWriter.WriteByte(Behaviour);
            ProductInformation.Write(pWriter);

            pWriter.WriteBoolean(HasLocation);
            if (HasLocation)
            {
                new Misc.PRCTransformation(Location).Write(pWriter);
            }

            pWriter.WriteUnsignedInteger(ReferenceCount);

            for (int i = 0; i < ReferenceCount; i++)
            {
                References[i].Write(pWriter);
            }

            MarkupData.Write(pWriter);

            pWriter.WriteUnsignedInteger(ViewCount);

            for (int i = 0; i < ViewCount; i++)
            {
                Views[i].Write(pWriter);
            }

            pWriter.WriteBoolean(HasEntityFilter);
            if (HasEntityFilter)
            {
                EntityFilter.Write(pWriter);
            }

            pWriter.WriteUnsignedInteger(DisplayFilterCount);

            for (int i = 0; i < DisplayFilterCount; i++)
            {
                DisplayFilters[i].Write(pWriter);
            }
            pWriter.WriteUnsignedInteger(SceneDisplayParameterCount);

            for (int i = 0; i < SceneDisplayParameterCount; i++)
            {
                SceneDisplayParameters[i].Write(pWriter);
            }

            UserData.Write(pWriter);
        }

        /// <summary>
        /// Falls back to "node" when the base content has no name, so callers never receive null.
        /// </summary>
        public string GetName()
        {
            var retVal = ContentPRCBaseWithGraphics.ContentPRCBase.Name;

            if (retVal == null)
            {
                retVal = "node";
            }

            return retVal;
        }

        /// <summary>
        /// Joins the display name and the unique-id string with a dot. For example, a node named
        /// "Bolt" gives "Bolt." followed by its id string.
        /// </summary>
        public string GetInternalName()
        {
            return GetName() + "." + GetUniqueIdString();
        }

        public string GetUniqueIdString()
        {
            // Builds the id from three values: the file structure's ID, this object's Type and the
            // identifier in its base content.
            return GetUniqueIdString(FileStructure.FileStructureHeader.FileStructureID, this.Type, ContentPRCBaseWithGraphics.ContentPRCBase.PRCUniqueIdentifier);
        }

        /// <summary>
        /// Returns the first location found along the prototype chain, not a product of the
        /// matrices. A node with no location asks its prototype, that prototype may ask its own,
        /// and a chain that ends without any location gives the identity matrix.
        /// </summary>
        public BBMatrix44 GetTransform()
        {
            if (this.HasLocation)
            {
                return Location;
            }
            else
            {
                var prototype = GetPrototype();
                if(prototype != null)
                {
                    return prototype.GetTransform();
                }
            }
            return BBMatrix44.Identity;
        }

        /// <summary>
        /// An IndexPrototype of -1 means there is no prototype, and the method returns null.
        /// </summary>
        public PRCProductOccurrence GetPrototype()
        {
            PRCProductOccurrence retVal = null;
            if(ReferencesOfProductOccurrence.IndexPrototype != -1)
            {
                if(ReferencesOfProductOccurrence.PrototypeInSameFileStructure)
                {
                    retVal = this.FileStructure.FileStructureTree.ProductOccurrences[ReferencesOfProductOccurrence.IndexPrototype];
                }
                else
                {
                    // For a prototype in another file structure, the structure is looked up by
                    // UUID in the parent file. When that structure has no tree, the method returns
                    // null.
                    var pfs = this.FileStructure.ParentFile.GetFileStructure(ReferencesOfProductOccurrence.m_oPrototypeUUID);
                    if(pfs.FileStructureTree != null)
                    {
                        retVal = pfs.FileStructureTree.ProductOccurrences[ReferencesOfProductOccurrence.IndexPrototype];
                    }
                }
            }
            return retVal;
        }
    }
}
