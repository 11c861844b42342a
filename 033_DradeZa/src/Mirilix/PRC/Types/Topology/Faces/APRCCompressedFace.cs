/*
 * Base type for the faces of a compressed shell. It reads a face type code from the stream and
 * hands off to the reader for that face kind, and each of those readers builds a face bound to its
 * shell. Subclasses turn themselves into triangles through AddToMesh and keep a per-kind sequence
 * number in m_iCount. The constants hold both the face type codes and the curve type codes, which
 * reuse the same numbers, so a code only has meaning once you know whether a face or a curve is
 * being read.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC;
using SlimDX.Direct3D9;

namespace Mirilix.PRC.Types.Topology.Faces
{
	/// <summary>
	/// Corresponds to the class defined in the PRC specs
	/// </summary>
	public abstract class APRCCompressedFace
	{
		public bool IsIsoFace { get; private set; }

		public uint Type { get; private set; }

		public PRCCompressedShell Shell { get; protected set; }

		/// <summary>
		/// Initializes the CompressedFace
		/// </summary>
		/// <param name="pType">Type</param>
		public APRCCompressedFace(uint pType, PRCCompressedShell pShell)
		{
			this.Shell = pShell;
			this.Type = pType;
			// Only codes 2 to 7, IsoPlane through IsoNurbs, count as iso faces; for example,
			// AnaPlane (8) gives false.
			if (Type > 1 && Type < 8)
			{
				IsIsoFace = true;
			}
			else
			{
				IsIsoFace = false;
			}
		}

		internal static APRCCompressedFace ReadCompressedFace(PRCReader pPRCReader, PRCCompressedShell pShell)
		{
			// The type code is consumed here, so every face reader below is called with pReadType
			// false to stop it from reading a second code.
			uint id = pPRCReader.ReadCompressedEntityType();
			switch (id)
			{
				case IsoPlane:
                    return PRCIsoPlane.ReadCompressedIsoPlane(pPRCReader, pShell, false);

				case IsoCylinder:
					return PRCIsoCylinder.ReadIsoCylinder(pPRCReader, pShell, false);

				case IsoTorus:
					return PRCIsoTorus.ReadIsoTorus(pPRCReader, pShell, false);

				case IsoSphere:
					return PRCIsoSphere.ReadIsoSphere(pPRCReader, pShell, false);

				case IsoCone:
					return PRCIsoCone.ReadIsoCone(pPRCReader, pShell, false);

				case AnaPlane:
					return PRCAnaPlane.ReadCompressedAnaPlane(pPRCReader, pShell, false);

				case AnaCylinder:
					return PRCAnaCylinder.ReadCompressedAnaCylinder(pPRCReader, pShell, false);

				case AnaTorus:
					return PRCAnaTorus.ReadCompressedAnaTorus(pPRCReader, pShell, false);

				case AnaSphere:
					return PRCAnaSphere.ReadCompressedAnaSphere(pPRCReader, pShell, false);

				case AnaCone:
					return PRCAnaCone.ReadCompressedAnaCone(pPRCReader, pShell, false);

				case AnaGenericFace:
					return PRCAnaGenericFace.ReadCompressedAnaGenericFace(pPRCReader, pShell, false);

				case IsoNurbs:
					return PRCIsoNurbs.ReadIsoNurbs(pPRCReader, pShell, false);
				case AnaNurbs:
					return PRCAnaNurbs.ReadCompressedAnaNurbs(pPRCReader, pShell, false);
				default:
					// An unknown code is logged and yields null without reading any face body, so
					// the caller must handle a null face.
					pPRCReader.WriteString("face " + id + " => null");
					return null;
			}
		}


		public const uint NewLoop = 0;
		public const uint EndLoop = 1;
		public const uint IsoPlane = 2;
		public const uint IsoCylinder = 3;
		public const uint IsoTorus = 4;
		public const uint IsoSphere = 5;
		public const uint IsoCone = 6;
		public const uint IsoNurbs = 7;

		public const uint AnaPlane = 8;
		public const uint AnaCylinder = 9;
		public const uint AnaTorus = 10;
		public const uint AnaSphere = 11;
		public const uint AnaCone = 12;
		public const uint AnaNurbs = 13;
		public const uint AnaGenericFace = 14;
		/// <summary>
		/// These are curve type codes, matched by the curve reader; Line and Circle equal NewLoop
		/// and EndLoop, and CompositeCurve equals AnaNurbs.
		/// </summary>
		public const uint Line = 0;
		public const uint Circle = 1;
		public const uint BsplineHermiteCurve = 2;
		public const uint Ellipse =12;
		public const uint CompositeCurve = 13;

		/// <summary>
		/// Returns the node after pCurPoint and wraps to the first node at the end, so a list of
		/// loop points can be walked as a ring.
		/// </summary>
		internal static LinkedListNode<int> Next(LinkedListNode<int> pCurPoint,LinkedList<int> pList)
		{
			if (pCurPoint.Next == null)
			{
				return pList.First;
			}
			return pCurPoint.Next;

		}

		protected SlimDX.Direct3D9.Mesh m_oMesh;

		internal abstract void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex);

		internal void SetMesh(Mesh pMesh)
		{
			this.m_oMesh = pMesh;
		}

		protected int m_iCount;

		protected bool isBuilt;
	}
}
