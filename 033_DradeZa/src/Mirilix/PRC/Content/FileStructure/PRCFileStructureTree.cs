/*
 * Holds the file-structure tree section of a PRC file: a base content block, part definitions,
 * product occurrences, internal data and user data. Read and Write handle these in the same fixed
 * order: a type marker of 304, the base content, a count and then each part definition, a count
 * and then each product occurrence, and finally internal data and user data. The mesh and lines
 * constructors build a tree holding one product occurrence that is given this tree. Part
 * definitions start empty and are appended with AddPartDefinition, which returns the list position
 * of the new entry.
 */
using System;
using System.Collections.Generic;
using System.Security;

using DradeZa;
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.ASM;
using Part3DMesh = DradeZa.PDFGraphics3D.Part3DMesh;
using Part3DLines = DradeZa.PDFGraphics3D.Part3DLines;


namespace Mirilix.PRC.Content.FileStructure
{
	public class PRCFileStructureTree : PRCDataType
	{
		private PRCContentPRCBase m_ContentPRCBase;
		private List<PRCPartDefinition> m_PartDefinitions;
		private List<PRCProductOccurrence> m_ProductOccurrences;
		private PRCFileStructureInternalData m_FileStructureInternalData;
		private PRCUserData m_UserData;
		public PRCContentPRCBase ContentPRCBase
		{
			get { return m_ContentPRCBase; }
			private set { m_ContentPRCBase = value; }
		}
		public UInt32 PartDefinitionCount
		{
			// The count properties read the list directly, so PartDefinitions and
			// ProductOccurrences must be set; the parameterless constructor leaves both null until
			// Read assigns them.
			get { return (UInt32)this.PartDefinitions.Count; }
		}
		public List<PRCPartDefinition> PartDefinitions
		{
			get { return m_PartDefinitions; }
			private set { m_PartDefinitions = value; }
		}
		public UInt32 ProductOccurrenceCount
		{
			get { return (UInt32)this.ProductOccurrences.Count; }
		}
		public List<PRCProductOccurrence> ProductOccurrences
		{
			get { return m_ProductOccurrences; }
			private set { m_ProductOccurrences = value; }
		}
		public PRCFileStructureInternalData FileStructureInternalData
		{
			get { return m_FileStructureInternalData; }
			private set { m_FileStructureInternalData = value; }
		}
		public PRCUserData UserData
		{
			get { return m_UserData; }
			private set { m_UserData = value; }
		}
		public PRCFileStructureTree()
			: base(304, false)
		{
			this.ContentPRCBase = null;
			this.PartDefinitions = null;
			this.ProductOccurrences = null;
			this.FileStructureInternalData = null;
			this.UserData = null;
		}
		public PRCFileStructureTree(PRCFileStructure pFileStructure, Part3DMesh pMesh, uint pMeshType)
		{
			this.FileStructure = pFileStructure;

			this.ContentPRCBase = new PRCContentPRCBase(pFileStructure.ParentFile, IsReferenceable, null);
			this.PartDefinitions = new List<PRCPartDefinition>(1);
			this.ProductOccurrences = new List<PRCProductOccurrence>(5);
			// The occurrence receives this tree, not the file structure, so it can reach the tree
			// it belongs to.
			this.ProductOccurrences.Add(new PRCProductOccurrence(this, pMesh, pMeshType));
			this.FileStructureInternalData = new PRCFileStructureInternalData(pFileStructure.ParentFile, 1);
			this.UserData = new PRCUserData();
		}
		public PRCFileStructureTree(PRCFileStructure pFileStructure, Part3DLines pLines)
		{
			this.FileStructure = pFileStructure;

			this.ContentPRCBase = new PRCContentPRCBase(pFileStructure.ParentFile, IsReferenceable, null);
			this.PartDefinitions = new List<PRCPartDefinition>(1);
			this.ProductOccurrences = new List<PRCProductOccurrence>(5);
			this.ProductOccurrences.Add(new PRCProductOccurrence(this, pLines));
			this.FileStructureInternalData = new PRCFileStructureInternalData(pFileStructure.ParentFile, 1);
			this.UserData = new PRCUserData();
		}
		public static PRCFileStructureTree Read(PRCReader prcReader, PRCFileStructure pFileStructure, ref bool pLoadCancelled)
		{
			// Our marker for a deserialized tree
			uint uiType = prcReader.ReadUnsignedInteger(null);
			// Any other marker returns null after consuming only that one integer.
			if (uiType != 304) return null;
			
			prcReader.WriteString("");
			// This Indent is paired with the Dedent just before the normal return.
			prcReader.Indent("FileStructureTree");
	        
			PRCFileStructureTree tree = new PRCFileStructureTree();
			tree.FileStructure = pFileStructure;
			// The tree is passed in so the base content is created with this tree as its owner.
			tree.ContentPRCBase = PRCContentPRCBase.Read(prcReader, tree.IsReferenceable, tree);

			UInt32 uiPartDefinitionCount = prcReader.ReadUnsignedInteger("PartDefinitionCount");
			tree.PartDefinitions = new List<PRCPartDefinition>();
			for (int i = 0; i < uiPartDefinitionCount; i++)
			{
				// If load was cancelled, stop loading
				if (pLoadCancelled) return null;
				prcReader.WriteString("PartDefinition " + i);
				tree.PartDefinitions.Add(PRCPartDefinition.Read(prcReader,pFileStructure));
			}

			UInt32 uiProductOccurrenceCount = prcReader.ReadUnsignedInteger("ProductOccurrenceCount");
			tree.ProductOccurrences = new List<PRCProductOccurrence>();
			for (int i = 0; i < uiProductOccurrenceCount; i++)
			{
				// If load was cancelled, stop loading
				if (pLoadCancelled) return null;
				try
				{
					prcReader.WriteString("ProductOccurrence " + i);
					tree.ProductOccurrences.Add(PRCProductOccurrence.Read(prcReader, tree));
				}
				catch (Exception e)
				{
					Console.WriteLine("failed to read product occurrence " + i + ": " + e.Message);
					// An end-of-stream during occurrence i keeps occurrences 0 to i-1 and goes on
					// to read internal data; any other exception is logged and then rethrown by
					// throw; with its original stack trace.
					if (e is System.IO.EndOfStreamException) break;	// we reached the end of the stream
					throw;
				}
			}

			tree.FileStructureInternalData = PRCFileStructureInternalData.Read(prcReader);
			tree.UserData = PRCUserData.Read(prcReader);

			prcReader.Dedent("FileStructureTree");

			return tree;
		}
		internal void Write(PRCWriter pWriter)
		{
			// Write the type ID marker
			pWriter.WriteUnsignedInteger(304);

			// Counts come before their items, so Read can only parse the output if this order
			// matches its own exactly.
			this.ContentPRCBase.Write(pWriter, this.IsReferenceable);

			// The count is taken from the list itself, so it always equals the number of items
			// written below.
			pWriter.WriteUnsignedInteger(this.PartDefinitionCount);
			foreach (PRCPartDefinition partDefinition in this.PartDefinitions)
			{
				partDefinition.Write(pWriter);
			}

			pWriter.WriteUnsignedInteger(this.ProductOccurrenceCount);
			foreach (PRCProductOccurrence prodOccurrence in this.ProductOccurrences)
			{
				prodOccurrence.Write(pWriter);
			}

			this.FileStructureInternalData.Write(pWriter);
			this.UserData.Write(pWriter);
		}

		internal int AddPartDefinition(Part3DMesh pMesh, uint pMeshType)
		{
			// The index is the count before Add; with two existing definitions, the new one gets
			// index 2.
			int pIndex = this.PartDefinitions.Count;
			this.PartDefinitions.Add(new PRCPartDefinition(this.FileStructure,pMesh, pMeshType));

			return pIndex;
		}
		internal int AddPartDefinition(Part3DLines pLines)
		{
			int pIndex = this.PartDefinitions.Count;
			this.PartDefinitions.Add(new PRCPartDefinition(this.FileStructure, pLines));

			return pIndex;
		}
	}
}
