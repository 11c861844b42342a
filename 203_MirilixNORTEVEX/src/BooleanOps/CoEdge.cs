/*
 * Wraps an Edge with a direction flag so a face can traverse a shared edge either way: Start and
 * End swap the edge's endpoints when CoOriented is false, and Vector runs from Start to End. The
 * parent face starts as null and is attached or detached through SetParentFace and
 * ClearParentFace. SwitchToPolyhedron and FriendlyCopy rebind the same endpoints to the matching
 * edge of another polyhedron, and Contains tests a direction against the wedges between pairs of
 * faces around the edge.
 */
using System;
using Mirilix.Core.Utilities;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.BooleanOps
{
    public class CoEdge
    {
            #region Properties
            private Edge edge;
            public Edge Edge
            {
                get { return edge; }
                private set { edge = value; }
            }

            private bool coOriented;
            public bool CoOriented
            {
                get { return coOriented; }
                private set { coOriented = value; }
            }

            private PolyFace face;
            public PolyFace Face
            {
                get { return face; }
                private set { face = value; }
            }

            public Vertex Start
            {
                // With CoOriented false, an edge from A to B gives Start B and End A, so Vector is
                // A minus B.
                get { return this.CoOriented == false ? this.Edge.End : this.Edge.Start; }
            }

            public Vertex End
            {
                get { return this.CoOriented == false ? this.Edge.Start : this.Edge.End; }
            }

            public BBVector3 Vector
            {
                get { return this.End.Position - this.Start.Position; }
            }

            #endregion

            #region Constructors ********************************

            public CoEdge(Edge pEdge, bool pCoOriented)
            {
                this.Edge = pEdge;
                this.CoOriented = pCoOriented;
                this.Face = null;
            }

            #endregion

            public void SetParentFace(PolyFace pFace)
            {
                this.Face = pFace;
            }

            public void ClearParentFace()
            {
                this.Face = null;
            }

            public EdgeKey GetEdgeKey()
            {
                return Edge.GetEdgeKey();
            }

            public override string ToString()
            {
                return "CoEdge[" + this.Start.Index + "," + this.End.Index + "]";
            }

            /// <summary>
            /// Mutates this coedge in place and returns the same instance, so every holder of the
            /// reference sees the reversed direction.
            /// </summary>
            internal CoEdge Flip()
            {
                this.CoOriented = !this.CoOriented;
                return this;
            }

            internal void SwitchToPolyhedron(Polyhedron pPolyhedron)
            {
                if (this.Edge.Polyhedron != pPolyhedron)
                {
                    //use the matching edge in the other polyhedron
                    Edge edge = pPolyhedron.GetEdge(this.Start, this.End);
                    // The right side reads Start through the old edge and flag before either is
                    // replaced, and the flag is chosen so Start and End stay the same vertices;
                    // for example, old edge A to B with the flag false has Start B, and if the
                    // found edge runs B to A the flag becomes true and Start is still B.
                    this.CoOriented = edge.Start == this.Start;
                    this.Edge = edge;
                }
            }

            internal CoEdge FriendlyCopy(Polyhedron pFriend)
            {
                Edge edge = pFriend.GetEdge(this.Start, this.End);
                // Unlike SwitchToPolyhedron this leaves the current coedge untouched and returns a
                // new one with no parent face.
                return new CoEdge(edge, this.Start == edge.Start);
            }

            internal bool Contains(BBVector3 pVector)
            {
                if (pVector.Length() == 0)
                {
                    return false;
                }

                // Adjacent faces are read two at a time as a (neg, pos) pair; the vector counts as
                // inside when it lies between a pair's face directions about the reversed edge
                // direction and is more than 1e-05 in angle from both, so a direction lying along
                // either face is outside.
                LinkedListNode<FaceAdjacency> current = this.Edge.AdjacentFaces.First;
                while (current != null)
                {
                    FaceAdjacency neg = current.Value;
                    current = current.Next;
                    if (current == null)
                    {
                        return false;//odd, has only 1 face
                    }
                    FaceAdjacency pos = current.Value;
                    current = current.Next;

                    if (BBVector3.VectorIsBetween(pVector, neg.FaceDirection, pos.FaceDirection, -this.Edge.Ray.Direction, false))
                    {
                        if (Math.Abs(BBVector3.AngleBetween(pVector, neg.FaceDirection, this.Edge.Ray.Direction.Normalized())) > 1e-05)
                            if (Math.Abs(BBVector3.AngleBetween(pVector, pos.FaceDirection, this.Edge.Ray.Direction.Normalized())) > 1e-05)
                            {
                                return true;
                            }
                    }
                }

                return false;
            }
        }
}
