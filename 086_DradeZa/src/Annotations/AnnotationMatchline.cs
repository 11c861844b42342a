/*
 * Defines a line annotation whose dictionary is given a matchline intent whenever its data is
 * produced or rebuilt. It places itself in a space by sampling points along the line and
 * descending into whichever candidate space holds the most of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.Spaces;

namespace DradeZa.Annotations
{
	public class AnnotationMatchline : AnnotationLine
	{
		public const string NAME = "DradeZa.Annotations.AnnotationMatchline";
		public const string KEY_MATCHLINEINTENT = "Matchline";

		internal AnnotationMatchline(Page pParent, PDFDictionary pDict) : base(pParent, pDict) { }

		internal AnnotationMatchline(Page pParent) : base(pParent, LineTypeEnum.None) { }

		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			// The intent is written only when absent, so any intent already in the dictionary is
			// kept.
			if (!pDict.ContainsKey(KEY_IT)) { pDict[KEY_IT] = new PDFName(KEY_MATCHLINEINTENT, false); }
			return base.GetData(pDict, pGetDataFlgs);
		}
		protected override void RebuildData()
		{
			base.RebuildData();
			if (!m_oDict.ContainsKey(KEY_IT)) { m_oDict[KEY_IT] = new PDFName(KEY_MATCHLINEINTENT, false); }
		}

		/// <summary>
		/// Yields count points evenly spaced from start to end, each mapped through
		/// ThroughTheAAMatrix; with count 5 the inner points sit at 1/4, 2/4 and 3/4 of the line.
		/// With count below 2 the loop is skipped and only the endpoints are yielded.
		/// </summary>
		IEnumerable<BBPointF> GetTestPoints(int count)
		{
			yield return ThroughTheAAMatrix(StartPoint);

			var delta = (EndPoint - StartPoint);
			var extraPointCount = count - 2;
			for (int i = 1; i < 1 + extraPointCount; i++)
			{
				yield return ThroughTheAAMatrix(StartPoint + delta * ((float)i / (float)(1 + extraPointCount)));
			}

			yield return ThroughTheAAMatrix(EndPoint);
		}

		protected override Space FindSpace(Space current, IEnumerable<Space> spaces)
		{
			if (spaces.Count() == 0)
				return current;

			const int numberOfTestPoints = 5;

			var testPoints = GetTestPoints(numberOfTestPoints);

			//Pick a space that contains the most test points 

			var pickedSpaceGroup = spaces.GroupBy(space => testPoints.Count(space.Contains))
				.OrderByDescending(a => a.Key).FirstOrDefault();

			// When no space contains any test point, the current space is kept.
			if (pickedSpaceGroup == null || pickedSpaceGroup.Key == 0)
				return current;

			var pickedSpace = pickedSpaceGroup.FirstOrDefault();

			// The picked space is passed as both current and candidate collection, so the search
			// recurses into it.
			return FindSpace(pickedSpace, pickedSpace);
		}
	}
}
