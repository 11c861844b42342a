/*
 * A one-dimensional interval stored as Start plus Length, with End derived from them; containment,
 * overlap and intersection tests treat both endpoints inclusively, and every transform returns a
 * new value because both fields are readonly.
 */
using System;

namespace Mirilix.Core.Graphics {
	public struct BBLineSegment {
		
		public readonly double Start;
		public readonly double Length;
		
		public BBLineSegment(double start, double length) {
			Start  = start;
			Length = length;
		}
		
		public double End { get { return Start + Length; } }
		
		public static bool operator ==(BBLineSegment left, BBLineSegment right) {
			return left.Equals(right);
		}
	
		public static bool operator !=(BBLineSegment left, BBLineSegment right) {
			return !(left == right);
		}

		public bool Contains(double value) {
			return (value >= Start) && (value <= End);
		}
		
		public bool Contains(BBLineSegment other) {
			return (other.Start >= Start) && (other.End <= End);
		}

		/// <summary>
		/// Both ends are inclusive, so segments that only touch, such as 0..5 and 5..8, count as
		/// intersecting.
		/// </summary>
		public bool IntersectsWith(BBLineSegment other) {
			return (Start <= other.End) && (End >= other.Start);
		}

		public BBLineSegment Intersect(BBLineSegment other) {
			// Disjoint inputs give a segment at Start 0 with Length 0.
			if (!IntersectsWith(other))
				return new BBLineSegment(0, 0);
			
			// Example: Start 2 Length 5 with Start 4 Length 10 gives start 4 and end min(7, 14) =
			// 7, so Length 3.
			double start = Math.Max(Start, other.Start);
			double end   = Math.Min(End, other.End);
			
			return new BBLineSegment(start, end - start);
		}

		public BBLineSegment Translate(double value) {
			return new BBLineSegment(Start + value, Length);
		}

		public BBLineSegment Scale(double factor) {
			// Start is scaled too, so scaling is about 0 rather than the segment's own Start: (2,
			// 3) times 2 becomes (4, 6).
			return new BBLineSegment(Start * factor, Length * factor);
		}
		
		public static BBLineSegment FromPoints(double start, double end) {
			return new BBLineSegment(start, end - start);
		}
		
		public override bool Equals(Object obj) {
			if (obj is BBLineSegment) {
				BBLineSegment other = (BBLineSegment)obj;

				// Fields are compared exactly, matching the two fields that GetHashCode combines.
				return Start == other.Start &&
				       Length == other.Length;
			}

			return false;
		}

		public override int GetHashCode() {
			int hash = 17;

			hash = hash * 23 + Start.GetHashCode();
			hash = hash * 23 + Length.GetHashCode();
			
			return hash;
		}
		
		public override string ToString() {
			return string.Format("BBLineSegment [Start={0}, Length={1}, End={2}]", Start, Length, End);
		}
	}
}
