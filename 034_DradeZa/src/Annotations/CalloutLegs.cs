/*
 * Holds a callout's joints (an end point on the rectangle and a knee point, at most one per anchor
 * side) and its leaders, each tied to a side. AddLeg picks the side from where the end lies
 * relative to the rectangle's centre, updates or adds that side's joint, then appends the leaders;
 * RemoveLeader drops a joint once its side has no leaders left. The static helpers compute a side
 * for a point and a default end and knee for a side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Util;

namespace DradeZa.Annotations
{
    public class CalloutLegs
    {
        /// <summary>
        /// A negative length tells CalculateKneeAndEnd to use a quarter of the rectangle's shorter
        /// side.
        /// </summary>
        public const float DEFAULT_END_TO_KNEE_LENGTH = -1;

        public CalloutLegs()
        {
            this.Joints = new List<CalloutJoint>();
            this.Leaders = new List<CalloutLeader>();
        }

        public List<CalloutJoint> Joints { get; }
        public List<CalloutLeader> Leaders { get; }
        
        public void AddLeg(BBRectangleF pRect, BBPointF pEnd, BBPointF pKnee, BBPointF pLeader)
        {
            var side = CalculateAnchorSide(pRect, pEnd);
            this.AddLeg(side, pEnd, pKnee, new List<BBPointF> { pLeader });
        }

        public void AddLeg(BBRectangleF pRect, BBPointF pEnd, BBPointF pKnee, List<BBPointF> pLeaders)
        {
            var side = CalculateAnchorSide(pRect, pEnd);
            this.AddLeg(side, pEnd, pKnee, pLeaders);
        }

        public void AddLeg(AnchorSide pSide, BBPointF pEnd, BBPointF pKnee, List<BBPointF> pLeaders)
        {
            // Leaders are appended even when the side's joint already existed, so two calls for
            // one side keep both sets of leaders but only the latest end and knee.
            this.AddJoint(pSide, pEnd, pKnee);
            this.Leaders.AddRange(pLeaders.Select(x => new CalloutLeader(pSide, x)));
        }

        public void AddJoint(AnchorSide pSide, BBPointF pEnd, BBPointF pKnee)
        {
            // Keeps at most one joint per side: an existing joint is updated in place and keeps
            // its position in Joints.
            var joint = this.Joints.FirstOrDefault(x => x.Side == pSide);
            if (joint != null)
            {
                joint.KneePoint = pKnee;
                joint.EndPoint = pEnd;
            }
            else
            {
                joint = new CalloutJoint(pSide, pEnd, pKnee);
                this.Joints.Add(joint);
            }
        }

        public void RemoveJoint(AnchorSide pSide)
        {
            var joint = this.Joints.FirstOrDefault(x => x.Side == pSide);
            if (joint != null)
            {
                this.Joints.Remove(joint);
            }
        }

        public void AddLeader(AnchorSide pSide, BBPointF pLeader)
        {
            this.Leaders.Add(new CalloutLeader(pSide, pLeader));
        }

        public AnchorSide RemoveLeader(int pIndex)
        {
            // pIndex must lie within Leaders or the list throws; the side of the removed leader is
            // returned, and that side's joint goes only when this was its last leader.
            var side = this.Leaders[pIndex].Side;
            this.Leaders.RemoveAt(pIndex);
            var leaders = this.Leaders.Where(x => x.Side == side);
            if (leaders.Count() < 1)
            {
               this.RemoveJoint(side);
            }

            return side;
        }

        public CalloutJoint FindJoint(AnchorSide pSide)
        {
            return this.Joints.FirstOrDefault(x => x.Side == pSide);
        }

        public void Clear()
        {
            this.Joints.Clear();

            this.Leaders.Clear();
        }

        public CalloutLegs Clone()
        {
            // Rebuilds through AddJoint and AddLeader, so the clone has its own lists and its own
            // joint and leader objects.
            var legs = new CalloutLegs();

            foreach (var joint in this.Joints)
            {
                legs.AddJoint(joint.Side, joint.EndPoint, joint.KneePoint);
            }

            foreach (var leader in this.Leaders)
            {
                legs.AddLeader(leader.Side, leader.StartPoint);
            }

            return legs;
        }

        /// <summary>
        /// Picks the side by comparing vertical and horizontal distance from the centre: steeper
        /// than 45 degrees gives Top or Bottom, otherwise Left or Right. Example: centre (50,50),
        /// point (60,80) gives deltaX -10, deltaY -30, slope 3, so Top because deltaY is negative.
        /// </summary>
        public static AnchorSide CalculateAnchorSide(BBRectangleF pRectangle, BBPointF pPoint)
        {
            var center = GraphicUtil.FindCenter(pRectangle);
            var deltaX = center.X - pPoint.X;
            var deltaY = center.Y - pPoint.Y;

            // A point straight above or below the centre is handled here, which also keeps the
            // slope from dividing by zero.
            if (BBMath.IsZero(deltaX))
            {
                return deltaY > 0 ? AnchorSide.Bottom : AnchorSide.Top;
            }
            else
            {
                var slope = deltaY / deltaX;
                // A slope of exactly 1 or -1 falls to Left or Right.
                if (slope > 1 || slope < -1)
                {
                    return deltaY > 0 ? AnchorSide.Bottom : AnchorSide.Top;
                }
                else
                {
                    return deltaX > 0 ? AnchorSide.Left : AnchorSide.Right;
                }
            }
        }

        public static void CalculateKneeAndEnd(BBRectangleF pRectangle, float pEndToKneeLength, BBPointF pStartPoint, out BBPointF pNewKnee, out BBPointF pNewEnd)
        {
            var anchorSide = CalculateAnchorSide(pRectangle, pStartPoint);

            CalculateKneeAndEnd(pRectangle, pEndToKneeLength, anchorSide, out pNewKnee, out pNewEnd);
        }

        public static void CalculateKneeAndEnd(BBRectangleF pRectangle, float pEndToKneeLength, AnchorSide pSide, out BBPointF pNewKnee, out BBPointF pNewEnd)
        {
            // Example: a rectangle 100 wide and 40 high gets a length of 10.
            if (pEndToKneeLength < 0)
            {
                pEndToKneeLength = pRectangle.Height < pRectangle.Width ? pRectangle.Height / 4 : pRectangle.Width / 4;
            }

            // The end sits at the middle of the chosen edge and the knee is pushed outward from it
            // by the length; Top is the edge at Y + Height, and any unlisted side is treated as
            // Left.
            switch (pSide)
            {
                case AnchorSide.Left:
                default:
                    pNewEnd = new BBPointF(pRectangle.X, pRectangle.Y + pRectangle.Height / 2);
                    pNewKnee = new BBPointF(pNewEnd.X - pEndToKneeLength, pNewEnd.Y);
                    break;
                case AnchorSide.Right:
                    pNewEnd = new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height / 2);
                    pNewKnee = new BBPointF(pNewEnd.X + pEndToKneeLength, pNewEnd.Y);
                    break;
                case AnchorSide.Top:
                    pNewEnd = new BBPointF(pRectangle.X + pRectangle.Width / 2, pRectangle.Y + pRectangle.Height);
                    pNewKnee = new BBPointF(pNewEnd.X, pNewEnd.Y + pEndToKneeLength);
                    break;
                case AnchorSide.Bottom:
                    pNewEnd = new BBPointF(pRectangle.X + pRectangle.Width / 2, pRectangle.Y);
                    pNewKnee = new BBPointF(pNewEnd.X, pNewEnd.Y - pEndToKneeLength);
                    break;
            }
        }
    }

    public class CalloutLeader
    {
        /// <summary>
        /// A leader's start point and the side whose joint it connects to.
        /// </summary>
        public CalloutLeader(AnchorSide pSide, BBPointF pPoint)
        {
            this.Side = pSide;

            this.StartPoint = pPoint;
        }

        public AnchorSide Side { get; set; }

        public BBPointF StartPoint { get; set; }
    }

    public class CalloutJoint
    {
        /// <summary>
        /// One side's end point on the rectangle and the knee point outside it.
        /// </summary>
        public CalloutJoint(AnchorSide pSide, BBPointF pEnd, BBPointF pKnee)
        {
            this.Side = pSide;

            this.EndPoint = pEnd;

            this.KneePoint = pKnee;
        }

        public AnchorSide Side { get; set; }

        public BBPointF EndPoint { get; set; }

        public BBPointF KneePoint { get; set; }
    }
}
