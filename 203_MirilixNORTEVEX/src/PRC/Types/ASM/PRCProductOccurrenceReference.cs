using Mirilix.NORTEVEX.PRC.Content.Data;

namespace Mirilix.NORTEVEX.PRC.Types.ASM
{
	/// <summary>
	/// PRCProductOccurrenceReference reference to a PRCProductOccurrence (used by rootProducts in PRCFileStructureTree)
	/// </summary>
	public class PRCProductOccurrenceReference
	{
		/// <summary>
		/// The surrounding PRCFileStructureTree of this product occurrence reference.
		/// </summary>
		private PRCUniqueId uniqueId;

		/// <summary>
		/// The index of this PRCProductOccurrence within the PRCFileStructureTree root product list
		/// </summary>
		private int rootIndex;

		/// <summary>
		/// Indication if this PRCProductOccurrence is active or not
		/// </summary>
		private bool productOccurrenceIsActive;


		#region Properties
		/// <summary>
		/// Gets or sets the surrounding PRCFileStructureTree of this product occurrence reference.
		/// </summary>
		public PRCUniqueId UniqueId
		{
			get { return this.uniqueId; }
			private set { this.uniqueId = value; }
		}

		/// <summary>
		/// Gets or sets the index of this PRCProductOccurrence within the PRCFileStructureTree root product list.
		/// </summary>
		public int RootIndex
		{
			get { return this.rootIndex; }
			private set { this.rootIndex = value; }
		}

		/// <summary>
		/// Gets or sets the indication if this PRCProductOccurrence id active or not.
		/// </summary>
		public bool ProductOccurrenceIsActive
		{
			get { return this.productOccurrenceIsActive; }
			private set { this.productOccurrenceIsActive = value; }
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor of PRCProductOccurrenceReference
		/// </summary>
		public PRCProductOccurrenceReference()
		{
		}

		/// <summary>
		/// Constructor of PRCProductOccurrenceReference
		/// </summary>
		public PRCProductOccurrenceReference(PRCUniqueId pFSID, int pRootIndex, bool pIsActive )
		{
			UniqueId = pFSID;
			RootIndex = pRootIndex;
			ProductOccurrenceIsActive = pIsActive;
		}
		#endregion

		#region Reading and writing
		/// <summary>
		/// Read product occurrence reference
		/// </summary>
		/// <param name="prcReader">the reading stream owned by the file read</param>
		/// <returns>the PRCProductOccurrenceReference read</returns>
		internal static PRCProductOccurrenceReference Read( PRCReader prcReader )
		{
			prcReader.Indent("ProductOccurrenceReference");

			PRCProductOccurrenceReference pPOR = new PRCProductOccurrenceReference();
			pPOR.UniqueId = PRCUniqueId.Read( prcReader );
			// The file stores the root index plus one, so a stored 0 becomes -1 here (no root) and
			// Write adds the one back.
			pPOR.RootIndex = (int)prcReader.ReadUnsignedInteger("RootIndex+1")-1;
			pPOR.ProductOccurrenceIsActive = prcReader.ReadBoolean("IsActive");

			prcReader.Dedent("ProductOccurrenceReference");
			return pPOR;
		}

		/// <summary>
		/// Writes the PRCProductOccurrenceReference to the specified stream.
		/// </summary>
		/// <param name="prcWriter">the writing stream owned by the file to write</param>
		internal void Write(PRCWriter prcWriter)
		{
			UniqueId.Write(prcWriter);
			// This reverses the offset in Read: a RootIndex of 2 is written as 3, and -1 is
			// written as 0.
			prcWriter.WriteUnsignedInteger((uint)(RootIndex+1));
			prcWriter.Write(ProductOccurrenceIsActive);
		}
		#endregion
	}
}
