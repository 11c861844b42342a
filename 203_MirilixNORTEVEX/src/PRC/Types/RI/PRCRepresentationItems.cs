using Mirilix.NORTEVEX.PRC.Content;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.NORTEVEX.PRC.Types.Geometry;
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.RI
{
	public class PRCPointSet : APRCRepresentationItem
	{
		/// <summary>
		/// Gets or sets the point count.
		/// </summary>
		/// <value>
		/// The point count.
		/// </value>
		public uint PointCount
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the points.
		/// </summary>
		/// <value>
		/// The points.
		/// </value>
		public BBVector3[] Points
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the user data.
		/// </summary>
		/// <value>
		/// The user data.
		/// </value>
		public PRCUserData UserData
		{
			get;
			private set;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="PRCPointSet"/> class.
		/// </summary>
		public PRCPointSet()
			: base((uint)Type.RI_POINT_SET)
		{
			this.PointCount = 0;
			this.Points = null;
			this.UserData = null;
		}

		/// <summary>
		/// Reads the specified pr c reader.
		/// </summary>
		/// <param name="pPRCReader">The pr c reader.</param>
		/// <param name="pReadType">if set to <c>true</c> [read type].</param>
		/// <returns>PRCPointSet.</returns>
		internal static PRCPointSet Read(PRCReader pPRCReader, bool pReadType = true)
		{
			if (pReadType && pPRCReader.ReadUnsignedInteger() != (uint)Type.RI_POINT_SET)
			{
				return null;
			}

			var l_oPointSet = new PRCPointSet();
			l_oPointSet.ReadBase(pPRCReader);
			l_oPointSet.PointCount = pPRCReader.ReadUnsignedInteger();

			var l_oPoints = new List<BBVector3>();
			for (uint i = 0; i < l_oPointSet.PointCount; i++)
			{
				l_oPoints.Add(pPRCReader.ReadPoint3D());
			}
			l_oPointSet.Points = l_oPoints.ToArray();

			l_oPointSet.UserData = PRCUserData.Read(pPRCReader);
			return l_oPointSet;
		}

		internal override void Write(PRCWriter pWriter)
		{
			throw new NotImplementedException();
		}
	}
	public class PRCPolyCyrariaModel : APRCRepresentationItem
	{
		/// <summary>
		/// Gets or sets a value indicating whether this instance has closed tesselation.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance has closed tesselation; otherwise, <c>false</c>.
		/// </value>
		public bool HasClosedTesselation
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the user data.
		/// </summary>
		/// <value>
		/// The user data.
		/// </value>
		public PRCUserData UserData
		{
			get;
			private set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PRCPolyCyrariaModel"/> class.
		/// </summary>
		public PRCPolyCyrariaModel() : base((uint)Type.RI_POLY_CYRARIA_MODEL)
		{
			this.HasClosedTesselation = false;
			this.UserData = null;
		}

		/// <summary>
		/// Reads the specified pr c reader.
		/// </summary>
		/// <param name="pPRCReader">The pr c reader.</param>
		/// <param name="pFileStructure">The p file structure.</param>
		/// <param name="pReadType">if set to <c>true</c> [read type].</param>
		/// <returns>PRCPolyCyrariaModel.</returns>
		internal static PRCPolyCyrariaModel Read(PRCReader pPRCReader, PRCFileStructure pFileStructure, bool pReadType = true)
		{
			if (pReadType && pPRCReader.ReadUnsignedInteger() != (uint)Type.RI_POLY_CYRARIA_MODEL)
			{
				return null;
			}

			pPRCReader.Indent("PolyCyrariaModel");
			var l_oPolyCyrariaModel = new PRCPolyCyrariaModel();
			l_oPolyCyrariaModel.FileStructure = pFileStructure;
			l_oPolyCyrariaModel.ReadBase(pPRCReader);
			l_oPolyCyrariaModel.HasClosedTesselation = pPRCReader.ReadBoolean("HasClosedTessellation");
			l_oPolyCyrariaModel.UserData = PRCUserData.Read(pPRCReader);
			pPRCReader.Dedent("PolyCyrariaModel");
			return l_oPolyCyrariaModel;
		}

		internal override void Write(PRCWriter pWriter)
		{
			pWriter.WriteUnsignedInteger((uint)Type.RI_POLY_CYRARIA_MODEL);
			WriteBase(pWriter);
			pWriter.WriteBoolean(HasClosedTesselation);
			UserData.Write(pWriter);
		}
	}
	public class PRCPolyWire : APRCRepresentationItem
	{
		/// <summary>
		/// Gets or sets the user data.
		/// </summary>
		/// <value>
		/// The user data.
		/// </value>
		public PRCUserData UserData
		{
			get;
			private set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PRCPolyWire"/> class.
		/// </summary>
		public PRCPolyWire()
			: base((uint)Type.RI_POLYWIRE)
		{
			this.UserData = null;
		}

		/// <summary>
		/// Reads the specified pr c reader.
		/// </summary>
		/// <param name="pPRCReader">The pr c reader.</param>
		/// <param name="pReadType">if set to <c>true</c> [read type].</param>
		/// <returns>PRCPolyWire.</returns>
		internal static PRCPolyWire Read(PRCReader pPRCReader, bool pReadType = true)
		{
			if (pReadType && pPRCReader.ReadUnsignedInteger() != (uint)Type.RI_POLYWIRE)
			{
				return null;
			}

			pPRCReader.Indent("PolyWire");

			var l_oPolyWire = new PRCPolyWire();
			l_oPolyWire.ReadBase(pPRCReader);
			l_oPolyWire.UserData = PRCUserData.Read(pPRCReader);
			pPRCReader.Dedent("PolyWire");
			return l_oPolyWire;
		}

		internal override void Write(PRCWriter pWriter)
		{
			pWriter.WriteUnsignedInteger((uint)Type.RI_POLYWIRE);
			WriteBase(pWriter);
			UserData.Write(pWriter);
		}
	}
	public class PRCSet : APRCRepresentationItem
	{
		/// <summary>
		/// Gets or sets the item count.
		/// </summary>
		/// <value>
		/// The item count.
		/// </value>
		public uint ItemCount
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the items.
		/// </summary>
		/// <value>
		/// The items.
		/// </value>
		public APRCRepresentationItem[] Items
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the user data.
		/// </summary>
		/// <value>
		/// The user data.
		/// </value>
		public PRCUserData UserData
		{
			get;
			private set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PRCSet"/> class.
		/// </summary>
		public PRCSet()
			: base((uint)Type.RI_SET)
		{
			this.ItemCount = 0;
			this.Items = null;
			this.UserData = null;
		}

		/// <summary>
		/// Reads the specified pr c reader.
		/// </summary>
		/// <param name="pPRCReader">The pr c reader.</param>
		/// <param name="pFileStructure">The p file structure.</param>
		/// <param name="pReadType">if set to <c>true</c> [read type].</param>
		/// <returns>PRCSet.</returns>
		internal static PRCSet Read(PRCReader pPRCReader, PRCFileStructure pFileStructure, bool pReadType = true)
		{
			if (pReadType && pPRCReader.ReadUnsignedInteger() != (uint)Type.RI_SET)
			{
				return null;
			}

			pPRCReader.Indent("Set");
			var l_oSet = new PRCSet();
			l_oSet.FileStructure = pFileStructure;
			l_oSet.ReadBase(pPRCReader);
			l_oSet.ItemCount = pPRCReader.ReadUnsignedInteger("ItemCount");

			var l_oItems = new List<APRCRepresentationItem>();
			for (uint l_iIndex = 0; l_iIndex < l_oSet.ItemCount; l_iIndex++)
			{
				l_oItems.Add(APRCRepresentationItem.Read(pPRCReader, pFileStructure));
			}
			l_oSet.Items = l_oItems.ToArray();

			l_oSet.UserData = PRCUserData.Read(pPRCReader);
			pPRCReader.Dedent("Set");
			return l_oSet;
		}

		internal override void Write(PRCWriter pWriter)
		{
			throw new NotImplementedException();
		}
	}
}
