/*
 * Image element with aspect, content type and href properties. It always reports itself as not
 * splittable. Its IXFAImage members forward to the public getters, with CData converted to string.
 */
using System;

using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Common;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
	[DOMXFAName ("image")]
	internal class XFAImage : FixedContent, ILayoutDisplayable, IXFAImage
	{
		#region Member Variables

		#pragma warning disable 169
		#pragma warning disable 414
		[XFAXMLElement ("aspect")]
		private Aspect aspect;
		[XFAXMLProperty ("contentType")]
		private CData contentType;
		[XFAXMLProperty ("href")]
		private CData href;
		#pragma warning restore 414
		#pragma warning restore 169

		#endregion

		#region Public Properties

		public Aspect Aspect { get { return aspect; } }

		public CData ContentType { get { return contentType; } }

		/// <summary>
		/// An empty href gives null. Otherwise Uri.TryCreate accepts either a relative or an
		/// absolute form and leaves the result null when the text is not a valid URI, so callers
		/// must handle null in both cases.
		/// </summary>
		public Uri Href
		{
			get 
			{ 
				if(href == string.Empty) return null; 
				Uri uriResult; 
				Uri.TryCreate(href, UriKind.RelativeOrAbsolute, out uriResult);
				return uriResult; 
			}
		}

		public override bool IsSplittable { get { return false; } }

		Aspect IXFAImage.Aspect { get { return Aspect; } }

		string IXFAImage.ContentType { get { return ContentType; } }

		Uri IXFAImage.Href { get { return Href; } }

		bool IXFAImage.IsSplittable { get { return IsSplittable; } }

		#endregion
	}
}
