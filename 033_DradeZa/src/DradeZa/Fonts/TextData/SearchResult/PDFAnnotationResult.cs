/*
 * Represents a search hit in a markup annotation's text on a page. The constructor first stores
 * the annotation, then builds the display string (page prefix, parenthesized subject, optional
 * label, contents) and searches it for the query, lowercasing both when the search is
 * case-insensitive. A miss leaves start and length at zero. The bounds cover the whole group for
 * grouped annotations, otherwise the annotation's own rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData.SearchResult;

namespace DradeZa.Fonts.TextData.SearchResult
{
	public class PDFAnnotationResult : APDFSearchResult
	{
		private AnnotationMarkup _annotation;

		private int _start;

		private int _length;

		public Annotation Annotation => _annotation;

		public override int MatchStart => _start;

		public override int MatchLength => _length;

		public override string ResultString
		{
			get
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(PagePrefix);
				string text = _annotation.Subject;
				// A grouped child shows its parent's subject, so every member of a group reads the
				// same.
				if (_annotation.IsGroupedChild)
				{
					text = ((_annotation.GroupParent as AnnotationMarkup).Subject);
				}
				stringBuilder.Append('(');
				stringBuilder.Append(text);
				stringBuilder.Append(") ");
				bool flag = false;
				// The label is added only when the annotation supports labels and has a non-empty
				// one, and the flag then puts a space before the contents.
				if ((_annotation.SupportedProperties & AnnotationPropertyEnu.Label) == AnnotationPropertyEnu.Label && !string.IsNullOrEmpty(_annotation.Label))
				{
					flag = true;
					stringBuilder.Append(_annotation.Label);
				}
				if (_annotation.Contents != null)
				{
					if (flag)
					{
						stringBuilder.Append(' ');
					}
					// Carriage returns become spaces so the result stays on one line.
					stringBuilder.Append(_annotation.Contents.Replace('\r', ' '));
				}
				return stringBuilder.ToString();
			}
		}

		public PDFAnnotationResult(Page pPage, AnnotationMarkup pAnnMarkup, string pText, bool pCaseSensitive)
			: base(pPage)
		{
			_annotation = pAnnMarkup;
			// ResultString starts with the page prefix, which is not searched, so the search starts
			// after it. The subject is searched, so a match can fall there.
			string resultString = ResultString;
			int textOffset = PagePrefix.Length;
			if (!pCaseSensitive)
			{
				resultString = resultString.ToLower();
				pText = pText.ToLower();
			}
			// Clamping the start index to the string length keeps IndexOf from throwing.
			_start = resultString.IndexOf(pText, Math.Min(textOffset, resultString.Length));
			_length = pText.Length;
			if (_start < 0)
			{
				_start = 0;
				_length = 0;
			}
		}

		public override RectangleF GetBounds()
		{
			if (_annotation.IsGrouped)
			{
				AnnotationMarkup annotationMarkup = _annotation;
				if (_annotation.IsGroupedChild)
				{
					annotationMarkup = (_annotation.GroupParent as AnnotationMarkup);
				}
				// The parent comes first, then its children, and the bounding box is taken over
				// all their control points.
				List<Annotation> list = new List<Annotation>();
				list.Add(annotationMarkup);
				list.AddRange(annotationMarkup.GroupChildren.ToArray());
				return Annotation.FindBoundingBoxControlPoints(list);
			}
			return _annotation.Rect;
		}
	}
}
