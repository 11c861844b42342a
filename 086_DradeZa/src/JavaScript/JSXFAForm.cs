extern alias smjs;
using System;

using smjs::Mirilix.JavaScript;
using DradeZa;
using DradeZa.Forms;
using DradeZa.Forms.XFA;

namespace DradeZa.JavaScript
{
	/// <summary>
	/// Represents a dynamic XML Forms Architecture (XFA) form in JavaScript.
	/// </summary>
	public class JSXFAForm : JSObject
	{
		#region Member Vars

		private Document m_oDoc;

		#endregion

		#region Construction

		/// <summary>
		/// Creates a new <see cref="JSXFAForm" />.
		/// </summary>
		/// <param name="pDoc">The <see cref="Document" /> instance.</param>
		public JSXFAForm( Document pDoc )
		{
			m_oDoc = pDoc;
		}

		#endregion

		#region JSObject Overrides

		/// <summary>
		/// Name of the JavaScript class in the underlying JavaScript system.
		/// </summary>
		protected override string ClassName
		{
			get { return "form"; }
		}

		/// <summary>
		/// Creates all methods for this class
		/// </summary>
		/// <returns></returns>
		protected override bool BuildMethods()
		{
			// The declared argument count is 1, but Recalculate never reads argv.
			BuildMethod( Recalculate, "recalculate", 1 );
			// Must run after every BuildMethod call so the registered methods get finalized.
			BuildMethodsFinalizer();
			return true;
		}

		/// <summary>	
		/// Force a complete recalculation of this document.  Recalculates the values of all dynamic fields.
		/// </summary>
		/// <param name="cx">A JavaScript context.</param>
		/// <param name="obj">The current object.</param>
		/// <param name="argc">The number of arguments.</param>
		/// <param name="argv">Array of argument values.</param>
		/// <param name="rval">Return value.</param>
		/// <returns>True if the call succeeds else false.</returns>
		private bool Recalculate( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			// A document whose form is not XFA is ignored, and the call still returns true.
			var oForm = m_oDoc.DocCatalog.AcroForm as IPDFXFAForm;
			if ( oForm != null )
				oForm.Recalculate();

			return true;
		}

		#endregion
	}
}
