/*
 * Represents one script event and exposes it to JavaScript as an object of class "event". Each C#
 * property setter stores its value and also sets a bit in the m_eSetValues mask. BuildProperties
 * reads that mask when it runs and registers only the JavaScript properties whose bits are set, so
 * the host must assign the values it wants visible before then. Scripts read and write the fields
 * through the Get/Set callbacks, and the host can read back what a script changed, such as rc,
 * change, value or the selection. HasPrivileges decides whether privileged operations are allowed,
 * using the event type, the context's trust, document certification and the trusted-location
 * preferences.
 */
using System;
using System.Collections.Generic;
using Mirilix.JavaScript;
using static Mirilix.JavaScript.JavaScriptEngine;
using DradeZa;
using DradeZa.Forms.Signature;
using DradeZa.AppContext;
using DradeZa.Dependencies;

namespace DradeZa.JavaScript
{
	internal class JSEvent : JSObject
	{
		/// <summary>
		/// Context shared with the copy constructor; HasPrivileges asks it whether it is trusted
		/// and uses its JSDoc to reach the document.
		/// </summary>
		protected AJavaScriptContext m_oContext;
		protected EventTypeEnu m_eEventType;
		/// <summary>
		/// Bit mask of which event fields are present. The constructor starts it at RC, and each C#
		/// setter and AddValueType only OR bits in, so bits are never cleared.
		/// </summary>
		protected SetValuesEnum m_eSetValues;
		protected string m_sChange;
		protected string m_sChangeEx;
		protected CommitKeyEnu m_eCommitKey;
		protected bool m_bFieldFull;
		protected bool m_bKeyDown;
		protected bool m_bModifier;
		protected bool m_bRC;
		/// <summary>
		/// Rich-text values are held as raw engine object handles and passed to and from scripts
		/// unchanged.
		/// </summary>
		protected IntPtr m_oRichChange;
		protected IntPtr m_oRichChangeEx;
		protected IntPtr m_oRichValue;
		protected int m_iSelEnd;
		protected int m_iSelStart;
		protected bool m_bShift;
		/// <summary>
		/// Source and target are also engine object handles, exposed read-only to scripts.
		/// </summary>
		protected IntPtr m_oSource;
		protected IntPtr m_oTarget;
		protected string m_sTargetName;
		protected string m_sValue;
		protected bool m_bWillCommit;

		/// <summary>
		/// The refresh flags have no bit in the mask and are never registered as JavaScript
		/// properties; only C# code sets and reads them.
		/// </summary>
		protected bool m_bRefreshDocument;
		protected bool m_bRefreshDisplay;
		/// <summary>
		/// Becomes true only when a script assigns richChange through SetRichChange.
		/// </summary>
		protected bool m_bRichChangeUpdated;

		/// <summary>
		/// Only the RC bit starts in the mask, so every event exposes rc even if it is never
		/// assigned. All other fields keep their default values until set.
		/// </summary>
		internal JSEvent( AJavaScriptContext pContext, EventTypeEnu pEventType )
		{
			m_oContext = pContext;
			m_bRefreshDocument = false;
			m_bRefreshDisplay = false;
			m_eSetValues = SetValuesEnum.RC;
			m_eEventType = pEventType;
			m_bRichChangeUpdated = false;
		}

		/// <summary>
		/// Copies every field, including the mask and refresh flags. The IntPtr handles are copied
		/// as numbers, so a clone and its source point at the same engine objects.
		/// </summary>
		protected JSEvent(JSEvent pCloneSource)
		{
			m_oContext = pCloneSource.m_oContext;
			m_eSetValues = pCloneSource.m_eSetValues;
			m_eEventType = pCloneSource.m_eEventType;
			m_sChange = pCloneSource.m_sChange;
			m_sChangeEx = pCloneSource.m_sChangeEx;
			m_eCommitKey = pCloneSource.m_eCommitKey;
			m_bFieldFull = pCloneSource.m_bFieldFull;
			m_bKeyDown = pCloneSource.m_bKeyDown;
			m_bModifier = pCloneSource.m_bModifier;
			m_bRC = pCloneSource.m_bRC;
			m_oRichChange = pCloneSource.m_oRichChange;
			m_oRichChangeEx = pCloneSource.m_oRichChangeEx;
			m_oRichValue = pCloneSource.m_oRichValue;
			m_iSelEnd = pCloneSource.m_iSelEnd;
			m_iSelStart = pCloneSource.m_iSelStart;
			m_bShift = pCloneSource.m_bShift;
			m_oSource = pCloneSource.m_oSource;
			m_oTarget = pCloneSource.m_oTarget;
			m_sTargetName = pCloneSource.m_sTargetName;
			m_sValue = pCloneSource.m_sValue;
			m_bWillCommit = pCloneSource.m_bWillCommit;
			m_bRefreshDocument = pCloneSource.m_bRefreshDocument;
			m_bRefreshDisplay = pCloneSource.m_bRefreshDisplay;
			m_bRichChangeUpdated = pCloneSource.m_bRichChangeUpdated;
		}

		/// <summary>
		/// Virtual so that derived event types can return a copy of their own type; this base
		/// version returns a plain JSEvent.
		/// </summary>
		public virtual JSEvent Clone( )
		{
			return new JSEvent( this );
		}

		/// <summary>
		/// Marks a property as present without assigning it, so a script sees the field's current
		/// or default value. Passing several combined flags adds all of them at once.
		/// </summary>
		public void AddValueType( SetValuesEnum pType )
		{
			m_eSetValues |= pType;
		}

		public EventTypeEnu EventType
		{
			get { return m_eEventType; }
		}

		/// <summary>
		/// Assigning through any of these C# properties stores the value and adds its mask bit. The
		/// script-side Set callbacks below write only the field and leave the mask alone.
		/// </summary>
		public string Change
		{
			get { return m_sChange; }
			set
			{
				m_sChange = value;
				m_eSetValues |= SetValuesEnum.Change;
			}
		}

		public string ChangeEx
		{
			get { return m_sChangeEx; }
			set
			{
				m_sChangeEx = value;
				m_eSetValues |= SetValuesEnum.ChangeEx;
			}
		}

		public CommitKeyEnu CommitKey
		{
			get { return m_eCommitKey; }
			set
			{
				m_eCommitKey = value;
				m_eSetValues |= SetValuesEnum.CommitKey;
			}
		}

		public bool FieldFull
		{
			get { return m_bFieldFull; }
			set
			{
				m_bFieldFull = value;
				m_eSetValues |= SetValuesEnum.FieldFull;
			}
		}

		public bool KeyDown
		{
			get { return m_bKeyDown; }
			set
			{
				m_bKeyDown = value;
				m_eSetValues |= SetValuesEnum.KeyDown;
			}
		}

		public bool Modifier
		{
			get { return m_bModifier; }
			set
			{
				m_bModifier = value;
				m_eSetValues |= SetValuesEnum.Modifier;
			}
		}

		public bool RC
		{
			get { return m_bRC; }
			set
			{
				m_bRC = value;
				m_eSetValues |= SetValuesEnum.RC;
			}
		}

		public IntPtr RichChange
		{
			get { return m_oRichChange; }
			set
			{
				m_oRichChange = value;
				m_eSetValues |= SetValuesEnum.RichChange;
			}
		}

		public IntPtr RichChangeEx
		{
			get { return m_oRichChangeEx; }
			set
			{
				m_oRichChangeEx = value;
				m_eSetValues |= SetValuesEnum.RichChangeEx;
			}
		}

		public IntPtr RichValue
		{
			get { return m_oRichValue; }
			set
			{
				m_oRichValue = value;
				m_eSetValues |= SetValuesEnum.RichValue;
			}
		}

		public int SelEnd
		{
			get { return m_iSelEnd; }
			set
			{
				m_iSelEnd = value;
				m_eSetValues |= SetValuesEnum.SelEnd;
			}
		}

		public int SelStart
		{
			get { return m_iSelStart; }
			set
			{
				m_iSelStart = value;
				m_eSetValues |= SetValuesEnum.SelStart;
			}
		}

		public bool Shift
		{
			get { return m_bShift; }
			set
			{
				m_bShift = value;
				m_eSetValues |= SetValuesEnum.Shift;
			}
		}

		public IntPtr Source
		{
			get { return m_oSource; }
			set
			{
				m_oSource = value;
				m_eSetValues |= SetValuesEnum.Source;
			}
		}

		public IntPtr Target
		{
			get { return m_oTarget; }
			set
			{
				m_oTarget = value;
				m_eSetValues |= SetValuesEnum.Target;
			}
		}

		public string TargetName
		{
			get { return m_sTargetName; }
			set
			{
				m_sTargetName = value;
				m_eSetValues |= SetValuesEnum.TargetName;
			}
		}

		public string Value
		{
			get { return m_sValue; }
			set
			{
				m_sValue = value;
				m_eSetValues |= SetValuesEnum.Value;
			}
		}

		public bool WillCommit
		{
			get { return m_bWillCommit; }
			set
			{
				m_bWillCommit = value;
				m_eSetValues |= SetValuesEnum.WillCommit;
			}
		}

		/// <summary>
		/// Plain flags with no mask bit, unlike the event-value properties above.
		/// </summary>
		public bool RefreshDocument
		{
			get { return m_bRefreshDocument; }
			set { m_bRefreshDocument = value; }
		}

		public bool RefreshDisplay
		{
			get { return m_bRefreshDisplay; }
			set { m_bRefreshDisplay = value; }
		}

		/// <summary>
		/// Read-only view of m_bRichChangeUpdated, so the host can tell whether a script replaced
		/// richChange.
		/// </summary>
		public bool RichChangedUpdated
		{
			get { return m_bRichChangeUpdated; }
		}

		/// <summary>
		/// Same as HasPrivileges(false): Doc_Open and Page_Open events do not grant privileges by
		/// their type alone.
		/// </summary>
		public bool HasPrivileges( )
		{
			return HasPrivileges( false );
		}

		/// <summary>
		/// Checks run in order and stop at the first success: event type, then context trust, then
		/// a valid certification, then trusted locations. For example, Doc_Open with pAllowOpen
		/// true returns true with no further checks, while Field_Keystroke with
		/// pAppBatchConsoleOnly true returns false at once.
		/// </summary>
		public bool HasPrivileges( bool pAllowOpen, bool pAppBatchConsoleOnly = false )
		{
			bool oRet = false;

			if ( m_eEventType == EventTypeEnu.App_Init || m_eEventType == EventTypeEnu.Batch_Exec || m_eEventType == EventTypeEnu.Console_Exec )
				oRet = true;
			else if ( m_eEventType == EventTypeEnu.Doc_Open || m_eEventType == EventTypeEnu.Page_Open )
				oRet = pAllowOpen;

			// When pAppBatchConsoleOnly is true, only the event-type test above can grant
			// privileges.
			if ( oRet == false && pAppBatchConsoleOnly == false )
			{
				if ( m_oContext.IsTrusted( ) )
					oRet = true;
				else
				{
					// With no JSDoc there is no document to test, so the result stays false.
					if ( m_oContext.JSDoc != null )
					{
						Document oDoc = m_oContext.JSDoc.Document;

						// Check to see if the user trusts certified documents, and if it is one.
						if ( APreferences.Keg.JavaScriptTrustCertified )
						{
							// A certification counts only if it is marked as one and its
							// validation is ValidCertification; a plain approval signature or an
							// invalid certification does not.
							DigitalSignature oSig = oDoc.DocCatalog.Certification;

							if ( oSig != null )
							{
								if ( oSig.IsCertification && oSig.Validation == DigitalSignature.ValidationEnum.ValidCertification )
									oRet = true;
							}
						}

						if ( oRet == false )
						{
							// Both the document path and each trusted entry are lower-cased, so
							// matching ignores case.
							string sDocPath = oDoc.BaseFileName.ToLower( );

							// Check for a DMS file path to use.
							if ( oDoc.DMSDocument != null )
							{
								sDocPath = oDoc.DMSDocument.RemoteFilePath;
								// For a DMS document, the local file name is replaced by the
								// remote path, converted through the path resolver, and then
								// lower-cased.
								sDocPath = PDFFactory.Worker.GetPDFPathResolver( ).GetURIForStamp( oDoc, sDocPath ).ToLower( );
							}

							string[] sTrustedPaths = APreferences.Keg.JavaScriptTrustedLocations;

							// A null preference list means no location can grant trust.
							if ( sTrustedPaths != null )
							{
								foreach ( string s in sTrustedPaths )
								{
									// This is a folder test. An entry "c:\forms" matches
									// "c:\forms\x.pdf" but not "c:\formsold\x.pdf".
									string sTrusted = s.ToLower( );
									// The length test comes before the index, so
									// sDocPath[sTrusted.Length] is read only when the path is
									// longer than the entry. For example, entry "c:\forms" matches
									// the exact path "c:\forms" by equal length, and entry
									// "c:\forms\" matches any path that starts with it.
									if ( sDocPath.StartsWith( sTrusted ) && ( sTrusted.EndsWith( "\\" ) || sTrusted.EndsWith( "/" ) || sDocPath.Length == sTrusted.Length || sDocPath[sTrusted.Length] == '\\' || sDocPath[sTrusted.Length] == '/' ) )
									{
										oRet = true;
										break;
									}
								}
							}
						}
					}
				}
			}

			// False unless one of the checks above granted privileges.
			return oRet;
		}

		#region JSObject Members

		/// <summary>
		/// Name of the JavaScript class under which this object is exposed to scripts.
		/// </summary>
		protected override string ClassName
		{
			get { return "event"; }
		}

		/// <summary>
		/// type, name and silenceErrors are always registered. Every other property appears only if
		/// its bit is set in m_eSetValues when this runs. change, rc, richChange, richChangeEx,
		/// richValue, selStart, selEnd and value are writable; the rest are read-only.
		/// </summary>
		protected override bool BuildProperties( )
		{
			List<JSPropertySpec> oList = new List<JSPropertySpec>( );

			// These properties are always present, regardless of Event type.
			BuildProperty( new JS_PropertyDelegate( GetType ), null, "type", JSFlags.RO );
			BuildProperty( new JS_PropertyDelegate( GetName ), null, "name", JSFlags.RO );

			// This series of if blocks is a test of what properties are available
			// based on the flags set. When the event was created, the SetValuesEnum was set
			// accordingly, and we now check that enum to see what properties this event
			// has.
			if ( ( m_eSetValues & SetValuesEnum.Change ) == SetValuesEnum.Change )
				BuildProperty( new JS_PropertyDelegate( GetChange ), new JS_PropertyDelegate( SetChange ), "change", JSFlags.RW );

			if ( ( m_eSetValues & SetValuesEnum.ChangeEx ) == SetValuesEnum.ChangeEx )
				BuildProperty( new JS_PropertyDelegate( GetChangeEx ), null, "changeEx", JSFlags.RO );

			if ( ( m_eSetValues & SetValuesEnum.CommitKey ) == SetValuesEnum.CommitKey )
				BuildProperty( new JS_PropertyDelegate( GetCommitKey ), null, "commitKey", JSFlags.RO );

			if ( ( m_eSetValues & SetValuesEnum.FieldFull ) == SetValuesEnum.FieldFull )
				BuildProperty( new JS_PropertyDelegate( GetFieldFull ), null, "fieldFull", JSFlags.RO );

			if ( ( m_eSetValues & SetValuesEnum.KeyDown ) == SetValuesEnum.KeyDown )
				BuildProperty( new JS_PropertyDelegate( GetKeyDown ), null, "keyDown", JSFlags.RO );

			if ( ( m_eSetValues & SetValuesEnum.Modifier ) == SetValuesEnum.Modifier )
				BuildProperty( new JS_PropertyDelegate( GetModifier ), null, "modifier", JSFlags.RO );

			if ( ( m_eSetValues & SetValuesEnum.RC ) == SetValuesEnum.RC )
				BuildProperty( new JS_PropertyDelegate( GetRC ), new JS_PropertyDelegate( SetRC ), "rc", JSFlags.RW );

			if ( ( m_eSetValues & SetValuesEnum.RichChange ) == SetValuesEnum.RichChange )
				BuildProperty( new JS_PropertyDelegate( GetRichChange ), new JS_PropertyDelegate( SetRichChange ), "richChange", JSFlags.RW );

			if ( ( m_eSetValues & SetValuesEnum.RichChangeEx ) == SetValuesEnum.RichChangeEx )
				BuildProperty( new JS_PropertyDelegate( GetRichChangeEx ), new JS_PropertyDelegate( SetRichChangeEx ), "richChangeEx", JSFlags.RW );

			if ( ( m_eSetValues & SetValuesEnum.RichValue ) == SetValuesEnum.RichValue )
				BuildProperty( new JS_PropertyDelegate( GetRichValue ), new JS_PropertyDelegate( SetRichValue ), "richValue", JSFlags.RW );

			if ( ( m_eSetValues & SetValuesEnum.SelEnd ) == SetValuesEnum.SelEnd )
				BuildProperty( new JS_PropertyDelegate( GetSelEnd ), new JS_PropertyDelegate( SetSelEnd ), "selEnd", JSFlags.RW );

			if ( ( m_eSetValues & SetValuesEnum.SelStart ) == SetValuesEnum.SelStart )
				BuildProperty( new JS_PropertyDelegate( GetSelStart ), new JS_PropertyDelegate( SetSelStart ), "selStart", JSFlags.RW );

			if ( ( m_eSetValues & SetValuesEnum.Shift ) == SetValuesEnum.Shift )
				BuildProperty( new JS_PropertyDelegate( GetShift ), null, "shift", JSFlags.RO );

			if ( ( m_eSetValues & SetValuesEnum.Source ) == SetValuesEnum.Source )
				BuildProperty( new JS_PropertyDelegate( GetSource ), null, "source", JSFlags.RO );

			if ( ( m_eSetValues & SetValuesEnum.Target ) == SetValuesEnum.Target )
				BuildProperty( new JS_PropertyDelegate( GetTarget ), null, "target", JSFlags.RO );

			if ( ( m_eSetValues & SetValuesEnum.TargetName ) == SetValuesEnum.TargetName )
				BuildProperty( new JS_PropertyDelegate( GetTargetName ), null, "targetName", JSFlags.RO );

			if ( ( m_eSetValues & SetValuesEnum.Value ) == SetValuesEnum.Value )
				BuildProperty( new JS_PropertyDelegate( GetValue ), new JS_PropertyDelegate( SetValue ), "value", JSFlags.RW );

			if ( ( m_eSetValues & SetValuesEnum.WillCommit ) == SetValuesEnum.WillCommit )
				BuildProperty( new JS_PropertyDelegate( GetWillCommit ), null, "willCommit", JSFlags.RO );

			BuildProperty( new JS_PropertyDelegate( GetSilenceErrors ), null, "silenceErrors", JSFlags.RO );

			// Runs after every BuildProperty call, so all properties chosen above are in place
			// first.
			BuildPropertiesFinalizer( );

			return true;
		}

		#endregion JSObject Members

		#region User Access functions

		/// <summary>
		/// Maps the event to its category string, for example Field_Keystroke to "Field". An enum
		/// value not listed here leaves sType null, and that null is what gets passed to
		/// SetStringRVal.
		/// </summary>
		public bool GetType( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			string sType = null;

			switch ( m_eEventType )
			{
				case EventTypeEnu.App_Init:
					sType = "App";
					break;
				case EventTypeEnu.Batch_Exec:
					sType = "Batch";
					break;
				case EventTypeEnu.Bookmark_MouseUp:
					sType = "Bookmark";
					break;
				case EventTypeEnu.Console_Exec:
					sType = "Console";
					break;
				case EventTypeEnu.Doc_DidPrint:
				case EventTypeEnu.Doc_DidSave:
				case EventTypeEnu.Doc_Exec:
				case EventTypeEnu.Doc_Open:
				case EventTypeEnu.Doc_WillClose:
				case EventTypeEnu.Doc_WillPrint:
				case EventTypeEnu.Doc_WillSave:
					sType = "Doc";
					break;
				case EventTypeEnu.External_Exec:
					sType = "External";
					break;
				case EventTypeEnu.Field_Blur:
				case EventTypeEnu.Field_Calculate:
				case EventTypeEnu.Field_Focus:
				case EventTypeEnu.Field_Format:
				case EventTypeEnu.Field_Keystroke:
				case EventTypeEnu.Field_MouseDown:
				case EventTypeEnu.Field_MouseEnter:
				case EventTypeEnu.Field_MouseExit:
				case EventTypeEnu.Field_MouseUp:
				case EventTypeEnu.Field_Validate:
					sType = "Field";
					break;
				case EventTypeEnu.Link_MouseUp:
					sType = "Link";
					break;
				case EventTypeEnu.Menu_Exec:
					sType = "Menu";
					break;
				case EventTypeEnu.Page_Open:
				case EventTypeEnu.Page_Close:
					sType = "Page";
					break;
				case EventTypeEnu.Screen_Blur:
				case EventTypeEnu.Screen_Close:
				case EventTypeEnu.Screen_Focus:
				case EventTypeEnu.Screen_InView:
				case EventTypeEnu.Screen_MouseDown:
				case EventTypeEnu.Screen_MouseEnter:
				case EventTypeEnu.Screen_MouseExit:
				case EventTypeEnu.Screen_MouseUp:
				case EventTypeEnu.Screen_Open:
				case EventTypeEnu.Screen_OutView:
					sType = "Screen";
					break;
			}

			SetStringRVal( cx, sType, ref vp );

			return true;
		}

		/// <summary>
		/// Maps the event to its action name. Several categories share one name, for example
		/// Batch_Exec and Menu_Exec both give "Exec", so scripts tell them apart by also reading
		/// type.
		/// </summary>
		public bool GetName( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			string sType = null;

			switch ( m_eEventType )
			{
				case EventTypeEnu.App_Init:
					sType = "Init";
					break;
				case EventTypeEnu.Batch_Exec:
				case EventTypeEnu.Console_Exec:
				case EventTypeEnu.External_Exec:
				case EventTypeEnu.Menu_Exec:
					sType = "Exec";
					break;
				case EventTypeEnu.Bookmark_MouseUp:
				case EventTypeEnu.Field_MouseUp:
				case EventTypeEnu.Link_MouseUp:
				case EventTypeEnu.Screen_MouseUp:
					sType = "Mouse Up";
					break;
				case EventTypeEnu.Doc_DidPrint:
					sType = "DidPrint";
					break;
				case EventTypeEnu.Doc_DidSave:
					sType = "DidSave";
					break;
				case EventTypeEnu.Doc_Exec:
					sType = "Exec";
					break;
				case EventTypeEnu.Doc_Open:
				case EventTypeEnu.Page_Open:
				case EventTypeEnu.Screen_Open:
					sType = "Open";
					break;
				case EventTypeEnu.Doc_WillClose:
					sType = "WillClose";
					break;
				case EventTypeEnu.Doc_WillPrint:
					sType = "WillPrint";
					break;
				case EventTypeEnu.Doc_WillSave:
					sType = "WillSave";
					break;
				case EventTypeEnu.Field_Blur:
				case EventTypeEnu.Screen_Blur:
					sType = "Blur";
					break;
				case EventTypeEnu.Field_Calculate:
					sType = "Calculate";
					break;
				case EventTypeEnu.Field_Focus:
				case EventTypeEnu.Screen_Focus:
					sType = "Focus";
					break;
				case EventTypeEnu.Field_Format:
					sType = "Format";
					break;
				case EventTypeEnu.Field_Keystroke:
					sType = "Keystroke";
					break;
				case EventTypeEnu.Field_MouseDown:
				case EventTypeEnu.Screen_MouseDown:
					sType = "Mouse Down";
					break;
				case EventTypeEnu.Field_MouseEnter:
				case EventTypeEnu.Screen_MouseEnter:
					sType = "Mouse Enter";
					break;
				case EventTypeEnu.Field_MouseExit:
				case EventTypeEnu.Screen_MouseExit:
					sType = "Mouse Exit";
					break;
				case EventTypeEnu.Field_Validate:
					sType = "Validate";
					break;
				case EventTypeEnu.Page_Close:
				case EventTypeEnu.Screen_Close:
					sType = "Close";
					break;
				case EventTypeEnu.Screen_InView:
					sType = "InView";
					break;
				case EventTypeEnu.Screen_OutView:
					sType = "OutView";
					break;
			}

			SetStringRVal( cx, sType, ref vp );

			return true;
		}

		public bool GetChange( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetStringRVal( cx, m_sChange, ref vp );

			return true;
		}

		/// <summary>
		/// The engine first converts any JavaScript value to a string, so assigning a number such
		/// as 5 stores "5".
		/// </summary>
		public bool SetChange( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			IntPtr jsString = JavaScriptEngine.JavaScriptEngine.JS_ValueToString( cx, vp );
			m_sChange = JavaScriptEngine.JavaScriptEngine.JS_GetStringBytes( cx, jsString );
			return true;
		}

		public bool GetChangeEx( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetStringRVal( cx, m_sChangeEx, ref vp );

			return true;
		}

		public bool SetChangeEx( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			IntPtr jsString = JavaScriptEngine.JavaScriptEngine.JS_ValueToString( cx, vp );
			m_sChangeEx = JavaScriptEngine.JavaScriptEngine.JS_GetStringBytes( cx, jsString );
			return true;
		}

		public bool GetCommitKey( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			// The commit key reaches scripts as the enum's integer value.
			SetIntRVal( cx, (int)m_eCommitKey, ref vp );

			return true;
		}

		public bool GetFieldFull( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetBoolRVal( cx, m_bFieldFull, ref vp );

			return true;
		}

		public bool GetKeyDown( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetBoolRVal( cx, m_bKeyDown, ref vp );

			return true;
		}

		public bool GetModifier( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetBoolRVal( cx, m_bModifier, ref vp );

			return true;
		}

		public bool GetRC( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			// Without an assignment, rc is the bool default false unless the host set it.
			SetBoolRVal( cx, m_bRC, ref vp );
			return true;
		}

		public bool SetRC( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			// Reads vp directly as a boolean, with no conversion step like the string setters use.
			m_bRC = JavaScriptEngine.JavaScriptEngine.JSVAL_TO_BOOLEAN( vp );
			return true;
		}

		public bool GetRichChange( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetObjectRVal( cx, m_oRichChange, ref vp );
			return true;
		}

		public bool SetRichChange( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			// Unlike the other rich-text setters, this one also records that the value was
			// replaced.
			m_oRichChange = JavaScriptEngine.JavaScriptEngine.JSVAL_TO_OBJECT( vp );

            m_bRichChangeUpdated = true;

            return true;
		}

		public bool GetRichChangeEx( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetObjectRVal( cx, m_oRichChangeEx, ref vp );
			return true;
		}

		public bool SetRichChangeEx( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			// Stores the new handle only and leaves RichChangedUpdated unchanged.
			m_oRichChangeEx = JavaScriptEngine.JavaScriptEngine.JSVAL_TO_OBJECT( vp );
			return true;
		}

		public bool GetRichValue( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetObjectRVal( cx, m_oRichValue, ref vp );
			return true;
		}

		public bool SetRichValue( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			m_oRichValue = JavaScriptEngine.JavaScriptEngine.JSVAL_TO_OBJECT( vp );
			return true;
		}

		public bool GetSelEnd( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetIntRVal( cx, m_iSelEnd, ref vp );

			return true;
		}

		public bool SetSelEnd( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			// Reads vp directly as an integer, with no conversion step like the string setters
			// use.
			m_iSelEnd = JavaScriptEngine.JavaScriptEngine.JSVAL_TO_INT( vp );

			return true;
		}

		public bool GetSelStart( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetIntRVal( cx, m_iSelStart, ref vp );

			return true;
		}

		public bool SetSelStart( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			m_iSelStart = JavaScriptEngine.JavaScriptEngine.JSVAL_TO_INT( vp );

			return true;
		}

		public bool GetShift( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetBoolRVal( cx, m_bShift, ref vp );

			return true;
		}

		/// <summary>
		/// Returns the stored handle directly; the host must have set it.
		/// </summary>
		public bool GetSource( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetObjectRVal( cx, m_oSource, ref vp );

			return true;
		}

		public bool GetTarget( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetObjectRVal( cx, m_oTarget, ref vp );

			return true;
		}

		public bool GetTargetName( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetStringRVal( cx, m_sTargetName, ref vp );

			return true;
		}

		public bool GetValue( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetStringRVal( cx, m_sValue, ref vp );

			return true;
		}

		public bool SetValue( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			// Same conversion as SetChange: any JavaScript value is turned into a string before it
			// is stored.
			IntPtr jsString = JavaScriptEngine.JavaScriptEngine.JS_ValueToString( cx, vp );
			m_sValue = JavaScriptEngine.JavaScriptEngine.JS_GetStringBytes( cx, jsString );

			return true;
		}

		public bool GetWillCommit( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetBoolRVal( cx, m_bWillCommit, ref vp );

			return true;
		}

		/// <summary>
		/// Always reports false, since no field backs this property.
		/// </summary>
		public bool GetSilenceErrors( IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp )
		{
			SetBoolRVal( cx, false, ref vp );

			return true;
		}

		#endregion User Access functions
	}
}
