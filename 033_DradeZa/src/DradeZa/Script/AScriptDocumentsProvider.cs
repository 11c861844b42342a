using System;
using System.Collections.Generic;
using Mirilix.Utilities.Redline;
using DradeZa.Annotations;

namespace DradeZa.Script
{
	/// <summary>
	/// This is an abstract class that provides all of the access points to the main documents collection
	/// </summary>
	public abstract class AScriptDocumentsProvider
	{
		/// <summary>
		/// The collection of documents that scripts reach through this provider.
		/// </summary>
		public abstract Documents Documents { get; }

		/// <summary>
		/// The document that the parameterless Save, SaveAsPDFA and Close overloads act on.
		/// </summary>
		public abstract Document ActiveDocument { get; }

		/// <summary>
		/// Creates a document with pPageCount pages of the given width, height and page style.
		/// </summary>
		public abstract Document New(float pWidth, float pHeight, int pPageCount, Page.PageStyleEnum pPageStyle);

		/// <summary>
		/// Opens a file with no password; the overload below takes one for protected files.
		/// </summary>
		public abstract Document Open(String pFileName);
		public abstract Document Open(string pFileName, string pPassword);

		/// <summary>
		/// Save active document
		/// </summary>
		/// <param name="pFileName"></param>
		/// <param name="pSaveType"></param>
		public abstract Boolean Save(String pFileName, Document.SaveTypeEnum pSaveType);

		/// <summary>
		/// Save active document
		/// </summary>
		/// <param name="pSaveType"></param>
		public abstract Boolean Save(Document.SaveTypeEnum pSaveType);

		/// <summary>
		/// Save active document as PDFA
		/// </summary>
		/// <param name="pFileName"></param>
		public abstract Boolean SaveAsPDFA(String pFileName);

		/// <summary>
		/// Save active document as PDFA prompting the user for a filename
		/// </summary>
		public abstract Boolean SaveAsPDFA();


		/// <summary>
		/// Close active document
		/// </summary>
		public abstract void Close();

		/// <summary>
		/// Close all documents
		/// </summary>
		public abstract void CloseAll();

		/// <summary>
		/// Stamp a specific document file
		/// </summary>
		public abstract void Stamp(Document pDocument, 
							String pFileName, 
							AnnotationBRXStamp.StampOriginEnum pOrigin,
							float pX, float pY, 
							float pRotation,
							float pScale,
							float pOpacity,
							BlendModeEnum pBlendMode,
							List<int> pPages,
							Boolean pLocked
							);

	}
}
