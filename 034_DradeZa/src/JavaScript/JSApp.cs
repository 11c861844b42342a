/*
 * Builds the script-visible "app" object: scripts read properties and call methods on it, and the
 * engine routes each access to a callback here. BuildProperties and BuildMethods register those
 * callbacks under script names, each followed by its finalizer call. Property callbacks take (cx,
 * obj, id, ref vp) and write their result into vp. Method callbacks take (cx, obj, argc, argv, ref
 * rval) and return false through ThrowError when arguments are rejected. Most work goes to the
 * provider returned by PDFFactory.Worker.GetJSAppProvider(). Timers, privileges, trusted functions
 * and document lookup instead go through the context held in m_oContext.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

using Mirilix.Core.Graphics;
using Mirilix.JavaScript;
using Mirilix.JavaScript.Enumerations;
using Mirilix.JavaScript.Interfaces;
using DradeZa.Dependencies;
using DradeZa.Forms;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.JavaScript
{
	/// <summary>
	/// Each instance is bound to one context and exposes a fixed set of property and method
	/// callbacks.
	/// </summary>
	public class JSApp : JSObject
	{
		/// <summary>
		/// The context this object serves: it holds timers, privilege state and trusted functions,
		/// and is passed to the provider for menu commands, URL launches and document opening.
		/// </summary>
		private AJavaScriptContext m_oContext;

#region Internal
		/// <summary>
		/// Stores the context without checking it, so callers must pass a non-null context before
		/// any method that uses m_oContext runs.
		/// </summary>
		public JSApp( AJavaScriptContext pContext )
		{
			m_oContext = pContext;
		}
#endregion

#region Properties
		protected override string ClassName
		{
			get { return "app"; }
		}
#endregion

#region Build Properties
		/// <summary>
		/// Each call pairs a getter with an optional setter, a script name and an access flag.
		/// GetViewer serves four names and reads the property id to tell them apart. GetTrue,
		/// GetFalse and SetNothing back several names with fixed values. The finalizer is called
		/// once, after every registration.
		/// </summary>
		protected override bool BuildProperties()
		{
			BuildProperty( GetFocusRect, SetFocusRect, "focusRect", READ );
			BuildProperty( GetFormsVersion, null, "formsVersion", READ_ONLY );
			BuildProperty( GetFullscreen, SetFullscreen, "fullscreen", READ_ONLY );
			BuildProperty( GetLanguage, null, "language", READ_ONLY );
			BuildProperty( GetNumPlugIns, null, "numPlugIns", READ_ONLY );
			BuildProperty( GetFalse, SetNothing, "openInPlace", READ );
			BuildProperty( GetPlatform, null, "platform", READ_ONLY );
			BuildProperty( GetPlugIns, null, "plugIns", READ_ONLY );
			BuildProperty( GetPrinterNames, null, "printerNames", READ_ONLY );
			BuildProperty( GetRuntimeHighlight, SetRuntimeHighlight, "runtimeHighlight", READ );
			BuildProperty( GetRuntimeHighlightColor, SetRuntimeHighlightColor, "runtimeHighlightColor", READ );
			BuildProperty( GetTrue, SetNothing, "toolbar", READ );
			BuildProperty( GetTrue, SetNothing, "toolbarHorizontal", READ );
			BuildProperty( GetTrue, SetNothing, "toolbarVertical", READ );
			BuildProperty( GetViewer, null, "viewerType", READ_ONLY );
			BuildProperty( GetViewer, null, "viewerVariation", READ_ONLY );
			BuildProperty( GetViewer, null, "viewerVersion", READ_ONLY );
			BuildProperty( GetViewer, null, "viewerVersionRevu", READ_ONLY );

			BuildPropertiesFinalizer();

			return true;
		}

		private bool GetCalculate( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL( Documents.CALCULATE );
			return true;
		}

		private bool SetCalculate( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			Documents.CALCULATE = JavaScriptEngine.JSVAL_TO_BOOLEAN( vp );
			return true;
		}

		/// <summary>
		/// Reads DrawFocusRect from the provider on each access, so the value always reflects the
		/// provider's current state.
		/// </summary>
		private bool GetFocusRect( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			bool bRval = PDFFactory.Worker.GetJSAppProvider().DrawFocusRect;
			JavaScriptEngine.SetBoolRVal( cx, bRval, ref vp );

			return true;
		}

		private bool SetFocusRect( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			// Only real booleans are accepted: app.focusRect = 1 raises a TypeError instead of
			// being coerced.
			if ( !JavaScriptEngine.JSVAL_IS_BOOLEAN( vp ) )
				return ThrowError( cx, JSErrorEnum.TypeError );

			PDFFactory.Worker.GetJSAppProvider().DrawFocusRect = JavaScriptEngine.JSVAL_TO_BOOLEAN( vp );

			return true;
		}

		/// <summary>
		/// Reports the fixed value 9 no matter what the provider supports.
		/// </summary>
		public bool GetFormsVersion( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			JavaScriptEngine.SetIntRVal( cx, 9, ref vp );
			return true;
		}

		/// <summary>
		/// Always reports false.
		/// </summary>
		public bool GetFullscreen( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			JavaScriptEngine.SetBoolRVal( cx, false, ref vp );
			return true;
		}

		public bool SetFullscreen( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			JavaScriptEngine.JSVAL_TO_BOOLEAN( vp );
			return true;
		}
		
		/// <summary>
		/// Reports the fixed code "ENU" whatever the system locale.
		/// </summary>
		public bool GetLanguage( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			JavaScriptEngine.SetStringRVal( cx, "ENU", ref vp );
			return true;
		}
		
		/// <summary>
		/// Reports zero plug-ins, which matches the empty plugIns array and getNthPlugInName always
		/// raising RangeError.
		/// </summary>
		public bool GetNumPlugIns( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			JavaScriptEngine.SetIntRVal( cx, 0, ref vp );
			return true;
		}
		
		/// <summary>
		/// Platform text comes from the provider on each read.
		/// </summary>
		public bool GetPlatform( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			string sRval = PDFFactory.Worker.GetJSAppProvider().Platform;
			JavaScriptEngine.SetStringRVal( cx, sRval, ref vp );
			return true;
		}
		
		/// <summary>
		/// A new, empty script array is created on each read.
		/// </summary>
		public bool GetPlugIns( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			IntPtr oRval = JavaScriptEngine.JS_NewArrayObject( cx, 0, IntPtr.Zero );
			JavaScriptEngine.SetObjectRVal( cx, oRval, ref vp );
			return true;
		}
		
		/// <summary>
		/// Backed by the FormsHighlight preference, so reads and writes go to a setting shared
		/// outside this script object.
		/// </summary>
		public bool GetRuntimeHighlight( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			JavaScriptEngine.SetBoolRVal( cx, APreferences.Keg.FormsHighlight, ref vp );
			return true;
		}
		
		public bool SetRuntimeHighlight( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			// Rejects non-booleans with a TypeError, as SetFocusRect does.
			if ( !JavaScriptEngine.JSVAL_IS_BOOLEAN( vp ) )
				return ThrowError( cx, JSErrorEnum.TypeError );
				
			APreferences.Keg.FormsHighlight = JavaScriptEngine.JSVAL_TO_BOOLEAN( vp );

			return true;
		}
		
		/// <summary>
		/// The color comes from the static AcroFormField highlight color and is converted to a
		/// script color value by CreateColor.
		/// </summary>
		public bool GetRuntimeHighlightColor( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			CreateColor( cx, AcroFormField.GetHighlightColor(), ref vp );
			return true;
		}
		
		/// <summary>
		/// The new color is stored only if TryParseColor accepts the value; anything else raises a
		/// TypeError and leaves the current color unchanged.
		/// </summary>
		public bool SetRuntimeHighlightColor( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			BBColor oColor;
			if ( TryParseColor( cx, vp, out oColor ) )
			{
				AcroFormField.SetHighlightColor( oColor );
				return true;
			}

			return ThrowError( cx, JSErrorEnum.TypeError );
		}
		
		/// <summary>
		/// The provider's name array is copied into a new script array, element by element. An
		/// empty provider list yields an empty array.
		/// </summary>
		public bool GetPrinterNames( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			string[] sNames = PDFFactory.Worker.GetJSAppProvider().PrinterNames;

			IntPtr oRval = JavaScriptEngine.JS_NewArrayObject( cx, 0, IntPtr.Zero );
			JavaScriptEngine.SetObjectRVal( cx, oRval, ref vp );

			for ( int i = 0; i < sNames.Length; ++i )
			{
				// Each name becomes a new engine string stored at index i, so the script array
				// keeps the provider's order.
				IntPtr oStr = JavaScriptEngine.STRING_TO_JSVAL( JavaScriptEngine.JS_NewUCStringCopyZ( cx, sNames[ i ] ) );
				JavaScriptEngine.JS_SetElement( cx, oRval, i, ref oStr );
			}

			return true;
		}
		
		/// <summary>
		/// One callback serves four properties. The engine id is turned into its string name
		/// through a temporary unmanaged buffer of JavaScriptEngine.JSValueSize bytes, and the name
		/// picks the returned value.
		/// </summary>
		public bool GetViewer( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			// Get the attribute name
			IntPtr pIDVal = Marshal.AllocHGlobal( JavaScriptEngine.JSValueSize );

			// The buffer is freed only after ToString has produced a managed string, because the
			// id value is read out of that memory.
			JavaScriptEngine.JS_IdToValue( cx, id, pIDVal );
			string sName = JavaScriptEngine.CreateJSValue( pIDVal ).ToString( cx );

			// Free memory
			Marshal.FreeHGlobal( pIDVal );

			// Set return value	
			string sRval = null;
			// Three names get fixed strings and viewerVersionRevu gets the provider's
			// VersionNumber. Any other name leaves sRval null when it is handed to SetStringRVal.
			switch ( sName )
			{
				case "viewerType":
					sRval = "Exchange-Pro";
					break;
				case "viewerVariation":
					sRval = "Full";
					break;
				case "viewerVersion":
					sRval = "8";
					break;
				case "viewerVersionRevu":
					sRval = PDFFactory.Worker.GetJSAppProvider().VersionNumber;
					break;
			}

			JavaScriptEngine.SetStringRVal( cx, sRval, ref vp );

			return true;
		}
#endregion

#region Build Methods
		/// <summary>
		/// Each registration gives a callback, a script name and a declared argument count.
		/// clearInterval and clearTimeOut share ClearInterval because setInterval and setTimeOut
		/// both return objects that the context tracks the same way.
		/// </summary>
		protected override bool BuildMethods()
		{
            BuildMethod(new JSNativeOld(Alert), "alert", 1);
			BuildMethod( Beep, "beep", 0 );
			BuildMethod( ClearInterval, "clearInterval", 1 );
			BuildMethod( ClearInterval, "clearTimeOut", 1 );
			BuildMethod(new JSNativeOld(ExecDialog), "execDialog", 1);
			BuildMethod(new JSNativeOld(ExecMenuItem), "execMenuItem", 1);
			BuildMethod(new JSNativeOld(GetNthPluginName), "getNthPlugInName", 1);
			BuildMethod(new JSNativeOld(GetPath), "getPath", 0);
			BuildMethod(new JSNativeOld(GetString), "getString", 2);
			BuildMethod(new JSNativeOld(GoBack), "goBack", 0);
			BuildMethod(new JSNativeOld(GoForward), "goForward", 0);
			BuildMethod(new JSNativeOld(LaunchURL), "launchURL", 1);
			BuildMethod(new JSNativeOld(MailMsg), "mailMsg", 1);
			BuildMethod(new JSNativeOld(OpenDoc), "openDoc", 1);
			BuildMethod(new JSNativeOld(PopUpMenu), "popUpMenu", 0);
			BuildMethod(new JSNativeOld(PopupMenuEx), "popUpMenuEx", 1);
			BuildMethod(new JSNativeOld(Response), "response", 1);
			BuildMethod(new JSNativeOld(SetInterval), "setInterval", 2);
			BuildMethod(new JSNativeOld(SetTimeOut), "setTimeOut", 2);
			BuildMethod(new JSNativeOld(BeginPriv), "beginPriv", 0);
			BuildMethod(new JSNativeOld(EndPriv), "endPriv", 0);
			BuildMethod(new JSNativeOld(TrustedFunction), "trustedFunction", 1);
			BuildMethod(new JSNativeOld(TrustPropagatorFunction), "trustPropagatorFunction", 1);

			BuildMethodsFinalizer();

			return true;
		}

		/// <summary>
		/// Parameters are gathered into a dictionary keyed by parameter name. Only supplied ones
		/// are present, so each is probed with TryGetValue, and a missing cMsg raises
		/// MissingArgError.
		/// </summary>
		public bool Alert( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			Dictionary<string, IntPtr> oArgs = ProcessOptionalParameters( cx, argc, argv, "cMsg", "nIcon", "nType", "cTitle", "oDoc", "oCheckbox" );

			string sMessage = null;
			IntPtr pMessage;
			if ( oArgs.TryGetValue( "cMsg", out pMessage ) )
			{
				IntPtr oJSString = JavaScriptEngine.JS_ValueToString( cx, pMessage );
				sMessage = JavaScriptEngine.JS_GetStringBytes( cx, oJSString );
				// Line endings are normalised only when the text has no CRLF. Lone LF wins over
				// lone CR: "a\nb" becomes "a\r\nb", "a\rb" becomes "a\r\nb", and "a\r\nb\nc" is
				// left unchanged.
				if ( !sMessage.Contains( "\r\n" ) )
				{
					if ( sMessage.Contains( "\n" ) )
						sMessage = sMessage.Replace( "\n", "\r\n" );
					else if ( sMessage.Contains( "\r" ) )
						sMessage = sMessage.Replace( "\r", "\r\n" );
				}
			}
			else
				return ThrowError( cx, JSErrorEnum.MissingArgError );

			// With nIcon absent this stays 0, which maps to the Error icon below.
			int nIcon = 0;
			IntPtr pVal;
			if ( oArgs.TryGetValue( "nIcon", out pVal ) )
				nIcon = JavaScriptEngine.JSVAL_TO_INT( pVal );

			int nType = 0;
			if ( oArgs.TryGetValue( "nType", out pVal ) )
				nType = JavaScriptEngine.JSVAL_TO_INT( pVal );

			// The provider's default title is used unless cTitle is supplied.
			string sTitle = PDFFactory.Worker.GetJSAppProvider().DefaultDialogTitle;
			if ( oArgs.TryGetValue( "cTitle", out pVal ) )
			{
				IntPtr oJSString = JavaScriptEngine.JS_ValueToString( cx, pVal );
				sTitle = JavaScriptEngine.JS_GetStringBytes( cx, oJSString );
			}

			string sCheckbox = null;
			bool bCheckboxInitialValue = false;
			IntPtr oCheckBoxParam = IntPtr.Zero;
			// When oCheckbox is supplied, its cMsg gives the checkbox text (falling back to a
			// fixed sentence) and its bInitialValue gives the starting state. Undefined properties
			// keep the defaults.
			if ( oArgs.TryGetValue( "oCheckbox", out oCheckBoxParam ) )
			{
				oCheckBoxParam = JavaScriptEngine.JSVAL_TO_OBJECT( oCheckBoxParam );

				IntPtr pCheckboxVal = IntPtr.Zero;
				JavaScriptEngine.JS_LookupUCProperty( cx, oCheckBoxParam, "cMsg", ref pCheckboxVal );
				if ( !JavaScriptEngine.JSVAL_IS_VOID( pCheckboxVal ) )
				{
					IntPtr oJSString = JavaScriptEngine.JS_ValueToString( cx, pCheckboxVal );
					sCheckbox = JavaScriptEngine.JS_GetStringBytes( cx, oJSString );
				}
				else
					sCheckbox = "Do not show this message again";

				IntPtr pCheckboxInitVal = IntPtr.Zero;
				JavaScriptEngine.JS_LookupUCProperty( cx, oCheckBoxParam, "bInitialValue", ref pCheckboxInitVal );
				if ( !JavaScriptEngine.JSVAL_IS_VOID( pCheckboxInitVal ) )
					bCheckboxInitialValue = JavaScriptEngine.JSVAL_TO_BOOLEAN( pCheckboxInitVal );
			}

			// Icon types
			//  0 Error
			//  1 Warning
			//  2 Question
			//  3 Status
			AlertImageTypeEnum eIcon;
			// Icon codes 0 to 3 map as listed above, with 3 showing no image; any other number,
			// such as 7 or -1, falls back to Error.
			switch ( nIcon )
			{
				case 0:
					eIcon = AlertImageTypeEnum.Error;
					break;
				case 1:
					eIcon = AlertImageTypeEnum.Warning;
					break;
				case 2:
					eIcon = AlertImageTypeEnum.Message;
					break;
				case 3:
					eIcon = AlertImageTypeEnum.None;
					break;
				default:
					eIcon = AlertImageTypeEnum.Error;
					break;
			}

			// Button types
			//  0 OK (default)
			//  1 OK, CANCEL
			//  2 YES, NO
			//  3 YES, NO, CANCEL
			AlertButtonTypeEnum eButton;
			// Codes 0 to 3 choose the button set; any other number falls back to a lone OK button.
			switch ( nType )
			{
				case 0:
					eButton = AlertButtonTypeEnum.OK;
					break;
				case 1:
					eButton = AlertButtonTypeEnum.OK_Cancel;
					break;
				case 2:
					eButton = AlertButtonTypeEnum.Yes_No;
					break;
				case 3:
					eButton = AlertButtonTypeEnum.Yes_No_Cancel;
					break;
				default:
					eButton = AlertButtonTypeEnum.OK;
					break;
			}
			
			var oData = new AlertData
			{
				Title = sTitle,
				Message = sMessage,
				ButtonType = eButton,
				ImageType = eIcon,
				ShowCheckBox = oCheckBoxParam != IntPtr.Zero,
				CheckBoxMessage = sCheckbox,
				CheckBoxValue = bCheckboxInitialValue
			};

			// The provider's integer button result becomes the script's return value.
			int nButtonResult = PDFFactory.Worker.GetJSAppProvider().PresentAlert( oData );

			// CheckBoxValue is read back from the same AlertData after the dialog, so the user's
			// final choice is written to bAfterValue on the caller's checkbox object.
			if ( oCheckBoxParam != IntPtr.Zero )
			{
				IntPtr pResult = JavaScriptEngine.BOOLEAN_TO_JSVAL( oData.CheckBoxValue );
				JavaScriptEngine.JS_SetUCProperty( cx, oCheckBoxParam, "bAfterValue", pResult );
			}

			JavaScriptEngine.SetIntRVal( cx, nButtonResult, ref rval );
			return true;
		}

		/// <summary>
		/// The type defaults to 4 and is read only when exactly one argument is given. With two or
		/// more arguments the default stays, and the number is passed to the provider unchecked.
		/// </summary>
		public bool Beep( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			// Beep Types
			// 0 Error
			// 1 Warning
			// 2 Question
			// 3 Status
			// 4 Default
			int nBeepType = 4;

			// Process parameter values.
			if ( argc == 1 )
				nBeepType = JavaScriptEngine.JSVAL_TO_INT( argv[ 0 ] );

			PDFFactory.Worker.GetJSAppProvider().Beep( nBeepType );
			return true;
		}

		/// <summary>
		/// Needs exactly one argument, and it must be an object, normally the one returned by
		/// setInterval or setTimeOut. A number raises a TypeError before the context is touched.
		/// </summary>
		public bool ClearInterval( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			if ( argc < 1 )
				return ThrowError( cx, JSErrorEnum.MissingArgError );

			if ( argc > 1 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			IntPtr oIntervalVal = argv[ 0 ];
			if ( !JavaScriptEngine.JSVAL_IS_OBJECT( oIntervalVal ) )
				return ThrowError( cx, JSErrorEnum.TypeError );

			IntPtr oInterval = JavaScriptEngine.JSVAL_TO_OBJECT( oIntervalVal );
			m_oContext.ClearInterval( oInterval );

			return true;
		}

		/// <summary>
		/// Argument handling is left entirely to the provider, which also receives this object.
		/// </summary>
		public bool ExecDialog( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			return PDFFactory.Worker.GetJSAppProvider().ExecDialog( this, cx, obj, argc, argv, ref rval );
		}

		public bool ExecMenuItem( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			// Exactly one argument is required; it is coerced to a string and passed as the
			// command name.
			if ( argc != 1 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			IntPtr pZoomType = JavaScriptEngine.JS_ValueToString( cx, argv[ 0 ] );
			string sMenuItem = JavaScriptEngine.JS_GetStringBytes( cx, pZoomType );

			// The provider's result becomes this native's success flag, so a false return tells
			// the engine the call failed.
			return PDFFactory.Worker.GetJSAppProvider().ExecuteCommand( m_oContext, cx, sMenuItem );
		}
		
		/// <summary>
		/// Reads argv[0] and argv[1] directly, so callers must pass both arguments. Only the
		/// "EScript" component is recognised; an unknown key under it returns an empty string
		/// without logging.
		/// </summary>
		public bool GetString( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			IntPtr pCom = JavaScriptEngine.JS_ValueToString( cx, argv[0] );
			string sCom = JavaScriptEngine.JS_GetStringBytes( cx, pCom );

			IntPtr pKey = JavaScriptEngine.JS_ValueToString( cx, argv[1] );
			string sKey = JavaScriptEngine.JS_GetStringBytes( cx, pKey );

			string sRval = "";
			if ( sCom == "EScript" )
			{
				switch ( sKey )
				{
					case "IDS_GREATER_THAN":
						sRval = Resources.JScript_IDS_GREATER_THAN;
						break;
					case "IDS_GT_AND_LT":
						sRval = Resources.JScript_IDS_GT_AND_LT;
						break;
					case "IDS_LESS_THAN":
						sRval = Resources.JScript_IDS_LESS_THAN;
						break;
					case "IDS_INVALID_MONTH":
						sRval = Resources.JScript_IDS_INVALID_MONTH;
						break;
					case "IDS_INVALID_DATE":
						sRval = Resources.JScript_IDS_INVALID_DATE;
						break;
					case "IDS_INVALID_DATE2":
						sRval = Resources.JScript_IDS_INVALID_DATE2;
						break;
					case "IDS_INVALID_VALUE":
						sRval = Resources.JScript_IDS_INVALID_VALUE;
						break;
					case "IDS_AM":
						sRval = Resources.JScript_IDS_AM;
						break;
					case "IDS_PM":
						sRval = Resources.JScript_IDS_PM;
						break;
					case "IDS_MONTH_INFO":
						sRval = Resources.JScript_IDS_MONTH_INFO;
						break;
					case "IDS_STARTUP_CONSOLE_MSG":
						// The startup message resource is formatted with the provider's
						// VersionNumber as its single format argument.
						sRval = String.Format( Resources.JScript_IDS_STARTUP_CONSOLE_MSG, PDFFactory.Worker.GetJSAppProvider().VersionNumber );
						break;
					default:
						break;
				}
			}
			else
			{
				// Other components are logged through PDFUtil.Report and still return an empty
				// string.
				PDFUtil.Report.Msg( "JSApp.GetString() Unknown Parameters: " + sCom + ", " + sKey );
			}

			JavaScriptEngine.SetStringRVal( cx, sRval, ref rval );
			return true;

		}

		/// <summary>
		/// Accepts up to six parameters. With none at all, bUI stays true and every address and
		/// text field stays null, leaving the provider to present its own UI.
		/// </summary>
		private bool MailMsg( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			// A common usage scenario is to pass no arguments,
			// which invokes the current mail client.
			if ( argc > 6 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			// Process parameter values.
			var oArgs = ProcessOptionalParameters( cx, argc, argv, "bUI", "cTo", "cCc", "cBcc", "cSubject", "cMsg" );

			IntPtr pVal;
			bool bUI = true;
			if ( oArgs.TryGetValue( "bUI", out pVal ) )
				bUI = JavaScriptEngine.JSVAL_TO_BOOLEAN( pVal );

			string sTo = null;
			if ( oArgs.TryGetValue( "cTo", out pVal ) )
				sTo = JavaScriptEngine.JS_GetStringBytes( cx, JavaScriptEngine.JS_ValueToString( cx, pVal ) );

			string sCc = null;
			if ( oArgs.TryGetValue( "cCc", out pVal ) )
				sCc = JavaScriptEngine.JS_GetStringBytes( cx, JavaScriptEngine.JS_ValueToString( cx, pVal ) );

			string sBcc = null;
			if ( oArgs.TryGetValue( "cBcc", out pVal ) )
				sBcc = JavaScriptEngine.JS_GetStringBytes( cx, JavaScriptEngine.JS_ValueToString( cx, pVal ) );

			string sSubject = null;
			if ( oArgs.TryGetValue( "cSubject", out pVal ) )
				sSubject = JavaScriptEngine.JS_GetStringBytes( cx, JavaScriptEngine.JS_ValueToString( cx, pVal ) );

			string sMsg = null;
			if ( oArgs.TryGetValue( "cMsg", out pVal ) )
				sMsg = JavaScriptEngine.JS_GetStringBytes( cx, JavaScriptEngine.JS_ValueToString( cx, pVal ) );

			// The provider's result becomes the native's success flag.
			return PDFFactory.Worker.GetJSAppProvider().Mail( bUI, sTo, sCc, sBcc, sSubject, sMsg );
		}

		private bool OpenDoc( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			// Between one and six arguments are accepted, and cPath is the only required one.
			if ( argc < 1 || argc > 6 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			// Process parameter values.

			var oArgs = ProcessOptionalParameters( cx, argc, argv, "cPath", "oDoc", "cFS", "bHidden", "bUseConv", "cDest" );

			IntPtr pVal;
			if ( !oArgs.TryGetValue( "cPath", out pVal ) )
				return ThrowError( cx, JSErrorEnum.MissingArgError );

			string sPath = JavaScriptEngine.JS_GetStringBytes( cx, JavaScriptEngine.JS_ValueToString( cx, pVal ) );

			Document m_oDoc = null;
			// An oDoc argument must be an object. It is matched against the open documents by
			// comparing each one's JSDoc pointer, and a value matching none raises ReferenceError.
			if ( oArgs.TryGetValue( "oDoc", out pVal ) )
			{
				IntPtr oObject = IntPtr.Zero;
				IJSValue oVal = JavaScriptEngine.CreateJSValue( pVal );
				if ( !JavaScriptEngine.JS_ValueToObject( cx, oVal, ref oObject ) )
					return ThrowError( cx, JSErrorEnum.TypeError );

				// Only documents that already have a JavaScript context can match, since the
				// comparison reads their context's JSDoc.
				foreach ( Document oDoc in m_oContext.JSDoc.Document.Documents )
				{
					if ( oDoc.HasJavaScriptContext && oDoc.JavaScriptContext.JSDoc.Pointer == oObject )
					{
						m_oDoc = oDoc;
						break;
					}
				}

				if ( m_oDoc == null )
					return ThrowError( cx, JSErrorEnum.ReferenceError );
			}

			string sFileSystem = String.Empty;
			if ( oArgs.TryGetValue( "cFS", out pVal ) )
			{
				sFileSystem = JavaScriptEngine.JS_GetStringBytes( cx, JavaScriptEngine.JS_ValueToString( cx, pVal ) );
				// Only the empty file system name passes; "CHTTP" raises NotSupportedError and any
				// other text raises TypeError.
				switch ( sFileSystem )
				{
					case "":
						// case sensitive local file
						break;
					case "CHTTP":
						// remote file, sPath will be URL
						// not supported in this version
						return ThrowError( cx, JSErrorEnum.NotSupportedError );
					default:
						return ThrowError( cx, JSErrorEnum.TypeError );
				}
			}

			bool bHidden = false;
			if ( oArgs.TryGetValue( "bHidden", out pVal ) )
				bHidden = JavaScriptEngine.JSVAL_TO_BOOLEAN( pVal );

			bool bUseConv = false;
			if ( oArgs.TryGetValue( "bUseConv", out pVal ) )
				bUseConv = JavaScriptEngine.JSVAL_TO_BOOLEAN( pVal );

			// A true bUseConv ends the call with NotSupportedError before any provider call.
			if ( bUseConv )
				return ThrowError( cx, JSErrorEnum.NotSupportedError );

			string sDest = null;
			if ( oArgs.TryGetValue( "cDest", out pVal ) )
				sDest = JavaScriptEngine.JS_GetStringBytes( cx, JavaScriptEngine.JS_ValueToString( cx, pVal ) );

			// m_oDoc stays null when no oDoc was given; the provider receives it together with the
			// parsed path, hidden flag and destination.
			return PDFFactory.Worker.GetJSAppProvider().Open( m_oContext, cx, m_oDoc, sPath, bHidden, sDest, ref rval );
		}

		/// <summary>
		/// Both popup-menu variants pass every argument unchanged to the provider.
		/// </summary>
		public bool PopUpMenu( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			return PDFFactory.Worker.GetJSAppProvider().PopUpMenu( cx, obj, argc, argv, ref rval );
		}

		public bool PopupMenuEx( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			return PDFFactory.Worker.GetJSAppProvider().PopupMenuEx( cx, obj, argc, argv, ref rval );
		}

		/// <summary>
		/// cQuestion is required; the title, default text, password flag and label each fall back
		/// to a default when absent.
		/// </summary>
		public bool Response( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			// Process parameter values.
			var oArgs = ProcessOptionalParameters( cx, argc, argv, "cQuestion", "cTitle", "cDefault", "bPassword", "cLabel" );

			string sQuestion = null;
			IntPtr pQuestion;
			if ( oArgs.TryGetValue( "cQuestion", out pQuestion ) )
			{
				IntPtr oJSString = JavaScriptEngine.JS_ValueToString( cx, pQuestion );
				sQuestion = JavaScriptEngine.JS_GetStringBytes( cx, oJSString );
				// Unlike Alert, only LF is converted here: "a\rb" stays unchanged, while "a\nb"
				// becomes "a\r\nb".
				if ( !sQuestion.Contains( "\r\n" ) )
					sQuestion = sQuestion.Replace( "\n", "\r\n" );
			}
			else
				return ThrowError( cx, JSErrorEnum.MissingArgError );

			string sTitle = PDFFactory.Worker.GetJSAppProvider().DefaultDialogTitle;
			IntPtr pVal;
			if ( oArgs.TryGetValue( "cTitle", out pVal ) )
			{
				IntPtr oJSString = JavaScriptEngine.JS_ValueToString( cx, pVal );
				sTitle = JavaScriptEngine.JS_GetStringBytes( cx, oJSString );
			}

			string sDefault = "";
			IntPtr pDefaultVal;
			if ( oArgs.TryGetValue( "cDefault", out pDefaultVal ) )
			{
				IntPtr oJSString = JavaScriptEngine.JS_ValueToString( cx, pDefaultVal );
				sDefault = JavaScriptEngine.JS_GetStringBytes( cx, oJSString );
			}

			bool bPassword = false;
			IntPtr pPasswordVal;
			if ( oArgs.TryGetValue( "bPassword", out pPasswordVal ) )
				bPassword = JavaScriptEngine.JSVAL_TO_BOOLEAN( pPasswordVal );

			string sLabel = "";
			IntPtr pLabelVal;
			if ( oArgs.TryGetValue( "cLabel", out pLabelVal ) )
			{
				IntPtr oJSString = JavaScriptEngine.JS_ValueToString( cx, pLabelVal );
				sLabel = JavaScriptEngine.JS_GetStringBytes( cx, oJSString );
			}

			var oData = new ResponseData
			{
				Title = sTitle,
				Question = sQuestion,
				Default = sDefault,
				Password = bPassword,
				Label = sLabel,
			};

			string sRval = PDFFactory.Worker.GetJSAppProvider().PresentResponse( oData );

			// A null from the provider reaches the script as null rather than an empty string.
			if ( sRval != null )
				JavaScriptEngine.SetStringRVal( cx, sRval, ref rval );
			else
				JavaScriptEngine.SetNullRVal( cx, ref rval );

			return true;
		}

		/// <summary>
		/// Passes false for pFireOnce, so the expression repeats every period.
		/// </summary>
		public bool SetInterval( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			return ProcessSetInterval( cx, obj, argc, argv, ref rval, false );
		}

		/// <summary>
		/// Passes true for pFireOnce, so the expression runs once.
		/// </summary>
		public bool SetTimeOut( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			return ProcessSetInterval( cx, obj, argc, argv, ref rval, true );
		}

		private bool ProcessSetInterval( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval, bool pFireOnce )
		{
			// Exactly two arguments are required; missing values fall back to an empty expression
			// and 0 milliseconds.
			if ( argc < 2 )
				return ThrowError( cx, JSErrorEnum.MissingArgError );

			if ( argc > 2 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			var oArgs = ProcessOptionalParameters( cx, argc, argv, "cExpr", "nMilliseconds" );
			string sExpr = GetArg( oArgs, "cExpr", "", cx );
			int nMilliseconds = GetArg( oArgs, "nMilliseconds", 0 );

			// The timer's script object is created before the timer is registered with the
			// context. That object is returned, and ClearInterval later accepts it to stop the
			// timer.
			var oTimeOut = new JSTimeOut( m_oContext, sExpr, nMilliseconds, pFireOnce );
			IntPtr oPointer = oTimeOut.JSNewObject( cx, IntPtr.Zero, IntPtr.Zero );

			m_oContext.SetInterval( oTimeOut );
			JavaScriptEngine.SetObjectRVal( cx, oPointer, ref rval );
			return true;
		}

		/// <summary>
		/// Always raises RangeError, matching the zero reported by numPlugIns.
		/// </summary>
		public bool GetNthPluginName( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			return ThrowError( cx, JSErrorEnum.RangeError );
		}

		public bool GetPath( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			// The privilege check runs before any argument is read, so an unprivileged call fails
			// even with valid arguments.
			if ( argc > 2 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			if ( !m_oContext.HasPrivileges( false, false ) )
				return ThrowError( cx, JSErrorEnum.NotAllowedError );

			var oArgs = ProcessOptionalParameters( cx, argc, argv, "cCategory", "cFolder" );
			// Defaults give category "app" and folder "root"; an unknown pair makes TryGetPath
			// fail and raises TypeError.
			string sCategory = GetArg( oArgs, "cCategory", "app", cx );
			string sFolder = GetArg( oArgs, "cFolder", "root", cx );

			string sPath;
			if ( !PDFFactory.Worker.GetJSAppProvider().TryGetPath( sCategory, sFolder, out sPath ) )
				return ThrowError( cx, JSErrorEnum.TypeError );
			
			// The provider's path is converted by PlatformToDIPath before it is returned.
			sPath = PlatformToDIPath( sPath );
			JavaScriptEngine.SetStringRVal( cx, sPath, ref rval );

			return true;
		}

		/// <summary>
		/// Takes no arguments and steps the provider's view history back; rval is left unset.
		/// </summary>
		private bool GoBack( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			if ( argc > 0 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			PDFFactory.Worker.GetJSAppProvider().PreviousView();

			return true;
		}

		/// <summary>
		/// Mirror of GoBack, stepping the view history forward.
		/// </summary>
		private bool GoForward( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			if ( argc > 0 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			PDFFactory.Worker.GetJSAppProvider().NextView();

			return true;
		}

		private bool LaunchURL( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			// One or two arguments are accepted; a missing cURL becomes an empty string.
			if ( argc < 1 )
				return ThrowError( cx, JSErrorEnum.MissingArgError );

			if ( argc > 2 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			// Process parameter values.
			var oArgs = ProcessOptionalParameters( cx, argc, argv, "cURL", "bNewFrame" );
			string sURL = GetArg( oArgs, "cURL", "", cx );
			bool bNewFrame = GetArg( oArgs, "bNewFrame", false );

			// Only the URL and context reach the provider, whose result becomes the success flag.
			return PDFFactory.Worker.GetJSAppProvider().LaunchURL( m_oContext, cx, sURL );
		}

		/// <summary>
		/// Raises the context's privilege level without checking arguments. Pairing with endPriv is
		/// left to the script.
		/// </summary>
		public bool BeginPriv( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			m_oContext.RaisePrivileges();
			return true;
		}

		/// <summary>
		/// Lowers the context's privilege level set by beginPriv.
		/// </summary>
		public bool EndPriv( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			m_oContext.LowerPrivileges();
			return true;
		}

		/// <summary>
		/// Exactly one argument and privileged execution are required. The function object is
		/// registered as trusted with the context and returned, so a script can write f =
		/// app.trustedFunction(function(){...}).
		/// </summary>
		public bool TrustedFunction( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			if ( argc < 1 )
				return ThrowError( cx, JSErrorEnum.MissingArgError );

			if ( argc > 1 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			if ( !m_oContext.HasPrivileges( false, true ) )
				return ThrowError( cx, JSErrorEnum.NotAllowedError );

			IntPtr oVal;
			oVal = ProcessOptionalParameters( cx, argc, argv, "oFunc" )[ "oFunc" ];
			oVal = JavaScriptEngine.JSVAL_TO_OBJECT( oVal );
			m_oContext.TrustFunction( oVal );

			JavaScriptEngine.SetObjectRVal( cx, oVal, ref rval );

			return true;
		}

		/// <summary>
		/// Same checks and flow as TrustedFunction, but registers the function through the
		/// context's TrustPropagatorFunction.
		/// </summary>
		public bool TrustPropagatorFunction( IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval )
		{
			if ( argc < 1 )
				return ThrowError( cx, JSErrorEnum.MissingArgError );

			if ( argc > 1 )
				return ThrowError( cx, JSErrorEnum.NumberOfArgsError );

			if ( !m_oContext.HasPrivileges( false, true ) )
				return ThrowError( cx, JSErrorEnum.NotAllowedError );

			IntPtr oVal;
			oVal = ProcessOptionalParameters( cx, argc, argv, "oFunc" )[ "oFunc" ];

			oVal = JavaScriptEngine.JSVAL_TO_OBJECT( oVal );
			m_oContext.TrustPropagatorFunction( oVal );

			JavaScriptEngine.SetObjectRVal( cx, oVal, ref rval );

			return true;
		}
#endregion
	}
}
