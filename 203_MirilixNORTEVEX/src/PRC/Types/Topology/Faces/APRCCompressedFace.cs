/*
 * Base for faces in a compressed PRC shell, and home of the compressed entity codes. Read takes a
 * code from the stream and hands off to the matching iso or analytic face reader with its owning
 * shell. The constructor marks codes 2 to 7 as iso faces.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces {
	public abstract class APRCCompressedFace {
		/// <summary>
		/// Face-level codes, including the loop markers 0 and 1. The curve codes below form a
		/// separate numbering, so Line and NewLoop share 0.
		/// </summary>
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

		public const uint Line = 0;
		public const uint Circle = 1;
		public const uint BsplineHermiteCurve = 2;
		public const uint Ellipse = 12;
		public const uint CompositeCurve = 13;

		public uint Type { get; private set; }
		public bool IsIsoFace { get; private set; }
		public PRCCompressedShell Shell { get; protected set; }
		protected int m_iCount;
		protected bool isBuilt;

		internal int Index() {
			return m_iCount;
		}

		public APRCCompressedFace(uint pType, PRCCompressedShell pShell) {
			Shell = pShell;
			Type = pType;
			// IsoPlane through IsoNurbs count as iso faces; the analytic codes from 8 upward and
			// the loop markers do not.
			if (Type > 1 && Type < 8) {
				IsIsoFace = true;
			} else {
				IsIsoFace = false;
			}
		}

		internal static APRCCompressedFace Read(PRCReader prcReader, PRCCompressedShell pShell) {
			uint type = prcReader.ReadCompressedEntityType(null);
			// NewLoop and EndLoop have no case here, so reaching either yields the default message
			// and null.
			switch (type) {
				case IsoPlane:
					return PRCIsoPlane.Read(prcReader, pShell, false);
				case IsoCylinder:
					return PRCIsoCylinder.Read(prcReader, pShell, false);
				case IsoTorus:
					return PRCIsoTorus.Read(prcReader, pShell, false);
				case IsoSphere:
					return PRCIsoSphere.Read(prcReader, pShell, false);
				case IsoCone:
					return PRCIsoCone.Read(prcReader, pShell, false);

				case AnaPlane:
					return PRCAnaPlane.Read(prcReader, pShell, false);
				case AnaCylinder:
					return PRCAnaCylinder.Read(prcReader, pShell, false);
				case AnaTorus:
					return PRCAnaTorus.Read(prcReader, pShell, false);
				case AnaSphere:
					return PRCAnaSphere.Read(prcReader, pShell, false);
				case AnaCone:
					return PRCAnaCone.Read(prcReader, pShell, false);
				case AnaGenericFace:
					return PRCAnaGenericFace.Read(prcReader, pShell, false);

				case IsoNurbs:
					return PRCIsoNurbs.Read(prcReader, pShell, false);
				case AnaNurbs:
					return PRCAnaNurbs.Read(prcReader, pShell, false);
				default:
					prcReader.WriteString("face " + type + " => null");
					return null;
			}
		}

		/// <summary>
		/// Treats the loop as circular: the node after the last is the first, so in a loop of 4, 7,
		/// 9 the node after 9 is 4.
		/// </summary>
		internal static LinkedListNode<int> GetNextCurveIndexNode(LinkedListNode<int> currentNode, LinkedList<int> loopIndex) {
			if (currentNode.Next == null) {
				return loopIndex.First;
			}
			return currentNode.Next;
		}

	}
}
