/*
 * Reads one compressed face from the PRC bit stream. Read takes the face type code and passes
 * control to the matching subclass Read, with false so that the subclass does not read the type
 * again. The constants hold two separate code spaces: face codes and loop markers, and curve
 * codes. Subclasses fill in the boundary and the surface data. They also set the protected
 * m_iCount from their own static counters, so CountID numbers faces only within one subclass.
 * advanceNode lets callers walk a linked loop of indices as a ring.
 */
using System;
using Mirilix.Core.NORTEVEX.Meshing;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// APRC compressed face.
    /// </summary>
    public abstract class APRCCompressedFace
    {
        /** start new wire (boundary) of loop */
        public const uint NewLoop = 0;
        /** end  of wire */
        public const uint EndLoop = 1;
        /// <summary>
        /// The codes 2 to 7 form the iso range. The constructor tests that range to set IsIsoFace,
        /// so any new iso code must stay inside 2..7.
        /// </summary>
        public const uint IsoPlane = 2;
        public const uint IsoCylinder = 3;
        public const uint IsoTorus = 4;
        public const uint IsoSphere = 5;
        public const uint IsoCone = 6;
        public const uint IsoNurbs = 7;

        /// <summary>
        /// The codes 8 to 14 are analytic faces. Any face type outside 2..7, including these, gets
        /// IsIsoFace false.
        /// </summary>
        public const uint AnaPlane = 8;
        public const uint AnaCylinder = 9;
        public const uint AnaTorus = 10;
        public const uint AnaSphere = 11;
        public const uint AnaCone = 12;
        public const uint AnaNurbs = 13;
        public const uint AnaGenericFace = 14;

        /// <summary>
        /// Curve type codes form their own numbering. Line and Circle share the values 0 and 1 with
        /// NewLoop and EndLoop, and Ellipse and CompositeCurve share 12 and 13 with AnaCone and
        /// AnaNurbs. Compare each code only against its own group.
        /// </summary>
        public const uint Line = 0;
        public const uint Circle = 1;
        public const uint BsplineHermiteCurve = 2;
        public const uint Ellipse = 12;
        public const uint CompositeCurve = 13;
        /// <summary>
        /// Subclasses set this in Read from a static counter that belongs to that subclass alone. A
        /// class that never assigns it, such as PRCAnaGenericFace, leaves it at 0.
        /// </summary>
        protected int m_iCount;
        /// <summary>
        /// Face type of this face.
        /// </summary>
        public uint Type { get; private set; }
        /// <summary>
        /// Returns true if iso, else compressed face is analytic.
        /// </summary>
        public bool IsIsoFace { get; private set; }
        public PRCCompressedShell Shell { get; protected set; }
        internal int CountID { get { return m_iCount; } }
        protected bool isBuilt;
        /// <summary>
        /// Constructor for a compressed face.
        /// </summary>
        /// <param name="pType">Face type to create.</param>
        /// <param name="pShell">Shell this face is in.</param>
        public APRCCompressedFace(uint pType, PRCCompressedShell pShell)
        {
            Shell = pShell;
            Type = pType;
            // For example, pType 5 (IsoSphere) gives true, while 8 (AnaPlane) or 1 gives false.
            if (Type > 1 && Type < 8)
                IsIsoFace = true;
            else
                IsIsoFace = false;
        }
        /// <summary>
        /// Read a compressed face.
        /// </summary>
        /// <param name="prcReader">PRC Reader to read the compressed face from.</param>
        /// <param name="pShell">PRC Compressed Shell that this face is in.</param>
        internal static APRCCompressedFace Read(PRCReader prcReader, PRCCompressedShell pShell)
        {
            // The type code is read once here. That is why each subclass Read below gets pReadType
            // false, which stops it from reading a second type code and shifting the stream.
            uint type = prcReader.ReadCompressedEntityType();
            switch (type)
            {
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
                    // An unknown code is logged and returns null without reading any face data.
                    // Callers must check for null, because the reader is left right after the type
                    // code.
                    prcReader.WriteString("face " + type + " => null");
                    return null;
            }
        }
        /// <summary>
        /// Treats the linked list as circular. The successor of the last node is the first node, so
        /// for the loop [4,7,9], advancing from 9 gives 4. pNode must belong to pLoop.
        /// </summary>
        internal static LinkedListNode<int> advanceNode(LinkedListNode<int> pNode, LinkedList<int> pLoop)
        {
            if (pNode.Next == null)
                return pLoop.First;
            else
                return pNode.Next;
        }
    }
}
