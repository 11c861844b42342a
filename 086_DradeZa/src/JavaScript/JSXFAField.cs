extern alias smjs;
using System;
using System.Collections.Generic;
using DradeZa.Forms.XFA;
using smjs::Mirilix.JavaScript;
using DradeZa.Forms;

namespace DradeZa.JavaScript
{
	/// <summary>
	/// Represents a participating field of an XML Forms Architecture (XFA) form in JavaScript.
	/// </summary>
	public class JSXFAField : JSContainer
	{
		#region Construction

		/// <summary>
		/// Creates a new <see cref="JSXFAField" />.
		/// </summary>
		/// <param name="pContext">A context object.</param>
		/// <param name="pJSXFA">The JavaScript representation of the XFA form.</param>
		/// <param name="pXFAField">The form field object.</param>
		/// <param name="pNodeName">Name of the XML node in the XML Data Package (XDP).</param>
		public JSXFAField( IntPtr pContext, JSXFA pJSXFA, IPDFXFAFormField pXFAField, string pNodeName )
			: base( pContext, pJSXFA, pXFAField, pNodeName )
		{
			// Starts empty for each field; nothing in this class adds to or reads the set.
			m_oDefinedProps = new HashSet<string>();

		}

		#endregion

		#region JSContainer implementation

		/// <summary>
		/// Name of the JavaScript class in the underlying JavaScript system.
		/// </summary>
		protected override string ClassName
		{
			get { return "field"; }
		}

		/// <summary>
		/// Returns the class flags.
		/// </summary>
		protected override uint ClassFlags
		{
			get {
				// New-resolve lets JSNewResolve define a property lazily the first time a script
				// touches a name on this object.
				return JavaScriptEngine.JSCLASS_NEW_RESOLVE;
			}
		}

		/// <summary>
		/// This function must be declared when using
		/// the JSCLASS_NEW_RESOLVE flag.
		/// </summary>
		/// <param name="cx">The current JSContext.</param>
		/// <param name="obj">The property holder.</param>
		/// <param name="id">The ID of the property being resolved.</param>
		/// <param name="flags">Flags about the lookup.</param>
		/// <param name="vp">The value of the property being resolved.</param>
		/// <returns></returns>
		public override bool JSNewResolve( IntPtr cx, IntPtr obj, IntPtr id, uint flags, ref IntPtr vp )
		{
			// Returns true even when the name is neither "xfa" nor a node, so an unknown name
			// resolves to nothing instead of failing the lookup.
			string sName = JavaScriptEngine.ReadJSIdAsString( cx, id, true );

			if ( sName == "xfa" )
			{
				// The "xfa" name is always defined, whether or not any node matches it.
				DefineProperty( cx, sName, GetProperty, SetProperty, 0x1 );
				vp = m_oPointer;

				return true;
			}

			// Only names that match a node under this field are defined; the getter then looks the
			// node up again on every read.
			IntPtr oNodeObject = m_oJSXFA.GetNode( sName, m_oField );

			if ( oNodeObject != IntPtr.Zero )
			{
				vp = m_oPointer;

				DefineProperty( cx, sName, GetProperty, SetProperty, 0x1 );
			}

			return true;
		}

		/// <summary>
		/// JavaScript getter method for "xfa" property.  Returns an XFA web model node corresponding to member object. If "xfa"
		/// is accessed on an element that is itself an XFA web model node, "xfa" just returns pointer to itself.
		/// </summary>
		/// <param name="cx">A JavaScript context.</param>
		/// <param name="obj">The current object.</param>
		/// <param name="id">The id of the property.</param>
		/// <param name="vp">The value to get.</param>
		/// <returns>Whether or not a value is returned.</returns>
		protected override bool GetProperty( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			// A name that matches neither "xfa" nor a node reads as null rather than as an error.
			string sName = JavaScriptEngine.ReadJSIdAsString( cx, id, false );

			if ( sName.Equals( "xfa" ) )
			{
				JavaScriptEngine.SetObjectRVal( cx, m_oJSXFA.Pointer, ref vp );
				return true;
			}

			IntPtr oNodeObject = IntPtr.Zero;

			oNodeObject = m_oJSXFA.GetNode( sName, m_oField );

            if ( oNodeObject == IntPtr.Zero )
                JavaScriptEngine.SetNullRVal( cx, ref vp );
            else
				JavaScriptEngine.SetObjectRVal( cx, oNodeObject, ref vp );

			return true;
		}
		#endregion

		#region JSObject implementation

		/// <summary>
		/// Called to build all method functions for this instance.
		/// </summary>
		/// <returns>True if successful; otherwise, false.</returns>
		protected override bool BuildMethods()
		{
			// Registered before the base methods, so the base can add its own methods after these
			// two.
			BuildMethod( ClearItems, "clearItems", 0 );
			BuildMethod( AddItem, "addItem", 1 );

			base.BuildMethods();
			return true;
		}

		/// <summary>
		/// Adds a new entry to the field
		/// </summary>
		/// <param name="cx">A JavaScript context.</param>
		/// <param name="obj">The current object.</param>
		/// <param name="argc">Number of arguments.</param>
		/// <param name="argv">Array of argument values.</param>
		/// <param name="rval">Return value.</param>
		/// <returns>Whether or not the method succeeded.</returns>
		private bool AddItem( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			// One or two arguments are accepted, but only the first is read.
			if ( argc < 1 || argc > 2 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			//Must have either options label and value : optionally selected
			IntPtr vpOptionLabel = argv[0];

			// Stays empty only if neither branch below runs, and the else branch returns before
			// that can matter.
			string sVpOptionLabelValue = string.Empty;

			//The option label or number has to be a string
			if ( JavaScriptEngine.JSVAL_IS_STRING( vpOptionLabel ) )
			{
				IntPtr strOption = JavaScriptEngine.JS_ValueToString( cx, vpOptionLabel );
				sVpOptionLabelValue = JavaScriptEngine.JS_GetStringBytes( cx, strOption );
			}
			else if ( JavaScriptEngine.JSVAL_IS_INT( vpOptionLabel ) )
			{
				// An integer label is stored as its decimal text, so addItem(5) adds an entry
				// labelled "5" rather than picking index 5.
				int iSelectionIndex = JavaScriptEngine.JSVAL_TO_INT( vpOptionLabel );
				sVpOptionLabelValue = iSelectionIndex.ToString();
			}
			else
			{
				return ThrowError( cx, JSErrorEnum.TypeError );
			}

			// Fields that are not choice lists are skipped without an error, and the script still
			// gets a normal return.
			var oAddField = ProcessGetField( m_oField ) as AcroFormFieldChoice;

			if ( oAddField != null)
			{
				// The current count is the index one past the last entry, so the new option goes
				// at the end; with 3 options it lands at index 3.
				int iNumOptions = oAddField.Options.Count;
				if ( oAddField.AddOption( sVpOptionLabelValue, null, iNumOptions ) )
				{
					// Edit comes before the selection change and Rebuild after it, so the widget
					// picks up the new entry and the new selection together.
					oAddField.Widget.Edit();
					oAddField.SelectedIndex = iNumOptions; //select the newly added field
					oAddField.Widget.Rebuild();
				}
			}

			return true;
		}

		/// <summary>
		/// Clears all the item entries.
		/// </summary>
		/// <param name="cx">A JavaScript context.</param>
		/// <param name="obj">The current object.</param>
		/// <param name="argc">Number of arguments.</param>
		/// <param name="argv">Array of argument values.</param>
		/// <param name="rval">Return value.</param>
		/// <returns>Whether or not the method succeeded.</returns>
		private bool ClearItems( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			// clearItems takes no arguments; any argument raises an argument-count error.
			if ( argc != 0 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			var oClearField = ProcessGetField( m_oField ) as AcroFormFieldChoice;

			// An already empty list is left alone, so ClearOptions runs only when there is
			// something to remove.
			if (oClearField != null && oClearField.Options.Count > 0)
				oClearField.ClearOptions();

			return true;
		}

		/// <summary>
		/// Returns the actual field being operated on.
		/// </summary>
		/// <param name="pField">The plugin representation of the field.</param>
		/// <returns>The field being operated on by any of the methods.</returns>
		private AcroFormField ProcessGetField( IPDFXFAFormField pField )
		{
			// The direct cast assumes the plugin field is an AcroFormField; any other type gives
			// null here and fails on Kids.
			var oField = pField as AcroFormField;

			// A field with exactly one unnamed kid is a wrapper, and the kid holds the real
			// options, so work goes to the kid.
			if ( oField.Kids.Count == 1 )
			{
				//Use the only child if it has no partial name.  UXF requires fields not to be named.
				var oChild = oField.Kids[0];
				if ( string.IsNullOrEmpty( oChild.NamePartial ) )
					return oChild;
			}

			return oField;
		}

		#endregion
	}
}
