/*
 * Holds one product occurrence node and reads or writes its record in a fixed field order.
 * Optional blocks sit behind boolean flags (location, entity filter), and counted sections
 * (references, views, display filters, scene parameters) store the count alongside the array. Read
 * fills the fields and links the node to its file structure tree. Write emits the same sequence
 * from the stored counts. GetTransform finds the effective local matrix: it uses the node's own
 * location if present, or else follows GetPrototype, which resolves a prototype occurrence by
 * index in this file structure or in another one found by UUID. GetUniqueIdString serializes
 * identifying values to a buffer and hex-encodes them, and GetInternalName joins that string to
 * the display name.
 */
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types.Markup;
using Mirilix.NORTEVEX.PRC.Types.Graphics;
using Mirilix.NORTEVEX.PRC.Content.General;
using Mirilix.NORTEVEX.PRC.Content.FileStructure;

namespace Mirilix.NORTEVEX.PRC.Types.ASM
{
	/// <summary>
	/// PRCProductOccurrence with array of its children
	/// </summary>
	public class PRCProductOccurrence : PRCDataType
	{
		/// <summary>
		/// Constructor of PRCProductOccurrence
		/// </summary>
		public PRCProductOccurrence() : base(Constants.PRCTypes.PRC_TYPE_ASM_ProductOccurence, true)
		{
			ContentPRCBaseWithGraphics = null;
			ReferencesOfProductOccurrence = null;
			// Behaviour starts at 0, and Location starts as the identity matrix. An occurrence
			// with no location, or with a transform type that Read does not handle, therefore
			// keeps the identity.
			Behaviour = (byte) 0;
			ProductInformation = null;
			HasLocation = false;
			Location = BBMatrix44.Identity;
			
			// Each count starts at zero and each array starts null. Read replaces the arrays with
			// possibly empty arrays.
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


		#region Properties
		public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics
		{
			get { return this.m_oContentPRCBaseWithGraphics; }
			private set { this.m_oContentPRCBaseWithGraphics = value; }
		}

		public PRCReferencesOfProductOccurrence ReferencesOfProductOccurrence
		{
			get { return this.m_oReferencesOfProductOccurrence; }
			private set { this.m_oReferencesOfProductOccurrence = value; }
		}

		/// <summary>
		/// The behaviour of the PRCProductOccurrence
		/// </summary>
		public byte Behaviour
		{
			get { return this.m_bBehaviour; }
			private set { this.m_bBehaviour = value; }
		}

		public PRCProductInformation ProductInformation
		{
			get { return this.m_oProductInformation; }
			private set { this.m_oProductInformation = value; }
		}

		public bool HasLocation
		{
			get { return this.m_bIsLocation; }
			private set { this.m_bIsLocation = value; }
		}

		/// <summary>
		/// a 4x4 matrix representing the local transformation
		/// </summary>
		public BBMatrix44 Location
		{
			get { return this.m_oLocation; }
			private set { this.m_oLocation = value; }
		}

		/// <summary>
		/// number of references to PRCEntities
		/// </summary>
		public uint ReferenceCount
		{
			get { return this.m_uiReferenceCount; }
			private set { this.m_uiReferenceCount = value; }
		}

		/// <summary>
		/// references to PRCEntities
		/// </summary>
		public PRCEntityReference[] References
		{
			get { return this.m_aReferences; }
			private set { this.m_aReferences = value; }
		}

		/// <summary>
		/// annotionations in this ProductOccurrence
		/// </summary>
		public PRCMarkupData MarkupData
		{
			get { return this.m_oMarkupData; }
			private set { this.m_oMarkupData = value; }
		}

		/// <summary>
		/// the number of linked view
		/// </summary>
		public uint ViewCount
		{
			get { return this.m_uiViewCount; }
			private set { this.m_uiViewCount = value; }
		}

		public PRCMarkupView[] Views
		{
			get { return this.m_aViews; }
			private set { this.m_aViews = value; }
		}

		public bool HasEntityFilter
		{
			get { return this.m_bHasEntityFilter; }
			private set { this.m_bHasEntityFilter = value; }
		}

		public PRCFilter EntityFilter
		{
			get { return this.m_oEntityFilter; }
			private set { this.m_oEntityFilter = value; }
		}

		/// <summary>
		/// the number of Filters
		/// </summary>
		public uint DisplayFilterCount
		{
			get { return this.m_uiDisplayFilterCount; }
			private set { this.m_uiDisplayFilterCount = value; }
		}

		public PRCFilter[] DisplayFilters
		{
			get { return this.m_aDisplayFilters; }
			private set { this.m_aDisplayFilters = value; }
		}


		/// <summary>
		/// number of scene parameter classes
		/// </summary>
		public uint SceneDisplayParameterCount
		{
			get { return this.m_uiSceneDisplayParameterCount; }
			private set { this.m_uiSceneDisplayParameterCount = value; }
		}


		public PRCSceneDisplayParameters[] SceneDisplayParameters
		{
			get { return this.m_aSceneDisplayParameters; }
			private set { this.m_aSceneDisplayParameters = value; }
		}

		public PRCUserData UserData
		{
			get { return this.m_oUserData; }
			private set { this.m_oUserData = value; }
		}

		/// <summary>
		/// This is set only by Read, to the tree passed in by the caller.
		/// </summary>
		public PRCFileStructureTree FileStructureTree
		{
			get { return this.m_oFileStructureTree; }
			private set { this.m_oFileStructureTree = value; }
		}


		#region Reading and writing
		/// <summary>
		/// Parse PRCProductOccurrence
		/// </summary>
		/// <param name="prcReader">the reading stream owned by the file read</param>
		/// <param name="pFileStructureTree">the filestructureTree to read</param>
		/// <returns>the PRCProductOccurrence read</returns>
		public static PRCProductOccurrence Read(PRCReader prcReader,PRCFileStructureTree pFileStructureTree)
		{
			// The tag is consumed before the check, so null is returned with the stream already
			// past it.
			uint type = prcReader.ReadUnsignedInteger("TypeProductOccurrence");
			if (type != Constants.PRCTypes.PRC_TYPE_ASM_ProductOccurence)
				return null;

			prcReader.Indent("ProductOccurence");

			PRCProductOccurrence po = new PRCProductOccurrence();
			po.FileStructureTree = pFileStructureTree;
			// Both links are set before the base content is read, because that read receives po
			// itself. FileStructure is taken from the tree, so the two always refer to the same
			// structure after Read.
			po.FileStructure = pFileStructureTree.FileStructure;

			//contentprcbasewithgraphics
			po.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, po.IsReferenceable, po);

			po.ReferencesOfProductOccurrence = PRCReferencesOfProductOccurrence.Read(prcReader);

			//Behavior
			po.Behaviour = prcReader.ReadCharacter("Behavior");

			po.ProductInformation = PRCProductInformation.Read(prcReader);

			// The flag gates the transform block. When it is false, no transform type or matrix
			// follows in the stream.
			po.HasLocation = prcReader.ReadBoolean("HasLocation");
			if (po.HasLocation)
			{
				prcReader.WriteString("POTransform");
				// The transform type selects the parser. Both cartesian and general
				// transformations supply a TransformMatrix, and that matrix is stored in Location.
				// For any other type, Location keeps its identity default.
				uint transformtype = prcReader.ReadUnsignedInteger("xform type");
                switch (transformtype)
                {
                    case Constants.PRCTypes.PRC_TYPE_MISC_CartesianTransformation:
                        PRCTransformation transform = PRCTransformation.Read( prcReader, false );
                        po.Location = transform.TransformMatrix;
                        break;
                    case Constants.PRCTypes.PRC_TYPE_MISC_GeneralTransformation:
                        PRCGeneralTransformation poTransform = PRCGeneralTransformation.Read(prcReader, false);
                        po.Location = poTransform.TransformMatrix;
                        break;

					default:
						prcReader.WriteString("bad xform type");
						break;
				}
			}

			// The count is kept in its own property because Write loops on it. A count of 0 yields
			// an empty array, not null.
			po.ReferenceCount = prcReader.ReadUnsignedInteger("ReferenceCount");
			List<PRCEntityReference> references = new List<PRCEntityReference>();
			for (uint r = 0; r < po.ReferenceCount; r++)
			{
				references.Add(PRCEntityReference.Read(prcReader));
			}
			po.References = references.ToArray();

			//////////////////////////////////////////////////////
			//Annotations and Views
			//////////////////////////////////////////////////////
			po.MarkupData = PRCMarkupData.Read(prcReader);

			// Views follow the markup data. The count is stored and the array is built in the same
			// way as the references.
			po.ViewCount = prcReader.ReadUnsignedInteger("ViewCount");// int32
			List<PRCMarkupView> views = new List<PRCMarkupView>();
			for (uint i = 0; i < po.ViewCount; i++)
			{
				views.Add(PRCMarkupView.Read(prcReader));
			}
			po.Views = views.ToArray();
			//////////////////////////////////////////////////////

			//2nd reference set on this object
			//-> restricted visibility/provisioning/enable of sub entities
			po.HasEntityFilter = prcReader.ReadBoolean("HasEntityFilter");
			// The entity filter is read only when the flag is true. Otherwise EntityFilter stays
			// null.
			if (po.HasEntityFilter)
			{
				po.EntityFilter = PRCFilter.Read(prcReader);
			}

			po.DisplayFilterCount = prcReader.ReadUnsignedInteger("DisplayFilterCount");
			List<PRCFilter> displayFilters = new List<PRCFilter>();
			for (uint i = 0; i < po.DisplayFilterCount; i++)
			{
				displayFilters.Add(PRCFilter.Read(prcReader));
			}
			po.DisplayFilters = displayFilters.ToArray();

			// Scene display parameters are the last counted section before the user data.
			po.SceneDisplayParameterCount = prcReader.ReadUnsignedInteger("SceneDisplayParameterCount");
			List<PRCSceneDisplayParameters> sceneDisplayParameters = new List<PRCSceneDisplayParameters>();
			for (uint i = 0; i < po.SceneDisplayParameterCount; i++)
			{
				sceneDisplayParameters.Add(PRCSceneDisplayParameters.Read(prcReader,true));
			}
			po.SceneDisplayParameters = sceneDisplayParameters.ToArray();

			po.UserData = PRCUserData.Read(prcReader);

			prcReader.Dedent("ProductOccurence");
			return po;
		}
		
		/// <summary>
		/// Write PRCProductOccurrence
		/// </summary>
		/// <param name="prcWriter">the writing stream owned by the file to write</param>
		internal void Write(PRCWriter prcWriter)
		{
			prcWriter.WriteUnsignedInteger(Constants.PRCTypes.PRC_TYPE_ASM_ProductOccurence);
			ContentPRCBaseWithGraphics.Write(prcWriter, IsReferenceable);
			ReferencesOfProductOccurrence.Write(prcWriter);
			// Behaviour goes back out as a single byte, matching the character that Read consumed.
			prcWriter.WriteByte(Behaviour); //Behaviour
			ProductInformation.Write(prcWriter);
			prcWriter.Write(HasLocation);
			// The location is always written through a PRCTransformation built from the stored
			// matrix, whichever transform type was read.
			if (HasLocation)
			{
				PRCTransformation transform = new PRCTransformation(Location);
				transform.Write(prcWriter);
			}
			prcWriter.WriteUnsignedInteger(ReferenceCount);
			// Each loop is bounded by the stored count, not by the array length. The count must
			// not exceed the array length, or the indexing throws.
			for (int i = 0; i < ReferenceCount; i++)
			{
				References[i].Write(prcWriter);
			}
			MarkupData.Write(prcWriter);
			prcWriter.WriteUnsignedInteger(ViewCount);
			for (int i = 0; i < ViewCount; i++)
			{
				Views[i].Write(prcWriter);
			}
			prcWriter.Write(HasEntityFilter);
			// The entity filter is written only under its flag, matching Read, so the flag and the
			// filter must agree.
			if (HasEntityFilter)
				EntityFilter.Write(prcWriter);
			prcWriter.WriteUnsignedInteger(DisplayFilterCount);
			for (int i = 0; i < DisplayFilterCount; i++)
			{
				DisplayFilters[i].Write(prcWriter);
			}
			prcWriter.WriteUnsignedInteger(SceneDisplayParameterCount);
			for (int i = 0; i < SceneDisplayParameterCount; i++)
			{
				SceneDisplayParameters[i].Write(prcWriter);
			}
			UserData.Write(prcWriter);
		}


		#endregion

		
		public string GetName()
		{
			// A null name falls back to "node". An empty string is returned unchanged.
			string sName = ContentPRCBaseWithGraphics.ContentPRCBase.Name;

			if (sName == null)
				sName = "node";

			return sName;
		}

		public string GetInternalName()
		{
			// For example, the name "Bolt" and an id string "0a1b" give "Bolt.0a1b".
			return GetName() + "." + GetUniqueIdString();
		}
			
		
		/// <summary>
		/// Calculation of an unique work name for the object
		/// </summary>
		/// <returns> unique work name</returns>
	    public string GetUniqueIdString()
	    {
		    // The file structure ID, the product occurrence type tag and the unique identifier are
		    // written into an in-memory buffer, in that order. The resulting bytes then become the
		    // id string.
		    MemoryStream memoryStream = new MemoryStream();
		    PRCWriter testPrcWriter = new PRCWriter(memoryStream);
		    this.FileStructure.FileStructureHeader.FileStructureID.Write(testPrcWriter);
			testPrcWriter.WriteUnsignedInteger(Constants.PRCTypes.PRC_TYPE_ASM_ProductOccurence);
		    testPrcWriter.WriteUnsignedInteger(this.ContentPRCBaseWithGraphics.ContentPRCBase.PRCUniqueIdentifier);
		    // The writer is closed before the bytes are taken. MemoryStream.ToArray still returns
		    // the contents after the stream is closed.
		    testPrcWriter.Close();
		    byte[] bufferByte = memoryStream.ToArray();
		    string bufferString = "";
		    // Each byte becomes two lowercase hex digits; for example, 10 gives "0a" and 255 gives
		    // "ff". The string is therefore twice as long as ByteCount.
		    for (int i =0;i< testPrcWriter.ByteCount; i++)
		    {
			    bufferString += bufferByte[i].ToString("x2");
		    }
		    return bufferString;
	    }


		/// <summary>
		/// Returns only a single local matrix, not a product of matrices. For example, if this node
		/// has no location, its prototype B has none, and B's prototype has matrix M, the result is
		/// M. If no node in that chain has a location, the result is identity.
		/// </summary>
		public BBMatrix44 GetTransform() {
		    if( this.HasLocation )
		        return this.Location;

		    PRCProductOccurrence potoProto = this.GetPrototype();
		    if( potoProto != null )
		        return potoProto.GetTransform();

			return BBMatrix44.Identity;
		}


		public PRCProductOccurrence GetPrototype()
		{
			PRCProductOccurrence potoProto = null;
			// An IndexPrototype of -1 means there is no prototype, and the method returns null.
			if (this.ReferencesOfProductOccurrence.IndexPrototype != -1)
   			{
				if (this.ReferencesOfProductOccurrence.PrototypeInSameFileStructure)
                {
                    // For a prototype in the same file structure, the index selects from this file
                    // structure's tree of product occurrences.
                    potoProto = this.FileStructure.FileStructureTree.ProductOccurrences[this.ReferencesOfProductOccurrence.IndexPrototype];
                }
                else
                {
                    // Otherwise the other file structure is found by UUID through the parent file,
                    // and the same index selects from its tree. The result stays null when that
                    // tree is null.
                    PRCFileStructure filestructureOtherFile = this.FileStructure.ParentFile.GetFileStructure(this.ReferencesOfProductOccurrence.m_oPrototypeUUID);
                    if( filestructureOtherFile.FileStructureTree != null )
                        potoProto = filestructureOtherFile.FileStructureTree.ProductOccurrences[this.ReferencesOfProductOccurrence.IndexPrototype];
                }
			}
            return potoProto;
		}
		#endregion

		#region Private members
		private PRCContentPRCBaseWithGraphics m_oContentPRCBaseWithGraphics;

		private PRCReferencesOfProductOccurrence m_oReferencesOfProductOccurrence;

		private byte m_bBehaviour;

		private PRCProductInformation m_oProductInformation;
		
		/// <summary>
		/// --true if this product has a specified location
		/// </summary>
		private bool m_bIsLocation;

		/// <summary>
		/// a 4x4 matrix representing the local transformation
		/// </summary>
		private BBMatrix44 m_oLocation;

		/// <summary>
		/// [... name="ReferenceCount"] unsigned int32
		/// </summary>
		private uint m_uiReferenceCount;

		private PRCEntityReference[] m_aReferences;

		private PRCMarkupData m_oMarkupData;

		private uint m_uiViewCount;

		private PRCMarkupView[] m_aViews;

		/// <summary>
		/// Indicates of the following EntityFilter is present
		/// </summary>
		private bool m_bHasEntityFilter;

		private PRCFilter m_oEntityFilter;
		
		/// <summary>
		/// [... name="DisplayFilterCount"] unsigned int32
		/// </summary>
		private uint m_uiDisplayFilterCount;

		private PRCFilter[] m_aDisplayFilters;

		/// <summary>
		/// [Format_PRC_15321.pdf, Page 630]
		/// [... name="SceneDisplayParameterCount"] unsigned int32
		/// </summary>
		private uint m_uiSceneDisplayParameterCount;

		private PRCSceneDisplayParameters[] m_aSceneDisplayParameters;

		private PRCUserData m_oUserData;

		private PRCFileStructureTree m_oFileStructureTree;
		#endregion
	}
}
