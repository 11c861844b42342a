using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DradeZa.Util;
using System.Text;

namespace DradeZa.JavaScript
{
	/// <summary>
	/// Provides a context to run JavaScripts within
	/// </summary>
	public class JavaScriptContext
	{
		//***************************************************************************************************
		// Handlers
		//***************************************************************************************************
		/// <summary>
		/// Represents a handler for catching javascript errors that occur when scripts run
		/// </summary>
		/// <param name="pReport">The error report</param>
		public delegate void ErrorHandler( string pReport );
		/// <summary>
		/// Static, so a handler added here receives error reports from every context in the
		/// process, not just one document's.
		/// </summary>
		private static ErrorHandler sOnError;
		/// <summary>
		/// Occurs when a javascript error is encountered
		/// </summary>
		public static event ErrorHandler OnError
		{
			add { sOnError += value; }
			remove { sOnError -= value; }
		}

		//***************************************************************************************************
		// Constructor
		//***************************************************************************************************
		/// <summary>
		/// Initializes a new instance of the JavaScriptContext class
		/// </summary>
		/// <param name="pEngine">The JavaScript engine to initialize the context for</param>
		/// <param name="pDoc">The Document associated with the context</param>
		public JavaScriptContext( JavaScriptEngine pEngine, Document pDoc )
		{
			mCloseRequested = false;
			// The stack holds the events of outer runs while a script triggers a nested Run, and
			// Close uses its count to tell whether a run is still in progress.
			mEventStack = new Stack<ᑱ>();
			mCurrentEvent = null;
			mEngine = pEngine;
			mDocument = pDoc;
			mContext = System.IntPtr.Zero;
			mGlobal = System.IntPtr.Zero;
			mTimers = new Dictionary<JSTimeOut, System.Windows.Forms.Timer>();
			// A context with no native context or no standard classes is never handed out; the
			// constructor throws instead.
			if( !Initialize() )
			{
				throw new System.Exception( "Failed to construct JavaScript Engine" );
			}
		}

		private JavaScriptEngine mEngine;
		private Document mDocument;
		private bool mCloseRequested;
		private IntPtr mContext;
		private IntPtr mGlobal;
		private JavaScriptEngine.w mGlobalClass;
		private JSDoc mJSDoc;
		private ᐕ mScriptObject;
		private JSIdentity mIdentity;
		/// <summary>
		/// Held in a field so the delegate given to the native engine stays reachable and is not
		/// garbage collected while the engine can still call it.
		/// </summary>
		private JavaScriptEngine.JSErrorReporter mErrorReporter;
		private object mLock = new Object();
		private Stack<ᑱ> mEventStack;
		private ᑱ mCurrentEvent;
		private Dictionary<JSTimeOut, System.Windows.Forms.Timer> mTimers;

		//***************************************************************************************************
		// Properties
		//***************************************************************************************************
		/// <summary>
		/// Gets the JSDoc
		/// </summary>
		public JSDoc JSDoc { get { return mJSDoc; } }
		/// <summary>
		/// Gets the pointer to the context. If the context is closed it will return IntPtr.Zero
		/// </summary>
		public IntPtr Context { get { return mContext; } }
		/// <summary>
		/// Gets or sets whether to refresh the display after running scripts.
		/// </summary>
		public bool RefreshDisplay { get { return mCurrentEvent.ᐈ(); } set { mCurrentEvent.ᐈ( value ); } }
		/// <summary>
		/// Gets or sets whether to mark the document as modified after running scripts
		/// </summary>
		public bool RefreshDocument { get { return mCurrentEvent.ᐇ(); } set { mCurrentEvent.ᐇ( value ); } }

		//***************************************************************************************************
		// Methods
		//***************************************************************************************************
		/// <summary>
		/// Checks to see if the JavaScript has the document reference
		/// </summary>
		/// <returns>Whether the script has the document reference</returns>
		public bool HasPrivileges()
		{
			return( mCurrentEvent.ᐊ() );
		}

		/// <summary>
		/// Checks to see if the JavaScript has the document reference
		/// </summary>
		/// <returns>Whether the script has the document reference</returns>
		public bool HasPrivileges( bool pAllowOpen )
		{
			return ( mCurrentEvent.hrv( pAllowOpen ) );
		}

		/// <summary>
		/// Add an interval/timeout to the context
		/// </summary>
		/// <param name="pObject">The interval/timeout object</param>
		public void SetInterval( JSTimeOut pObject )
		{
			// The timer is reused when the same timeout object is registered again, so setting an
			// interval twice only updates its period and does not add a second Tick handler.
			System.Windows.Forms.Timer aTime = null;
			if( !mTimers.TryGetValue( pObject, out aTime ) )
			{
				aTime = new System.Windows.Forms.Timer();
				mTimers[ pObject ] = aTime;
				aTime.Tick += new EventHandler( this.OnTimerTick );
			}
			// Taken so a tick already running a script does not see a half-updated interval and
			// tag.
			lock( mLock )
			{
				aTime.Interval = pObject.Milliseconds;
				aTime.Tag = pObject;
			}
			aTime.Enabled = true;
		}

		/// <summary>
		/// Clears a registered interval/timeout from the context and stops any firing
		/// </summary>
		/// <param name="pObject">The interval/timeout object</param>
		public void ClearInterval( JSTimeOut pObject )
		{
			System.Windows.Forms.Timer aTime = null;
			if( mTimers.TryGetValue( pObject, out aTime ) )
			{
				aTime.Stop();
				mTimers.Remove( pObject );
			}
		}

		/// <summary>
		/// Clears a registered interval/timeout from the context and stops any firing
		/// </summary>
		/// <param name="pObjPointer">The interval/ptr to clear</param>
		public void ClearInterval( IntPtr pObjPointer )
		{
			JSTimeOut aObj = null;
			foreach( JSTimeOut aO in mTimers.Keys )
			{
				if( aO.Pointer == pObjPointer )
				{
					aObj = aO;
					break;
				}
			}
			if( aObj != null )
			{
				ClearInterval( aObj );
			}
		}

		/// <summary>
		/// Handles the tick for the timer
		/// </summary>
		/// <param name="pTimer">The timer that triggered the tick</param>
		private void OnTimerTick( object pTimer, EventArgs e )
		{
			// Ticks run on the UI thread, and the lock keeps a timer script from interleaving with
			// a Run started elsewhere on the same context.
			lock( mLock )
			{
				System.Windows.Forms.Timer aTimer = pTimer as System.Windows.Forms.Timer;
				JSTimeOut aCBack = aTimer.Tag as JSTimeOut;
				// A one-shot timeout is disabled before its script runs, so a slow script cannot
				// be fired again by a later tick, but it stays in the dictionary until it is
				// cleared.
				if( aCBack.FireOnce )
				{
					aTimer.Enabled = false;
				}
				string aScript = aCBack.Script;
				JavaScriptEvent aEvent = new JavaScriptEvent( EventTypeEnu.Doc_Exec );
				aEvent.Target = aCBack.Pointer;
				aEvent.Source = IntPtr.Zero;
				aEvent.RC = true;
				string aRetVal;
				Run( aEvent, aScript, out aRetVal );
			}
		}

		private bool Initialize()
		{
			mContext = JavaScriptEngine.JS_NewContext( mEngine.ᐁ(),JavaScriptEngine.gStackChunkSize );
			if( mContext.Equals( IntPtr.Zero ) )
			{
				return false;
			}

			// Without a document, a bare global object is built from the stub class; with a
			// document, the document's own global is used so scripts see the document object.
			if( mDocument == null )
			{
				mJSDoc = null;
				mGlobalClass = new JavaScriptEngine.w(
					"global", 
					4u, 
					JavaScriptEngine.JS_GetPropertyStub(),
					JavaScriptEngine.JS_GetPropertyStub(),
					JavaScriptEngine.JS_GetPropertyStub(),
					JavaScriptEngine.JS_GetPropertyStub(),
					JavaScriptEngine.JS_GetEnumerateStub(),
					JavaScriptEngine.JS_GetResolveStub(),
					JavaScriptEngine.JS_GetConvertStub(),
					JavaScriptEngine.JS_GetFinalizeStub() );
				// The class structure is copied into unmanaged memory because the engine keeps a
				// pointer to it, so this block is never freed here.
				IntPtr aPtr = Marshal.AllocHGlobal( Marshal.SizeOf( mGlobalClass ) );
				Marshal.StructureToPtr( mGlobalClass, aPtr, false );
				mGlobal = JavaScriptEngine.JS_NewObject( mContext, aPtr, IntPtr.Zero, IntPtr.Zero );
			}
			else
			{
				mJSDoc = new JSDoc( mContext, mDocument );
				mGlobal = mJSDoc.JSInitGlobal( mContext ); // Use the global from the JSDoc instead
			}

			mErrorReporter = new JavaScriptEngine.JSErrorReporter( ReportError );
			// The reporter must be in place before the standard classes are set up so that errors
			// raised during setup are reported.
			JavaScriptEngine.JS_SetErrorReporter( mContext, mErrorReporter );
			if( !JavaScriptEngine.JS_InitStandardClasses( mContext, mGlobal ) )
			{
				return false;
			}
			mScriptObject = new ᐕ();
			mScriptObject.JSDefineObject( mContext, mGlobal, IntPtr.Zero );
			mIdentity = new JSIdentity();
			mIdentity.JSDefineObject( mContext, mGlobal, IntPtr.Zero );
			Documents.ᐁ( this, mGlobal );
			ᔄ.ᐁ( this, 0 );
			ᔄ.ᐁ( this, 1 );
			return true;
		}

		//*************************************************************************
		// OnError
		//*************************************************************************
		private void ReportError( IntPtr pCX, string pMsg, IntPtr pErr )
		{
			// The report structure is read back from native memory. LineBuf is only added when the
			// engine supplied source text, giving "line:text" under the message.
			JavaScriptEngine.JSErrorReport aErr = ( JavaScriptEngine.JSErrorReport )Marshal.PtrToStructure( pErr, typeof( JavaScriptEngine.JSErrorReport ) );
			StringBuilder aReport = new StringBuilder();
			aReport.AppendLine( pMsg );
			if( aErr.LineBuf != null )
			{
				aReport.AppendLine( aErr.LineNo.ToString() + ":" + aErr.LineBuf );
			}
			if( sOnError != null )
			{
				sOnError( aReport.ToString() );
			}
		}

		//*********************************************************************************
		/// <summary>
		/// Runs the JavaScript. 
		/// </summary>
		/// <param name="pEvent">The JavaScriptEvent representing the JavaScript's event</param>
		/// <param name="pScript">The script to run</param>
		/// <param name="pRetVal">The result of running the script</param>
		/// <returns>false of any errors occurred</returns>
		public bool Run( JavaScriptEvent pEvent, string pScript, out string pRetVal )
		{
			lock( mLock )
			{
				bool aNoError = true;
				pRetVal = null;
				if( mCloseRequested )
				{
					return false;
				}

				// The outer event's object is taken off the global before it is pushed, so a
				// nested script only sees its own event.
				if( mCurrentEvent != null )
				{
					mCurrentEvent.JSDeleteObject( mContext, mGlobal, IntPtr.Zero );
				}
				mEventStack.Push( mCurrentEvent );
				mCurrentEvent = pEvent.ᐁ();
				if( mCurrentEvent != null )
				{
					mCurrentEvent.JSDefineObject( mContext, mGlobal, IntPtr.Zero, false );
				}

				// Eight bytes are reserved for the result value, but only the first 32 bits are
				// read back when it is converted to a string.
				IntPtr aRetVal = Marshal.AllocHGlobal( Marshal.SizeOf( typeof( System.Int64 ) ) );
				try
				{
					// Marks the document as running JavaScript for the length of the script; the
					// finally block undoes this even if evaluation throws.
					if( mDocument != null )
					{
						mDocument.Documents.ᐁ( mDocument, "JavaScript", ( pEvent != null )
							? ( pEvent.EventType == EventTypeEnu.Doc_Exec )
							: false );
					}
					// The length passed is the count of UTF-16 characters, not bytes.
					if( !JavaScriptEngine.JS_EvaluateScript( mContext, mGlobal, pScript, Convert.ToUInt32( pScript.Length ), "", 0, aRetVal ) )
					{
						aNoError = false;
					}
					if( aNoError )
					{
						IntPtr aJSStr = JavaScriptEngine.JS_ValueToString( mContext, Marshal.ReadInt32( aRetVal ) );

						pRetVal = JavaScriptEngine.JS_GetStringBytes( aJSStr );
					}
				}
				catch( Exception ex )
				{
					PDFUtil.Report.Err( ex );
					aNoError = false;
				}
				finally
				{
					if( mDocument != null )
					{
						mDocument.Documents.ᐋ( mDocument );
					}
					Marshal.FreeHGlobal( aRetVal );
				}

				// The event is taken off the global and handed back to the caller's event, then
				// the outer event is restored from the stack. This must happen in the same order
				// as it was set up so nesting unwinds cleanly.
				mCurrentEvent.JSDeleteObject( mContext, mGlobal, IntPtr.Zero );
				pEvent.ᐁ( mCurrentEvent );

				mCurrentEvent = mEventStack.Pop();
				if( mCurrentEvent != null )
				{
					mCurrentEvent = mCurrentEvent.hru();
					mCurrentEvent.JSDefineObject( mContext, mGlobal, IntPtr.Zero, false );
				}

				// A Close that was asked for while a script was running is carried out here, once
				// the stack is back to its previous depth.
				if( mCloseRequested )
				{
					Close();
				}
				return( aNoError );
			}
		}

		/// <summary>
		/// Disposes of the contexts resources
		/// </summary>
		public void Close()
		{
			try
			{
				// Closing during a run would destroy the native context under the script, so it is
				// only flagged and Run finishes the close afterwards.
				if( mEventStack.Count > 0 )
				{
					mCloseRequested = true;
					return;
				}

				foreach( System.Windows.Forms.Timer aTime in mTimers.Values )
				{
					aTime.Stop();
				}
				mTimers.Clear();
				if( mContext != System.IntPtr.Zero )
				{
					JavaScriptEngine.JS_DestroyContext( mContext );
				}
				mContext = System.IntPtr.Zero;
				if( mJSDoc != null )
				{
					mJSDoc.Close();
					mJSDoc = null;
				}
			}
			catch 
			{

			}
		}
	}
}
