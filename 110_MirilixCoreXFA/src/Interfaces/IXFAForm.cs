using System.Collections.Generic;
using System;

using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.DOMForm;

namespace Mirilix.Core.XFA.Interfaces
{
	// This is the interface implemented by the parser which exposes basic functionality
	// of an XFAForm to the viewer. 

	public interface IXFAForm
	{
		/// <summary>
		/// Call this before reading Pages or scripts.
		/// </summary>
		void Initialize();
		IReadOnlyList<IXFAFormPage> Pages{get;}
		IEnumerable<IXFANamedScript> NamedScripts { get; }
		/// <summary>
		/// Maps an Acro field name back to its XFA content.
		/// </summary>
		IXFAContent GetCorrespondingXFAFormField(string acroFieldName);
		/// <summary>
		/// Returns the form DOM and the data DOM as two separate strings.
		/// </summary>
		void Save(out string formDOMStream, out string dataDOMStream);
		bool SupportsEvent(EventActivity EventActivity);
		/// <summary>
		/// Raised when layout changes and the matching Acro fields need rebuilding.
		/// </summary>
		event EventHandler<LayoutChangedEventArgs> InvokeAcroFieldRebuild;
		IPDFXFAForm IPDFXFAForm { get; set; }
	}

	//Generic interface truely represents a form page in Acrobat no matter how many pages we
	//internally use to construct that ONE page or how many data nodes have to be consumed to
	//eventually determine the geometry of the form page.
	public interface IXFAFormPage
	{
		/// <summary>
		/// Sizes are given as long and short sides, with orientation kept apart from them.
		/// </summary>
		float LongSidePts { get; }
		float ShortSidePts { get; }
		Orientation PageOrientation { get; }
		/// <summary>
		/// Only content that is currently visible is listed.
		/// </summary>
		IReadOnlyList<IXFAContent> VisibleLayoutPageContent { get; }
		string Name { get; }
	}

	public interface IXFANamedScript
	{
		/// <summary>
		/// The SOM address the script variable is reached by.
		/// </summary>
		ISOMExpression VariableAddress { get; }
		
		bool IsJavaScript { get;  }
		string ScriptText { get; }
	}

	public interface IXFARichTextMetrics
	{
		/// <summary>
		/// Returns the size and the char index where the text splits within maxW and maxH.
		/// </summary>
		void SizeRichTextContent(IXFAFieldDraw pXFAInfo, float maxW, float maxH, out float pWidth, out float pHeight, out int pSplitCharIndex);
        bool GetCaptionSize(ICaption pCaption, out float pWidth, out float pHeight);

        /// <summary>
        /// Returns the split height and gives the line index through pSplitLineIndex.
        /// </summary>
        float FindSplitPoint(IXFAFieldDraw pXFAForm, float pWidth, float pContainerHeight, float pStartHeight, out int pSplitLineIndex);
    }
}
