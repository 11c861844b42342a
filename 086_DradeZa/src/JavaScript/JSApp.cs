using System;
using System.Linq;
using System.Text;

using System.Windows.Forms;

using Microsoft.ClearScript;
using Mirilix.JavaScript;
using DradeZa.Dependencies;
using DradeZa.Forms;
using DradeZa.Util;
using Mirilix.Core.Brand;

namespace DradeZa.JavaScript
{
	public partial class JSApp
	{
#if REPEATED_DECLARATION // repeats P Checkbox kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public class Checkbox
		{
			public String cMsg;
			public bool bInitialValue;
			public bool bAfterValue;
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P m_oContext kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		AJavaScriptContext m_oContext;
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M .ctor(AJavaScriptContext) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public JSApp( AJavaScriptContext pContext )
		{
			m_oContext = pContext;
		}
#endif // REPEATED_DECLARATION

		public bool focusRect
		{
			get { return PDFFactory.Worker.GetJSAppProvider().DrawFocusRect; }
		}

		public int formsVersion
		{
			get { return 9; }
		}

		public bool fullscreen
		{
			get { return false; }
			// Writes are accepted and dropped so scripts that assign this do not fail; reads
			// always return false.
			set { }
		}

		public string language
		{
			get { return "ENU"; }
		}

		public int numPlugIns
		{
			get { return 0; }
		}

		public bool openInPlace
		{
			get { return false; }
			set { }
		}

		public string platform
		{
			get { return PDFFactory.Worker.GetJSAppProvider().Platform; }
		}

		public ScriptObject plugIns
		{
			// Always an empty array, matching numPlugIns of zero.
			get { return m_oContext.CreateArrayWrapper( new object[0] ).ScriptObject; }
		}

		public ScriptObject printerNames
		{
			get { return m_oContext.CreateArrayWrapper(PDFFactory.Worker.GetJSAppProvider().PrinterNames).ScriptObject; }
		}

		public bool runtimeHighlight
		{
			get
			{
				return APreferences.Keg.FormsHighlight;
			}
			set
			{
				// The preference is written before RefreshDocument is set, so the refresh sees the
				// new value.
				APreferences.Keg.FormsHighlight = value;
				m_oContext.RefreshDocument = true;
			}
		}

		public ScriptObject runtimeHighlightColor
		{
			get
			{
				return m_oContext.CreateColor( AcroFormField.GetHighlightColor() ).ScriptObject;
			}
			set
			{
				// The script value is parsed into a color before it is stored; the getter returns
				// a fresh color object each time.
				AcroFormField.SetHighlightColor( AJavaScriptContext.ParseColor( value ) );
				m_oContext.RefreshDocument = true;
			}
		}

		public bool toolbar
		{
			get { return true; }
			set { }
		}

		public bool toolbarHorizontal
		{
			get { return true; }
			set { }
		}

		public bool toolbarVertical
		{
			get { return true; }
			set { }
		}

		public string viewerType
		{
			get { return "Exchange-Pro"; }
		}

		public string viewerVariation
		{
			get { return "Full"; }
		}

		public string viewerVersion
		{
			get { return "8"; }
		}

		public string viewerVersionRevu
		{
			get { return PDFFactory.Worker.GetJSAppProvider().VersionNumber; }
		}

		public int alert( object o )
		{
			ScriptObject alertObject;
			string msgString;

			// Script objects take the object-literal form, strings are shown as they are, and any
			// other value is shown by its string conversion.
			alertObject = o as ScriptObject;
			if( alertObject != null )
			{
				 return alert( alertObject );
			}
			else if( (msgString = o as String) != null )
			{
				return alert( msgString, nIcon: 0 );
			}
			else
			{
				string msg = Convert.ToString( o );
				return alert( msg, nIcon: 0 );
			}
		}

		public int alert( ScriptObject alertObject )
		{
			// cMsg is required; the other fields default as in the positional overload.
			return alert(
				(string)alertObject.GetProperty( "cMsg" ),
				alertObject.GetOptional( "nIcon", 0 ),
				alertObject.GetOptional( "nType", 0 ),
				alertObject.GetOptional<String>( "cTitle" , null ),
				alertObject.GetOptional<object>( "oDoc" , null ),
				alertObject.GetOptional<ScriptObject>( "oCheckbox", null )
			);
		}

		public int alert( string cMsg, int nIcon = 0, int nType = 0, string cTitle = null, object oDoc = null, ScriptObject oCheckbox = null )
		{
			if( cTitle == null )
			{
				cTitle = PDFFactory.Worker.GetJSAppProvider().DefaultDialogTitle;
			}

			string cBoxMsg = "Do not show this message again";
			bool cBoxValue = false;

			if( oCheckbox != null )
			{
				if( oCheckbox.PropertyNames.Contains( "cMsg" ) )
				{
					// A cMsg that is not a string keeps the default text.
					cBoxMsg = oCheckbox["cMsg"] as string ?? cBoxMsg;
				}

				if( oCheckbox.PropertyNames.Contains( "bInitialValue" ) )
				{
					// The value goes through its string form, so true/"true" give true; anything
					// unparsable, such as 1, leaves the box unchecked because TryParse yields
					// false on failure.
					bool.TryParse( Convert.ToString( oCheckbox["bInitialValue"] ), out cBoxValue );
				}
			}

			// Collapse CRLF to LF first, then expand every LF, so existing pairs are not doubled:
			// "a\r\nb\nc" becomes "a\r\nb\r\nc".
			cMsg = cMsg.Replace( "\r\n", "\n" ).Replace( "\n", "\r\n" );

			AlertData pAlertData = new AlertData
			{
				Title = cTitle,
				Message = cMsg,
				ButtonType = ( AlertButtonTypeEnum ) nType,
				ImageType = (AlertImageTypeEnum)nIcon,
				ShowCheckBox = oCheckbox != null,
				CheckBoxMessage = cBoxMsg,
				CheckBoxValue = cBoxValue,
			};

			int result = PDFFactory.Worker.GetJSAppProvider().PresentAlert( pAlertData );

			// Reads back the CheckBoxValue of the same AlertData passed to PresentAlert, so
			// whatever box state the provider leaves there is what the script sees in bAfterValue.
			if( oCheckbox != null )
			{
				oCheckbox["bAfterValue"] = pAlertData.CheckBoxValue;
			}

			return result;
		}

#if REPEATED_DECLARATION // repeats M beep(int) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public void beep( int nType = 4 )
		{
			PDFFactory.Worker.GetJSAppProvider().Beep( nType );
		}
#endif // REPEATED_DECLARATION

		public void clearInterval( ScriptObject timeout )
		{
			m_oContext.ClearInterval( timeout );
		}

		public void clearTimeOut( ScriptObject timeout )
		{
			// Timeouts and intervals share one registry, so both are cleared the same way.
			m_oContext.ClearInterval( timeout );
		}

		public string execDialog( ScriptObject monitor, ScriptObject inheritDialog = null, ScriptObject parentDoc = null )
		{
			// An argument carrying a "monitor" property is the object-literal form; its fields are
			// unpacked and passed back through the positional form.
			if( monitor.GetProperty( "monitor" ) is Undefined == false )
			{
				ScriptObject m2 = monitor["monitor"] as ScriptObject; //* Current dialog box-ID returned by app.exec monitor.
				ScriptObject i2 = monitor["inheritDialog"] as ScriptObject; //* Use dialog-box IDs up to and include this name.
				ScriptObject p2 = monitor["parentDoc"] as ScriptObject;// Closing this document closes the query dialog.

				return execDialog( m2, i2, p2);
			}

			return PDFFactory.Worker.GetJSAppProvider().ExecDialog( this, monitor, inheritDialog, parentDoc );
		}

#if REPEATED_DECLARATION // repeats M execMenuItem(string) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public Boolean execMenuItem( string command )
		{
			return PDFFactory.Worker.GetJSAppProvider().ExecuteCommand( m_oContext, command );
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M getNthPluginName(object[]) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public object getNthPluginName( params object[] a )
		{
			throw new JSError( JSErrorEnum.FeatureNotAllowed );
		}
#endif // REPEATED_DECLARATION

		public String getPath( String category = "app", String folder = "root" )
		{
			// The privilege check comes before any path lookup, so unprivileged callers learn
			// nothing about whether a category or folder exists.
			if( m_oContext.HasPrivileges() == false )
			{
				throw new JSError( JSErrorEnum.Privileges );
			}

			String result;
			if( PDFFactory.Worker.GetJSAppProvider().TryGetPath( category, folder, out result ) == false )
			{
				throw new JSError( JSErrorEnum.BadParameters );
			}

			// Backslashes become slashes first so the colon step sees a single separator style:
			// "C:\Users\x" becomes "/C/Users/x".
			result = result.Replace( '\\', '/' );

			// Windows style volume designators are not allowed, replace with slash
			if( result.IndexOf( ':' ) > -1)
			{
				result = '/' + result.Replace( ":", "" );
			}

			return result;
		}

#if REPEATED_DECLARATION // repeats M getString(string,string) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public string getString(string key1, string key2)
		{
			string value = "";
			// Unknown keys under EScript silently return an empty string; only an unknown first
			// key is reported.
			if (key1 == "EScript")
			{
				switch (key2)
				{
					case "IDS_GREATER_THAN":
						value = Properties.Resources.JScript_IDS_GREATER_THAN;
						break;
					case "IDS_GT_AND_LT":
						value = Properties.Resources.JScript_IDS_GT_AND_LT;
						break;
					case "IDS_LESS_THAN":
						value = Properties.Resources.JScript_IDS_LESS_THAN;
						break;
					case "IDS_INVALID_MONTH":
						value = Properties.Resources.JScript_IDS_INVALID_MONTH;
						break;
					case "IDS_INVALID_DATE":
						value = Properties.Resources.JScript_IDS_INVALID_DATE;
						break;
					case "IDS_INVALID_DATE2":
						value = Properties.Resources.JScript_IDS_INVALID_DATE2;
						break;
					case "IDS_INVALID_VALUE":
						value = Properties.Resources.JScript_IDS_INVALID_VALUE;
						break;
					case "IDS_AM":
						value = Properties.Resources.JScript_IDS_AM;
						break;
					case "IDS_PM":
						value = Properties.Resources.JScript_IDS_PM;
						break;
					case "IDS_MONTH_INFO":
						value = Properties.Resources.JScript_IDS_MONTH_INFO;
						break;
					case "IDS_STARTUP_CONSOLE_MSG":
						// The startup message is a format string that takes the application
						// version number.
						value = String.Format(Properties.Resources.JScript_IDS_STARTUP_CONSOLE_MSG, PDFFactory.Worker.GetJSAppProvider().VersionNumber);
						break;
				}
			}
			else
			{
				PDFUtil.Report.Msg("JSApp.GetString() Unknown Parameters: " + key1 + ", " + key2);
			}
			return value;
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M goBack() kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public void goBack()
		{
			PDFFactory.Worker.GetJSAppProvider().PreviousView();
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M goForward() kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public void goForward()
		{
			PDFFactory.Worker.GetJSAppProvider().NextView();
		}
#endif // REPEATED_DECLARATION

		//* Launch a well formed hyperlink
#if REPEATED_DECLARATION // repeats M launchURL(String,bool) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public void launchURL( String url, bool newFrame = false )
		{
			PDFFactory.Worker.GetJSAppProvider().LaunchURL( m_oContext, url );
		}
#endif // REPEATED_DECLARATION

		public bool mailMsg( ScriptObject alertObject )
		{
			// bUI is required; the other fields default to null.
			return mailMsg(
				(bool)alertObject.GetProperty( "bUI" ),
				alertObject.GetOptional<String>( "cTo", null ),
				alertObject.GetOptional<String>( "cCc", null ),
				alertObject.GetOptional<String>( "cBcc", null ),
				alertObject.GetOptional<String>( "cSubject", null ),
				alertObject.GetOptional<String>( "cMsg", null )
			);
		}

#if REPEATED_DECLARATION // repeats M mailMsg(bool,String,String,String,String,String) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public bool mailMsg( bool bUI, String cTo = null, String cCc = null, String cBcc = null, String cSubject = null, String cMsg = null )
		{
			return PDFFactory.Worker.GetJSAppProvider().Mail( bUI, cTo, cCc, cBcc, cSubject, cMsg );
		}
#endif // REPEATED_DECLARATION

		public object openDoc( ScriptObject alertObject )
		{
			// cPath is required; the other fields default as in the positional overload.
			return openDoc(
				(String)alertObject.GetProperty( "cPath" ),
				alertObject.GetOptional<ScriptObject>( "oDoc", null ),
				alertObject.GetOptional<String>( "cFS", "" ),
				alertObject.GetOptional( "bHidden", false ),
				alertObject.GetOptional( "bUseConv", false ),
				alertObject.GetOptional<String>( "cDest", null)
			);
		}

		public object openDoc( String cPath, ScriptObject oDoc = null, String cFS = "", bool bHidden = false, bool bUseConv = false, String cDest = null )
		{
			Document parentDoc = null;
			if ( oDoc != null )
			{
				parentDoc = m_oContext.GetDocFromProxy( oDoc );
				// An oDoc that does not resolve to a known document is refused rather than
				// ignored.
				if( parentDoc == null )
				{
					throw new JSError( JSErrorEnum.GeneralPermission );
				}
			}

			//* cFS - File system keyword. Valid if the value is CHTTP or null string ("")
			if( cFS != null )
			{
				switch( cFS )
				{
					case "":
						break;
					case "CHTTP":
						throw new JSError( JSErrorEnum.NetworkNotAllowed );
					default:
						throw new JSError( JSErrorEnum.BadParameters );
				}
			}

			// A failed open gives the script null instead of throwing.
			return PDFFactory.Worker.GetJSAppProvider().Open( m_oContext, parentDoc, cPath, bHidden, cDest )?.Proxy;
		}

#if REPEATED_DECLARATION // repeats M popUpMenu(object[]) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public String popUpMenu( params object[] args )
		{
			return PDFFactory.Worker.GetJSAppProvider().PopUpMenu( args );
		}
#endif // REPEATED_DECLARATION

		//* A scripting alternative to popUpMenu(). The received text string is the menu item’s cExec string, which is passed to a call to execMenuItem.
#if REPEATED_DECLARATION // repeats M popUpMenuEx(object[]) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public String popUpMenuEx(params object[] args)
		{
			return PDFFactory.Worker.GetJSAppProvider().PopupMenuEx(args);
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M response(ScriptObject) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public String response( ScriptObject alertObject )
		{
			return response(
					(String)alertObject.GetProperty( "cQuestion" ),
					alertObject.GetOptional<String>( "cTitle", null ),
					alertObject.GetOptional<String>( "cDefault", "" ),
					alertObject.GetOptional( "bPassword", false ),
					alertObject.GetOptional<String>( "cLabel", "" )
			);
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M response(string,string,string,bool,string) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public string response(string cQuestion, string cTitle = null, string cDefault = "", bool bPassword = false, string cLabel = "")
		{
			cQuestion = cQuestion.Replace("\r\n", "\n").Replace("\n", "\r\n");

			if ( cTitle == null )
			{
				cTitle = PDFFactory.Worker.GetJSAppProvider().DefaultDialogTitle;
			}

			var data = new ResponseData
			{
				Title = cTitle,
				Question = cQuestion,
				Default = cDefault,
				Password = bPassword,
				Label = cLabel
			};

			return PDFFactory.Worker.GetJSAppProvider().PresentResponse( data );
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M setInterval(String,int) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public ScriptObject setInterval( String script, int milliseconds )
		{
			return ProcessSetInterval( script, milliseconds, false );
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M setTimeOut(String,int) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public ScriptObject setTimeOut( String script, int milliseconds )
		{
			return ProcessSetInterval( script, milliseconds, true );
		}
#endif // REPEATED_DECLARATION

		private ScriptObject ProcessSetInterval( String script, int milliseconds, bool pFireOnce )
		{
			JSTimeOut jst = new JSTimeOut( m_oContext, script, milliseconds, pFireOnce );
			// The proxy returned by the context is both stored on the timer and handed to the
			// script as the handle that clearInterval and clearTimeOut take.
			return jst.Proxy = m_oContext.SetInterval( jst );
		}

#if REPEATED_DECLARATION // repeats M beginPriv() kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public void beginPriv()
		{
			m_oContext.RaisePrivileges();
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M endPriv() kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public void endPriv()
		{
			m_oContext.LowerPrivileges();
		}
#endif // REPEATED_DECLARATION

		public ScriptObject trustedFunction(ScriptObject func)
		{
			// Trusting a function needs privileges with escalation disallowed, so the check is
			// stricter than the one getPath makes.
			if ( m_oContext.HasPrivileges( false, true ) == false )
			{
				throw new JSError( JSErrorEnum.Privileges );
			}

			return m_oContext.TrustFunction( func );
		}

#if REPEATED_DECLARATION // repeats M trustPropagatorFunction(ScriptObject) kept in 086_DradeZa/src/JavaScript/JSApp.Methods.cs
		public ScriptObject trustPropagatorFunction( ScriptObject func )
		{
			if ( m_oContext.HasPrivileges( allowEscalation: false, trusted: true ) == false )
			{
				throw new JSError( JSErrorEnum.Privileges );
			}
			return m_oContext.TrustPropagatorFunction( func );
		}
#endif // REPEATED_DECLARATION
	}
}
