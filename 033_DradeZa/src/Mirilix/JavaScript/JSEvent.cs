/*
 * JSEvent holds the state of one scripted event and exposes it to the JavaScript engine as an
 * "event" object whose properties are backed by native getter and setter callbacks. Host code
 * fills fields through the C# properties, and each of those setters also records a bit in
 * m_eSetValues. BuildProperties later reads those bits and registers only the matching script
 * properties, plus type, name and silenceErrors, which are always registered. Script assignments
 * arrive through the Set callbacks and update the same fields, so the host can read results such
 * as rc, value or the selection back after the script runs. The event kind fixed at construction
 * decides the type and name strings and the HasPrivileges answer.
 */
namespace Mirilix.JavaScript
{
	using System;

	/// <summary>
	/// JSEvent
	/// </summary>
	internal class JSEvent : JSObject
	{
		/// <summary>
		/// Set only by the constructors and never changed afterwards, so type, name and the
		/// privilege answer stay the same for the life of an instance.
		/// </summary>
		protected EventTypeEnu	m_eEventType;
		/// <summary>
		/// Bit set that tells BuildProperties which optional script properties to register; the
		/// code only ever adds bits with OR and never clears them.
		/// </summary>
		protected SetValuesEnum	m_eSetValues;	
		protected String		m_sChange;		// Text Value
		protected String		m_sChangeEx;	// Export Value
		protected CommitKeyEnu	m_eCommitKey;
		protected Boolean		m_bFieldFull;
		protected Boolean		m_bKeyDown;
		protected Boolean		m_bModifier;
		protected Boolean		m_bRC;
		/// <summary>
		/// Engine object handles that the rich, source and target callbacks pass to and from
		/// scripts as object values.
		/// </summary>
		protected IntPtr		m_oRichChange;
		protected IntPtr		m_oRichChangeEx;
		protected IntPtr		m_oRichValue;
		protected Int32			m_iSelEnd;
		protected Int32			m_iSelStart;
		protected Boolean		m_bShift;
		protected IntPtr		m_oSource;
		protected IntPtr		m_oTarget;
		protected String		m_sTargetName;
		protected String		m_sValue;
		protected Boolean		m_bWillCommit;

		/// <summary>
		/// Host-side flags with no bit in m_eSetValues and no script property; they are reached
		/// only through RefreshDocument and RefreshDisplay.
		/// </summary>
		protected Boolean		m_bRefreshDocument;
		protected Boolean		m_bRefreshDisplay;
		/// <summary>
		/// Becomes true only in SetRichChange, so it tells the host whether a script assigned
		/// richChange.
		/// </summary>
		protected Boolean		m_bRichChangeUpdated;

		/// <summary>
		/// Creates a new JSEvent class
		/// </summary>
		/// <param name="pEventType">The type of event.</param>
		internal JSEvent(EventTypeEnu pEventType)
		{
			m_bRefreshDocument = false;
			m_bRefreshDisplay = false;
			// Starting with RC means every event exposes rc to scripts, even if the host never
			// sets it; because later changes only OR bits in, that property cannot be removed.
			m_eSetValues = SetValuesEnum.RC;
			m_eEventType = pEventType;
			m_bRichChangeUpdated = false;
		}

		/// <summary>
		/// Used for cloning only.
		/// </summary>
		/// <param name="pCloneSource"></param>
		protected JSEvent(JSEvent pCloneSource)
		{
			// Copies every field, including the property bit set, so a clone registers the same
			// script properties. The IntPtr fields copy the handle values, so the clone and its
			// source refer to the same engine objects.
			m_eSetValues =			pCloneSource.m_eSetValues;
			m_eEventType =			pCloneSource.m_eEventType;
			m_sChange =				pCloneSource.m_sChange;	
			m_sChangeEx =			pCloneSource.m_sChangeEx;
			m_eCommitKey =			pCloneSource.m_eCommitKey;
			m_bFieldFull =			pCloneSource.m_bFieldFull;
			m_bKeyDown =			pCloneSource.m_bKeyDown;
			m_bModifier =			pCloneSource.m_bModifier;
			m_bRC =					pCloneSource.m_bRC;
			m_oRichChange =			pCloneSource.m_oRichChange;
			m_oRichChangeEx =		pCloneSource.m_oRichChangeEx;
			m_oRichValue =			pCloneSource.m_oRichValue;
			m_iSelEnd =				pCloneSource.m_iSelEnd;
			m_iSelStart =			pCloneSource.m_iSelStart;
			m_bShift =				pCloneSource.m_bShift;
			m_oSource =				pCloneSource.m_oSource;
			m_oTarget =				pCloneSource.m_oTarget;
			m_sTargetName =			pCloneSource.m_sTargetName;
			m_sValue =				pCloneSource.m_sValue;
			m_bWillCommit =			pCloneSource.m_bWillCommit;
			m_bRefreshDocument =	pCloneSource.m_bRefreshDocument;
			m_bRefreshDisplay =		pCloneSource.m_bRefreshDisplay;
			m_bRichChangeUpdated =	pCloneSource.m_bRichChangeUpdated;
		}

		/// <summary>
		/// Clone this JSEvent into a new JSEvent object
		/// </summary>
		/// <returns>The new JSEvent object</returns>
		public JSEvent Clone()
		{
			// Returns a plain JSEvent built by the copy constructor; the event kind and all values
			// come along.
			return new JSEvent(this);
		}

		/// <summary>
		/// Which values we want to set
		/// </summary>
		/// <param name="pType"></param>
		public void AddValueType(SetValuesEnum pType)
		{
			// Adds bits without assigning a value. For example,
			// AddValueType(SetValuesEnum.SelStart) with no SelStart assignment makes selStart
			// visible to scripts, and it reads 0.
			m_eSetValues |= pType;
		}


		/* Properties */

		public EventTypeEnu EventType
		{
			get { return m_eEventType; }
		}

		public String Change
		{
			get { return m_sChange; }
			// Each setter from here to WillCommit stores the value and ORs in its own bit.
			// BuildProperties reads that bit when it runs, so a value assigned after that point is
			// stored but does not add a script property.
			set { m_sChange = value; m_eSetValues |= SetValuesEnum.Change; }
		}

		public String ChangeEx
		{
			get { return m_sChangeEx; }
			set { m_sChangeEx = value; m_eSetValues |= SetValuesEnum.ChangeEx; }
		}

		public CommitKeyEnu CommitKey
		{
			get { return m_eCommitKey; }
			set { m_eCommitKey = value; m_eSetValues |= SetValuesEnum.CommitKey; }
		}

		public Boolean FieldFull
		{
			get { return m_bFieldFull; }
			set { m_bFieldFull = value; m_eSetValues |= SetValuesEnum.FieldFull; }
		}

		public Boolean KeyDown
		{
			get { return m_bKeyDown; }
			set { m_bKeyDown = value; m_eSetValues |= SetValuesEnum.KeyDown; }
		}

		public Boolean Modifier
		{
			get { return m_bModifier; }
			set { m_bModifier = value; m_eSetValues |= SetValuesEnum.Modifier; }
		}

		public Boolean RC
		{
			get { return m_bRC; }
			set { m_bRC = value; m_eSetValues |= SetValuesEnum.RC; }
		}

		public IntPtr RichChange
		{
			get { return m_oRichChange; }
			set { m_oRichChange = value; m_eSetValues |= SetValuesEnum.RichChange; }
		}

		public IntPtr RichChangeEx
		{
			get { return m_oRichChangeEx; }
			set { m_oRichChangeEx = value; m_eSetValues |= SetValuesEnum.RichChangeEx; }
		}

		public IntPtr RichValue
		{
			get { return m_oRichValue; }
			set { m_oRichValue = value; m_eSetValues |= SetValuesEnum.RichValue; }
		}

		public Int32 SelEnd
		{
			get { return m_iSelEnd; }
			set { m_iSelEnd = value; m_eSetValues |= SetValuesEnum.SelEnd; }
		}

		public Int32 SelStart
		{
			get { return m_iSelStart; }
			set { m_iSelStart = value; m_eSetValues |= SetValuesEnum.SelStart; }
		}

		public Boolean Shift
		{
			get { return m_bShift; }
			set { m_bShift = value; m_eSetValues |= SetValuesEnum.Shift; }
		}

		public IntPtr Source
		{
			get { return m_oSource; }
			set { m_oSource = value; m_eSetValues |= SetValuesEnum.Source; }
		}

		public IntPtr Target
		{
			get { return m_oTarget; }
			set { m_oTarget = value; m_eSetValues |= SetValuesEnum.Target; }
		}

		public String TargetName
		{
			get { return m_sTargetName; }
			set { m_sTargetName = value; m_eSetValues |= SetValuesEnum.TargetName; }
		}

		public String Value
		{
			get { return m_sValue; }	/* used to set field value in keystroke scripts */
			set { m_sValue = value; m_eSetValues |= SetValuesEnum.Value; }
		}

		public Boolean WillCommit
		{
			get { return m_bWillCommit; }
			set { m_bWillCommit = value; m_eSetValues |= SetValuesEnum.WillCommit; }
		}

		public Boolean RefreshDocument
		{
			get { return m_bRefreshDocument; }
			// Unlike the properties above, this setter adds no bit, so the flag is never seen by
			// scripts.
			set { m_bRefreshDocument = value; }
		}

		public Boolean RefreshDisplay
		{
			get { return m_bRefreshDisplay; }
			set { m_bRefreshDisplay = value; }
		}

		public Boolean RichChangedUpdated
		{
			// Read-only on the host side; only a script write to richChange sets it.
			get { return m_bRichChangeUpdated; }
		}

		public Boolean HasPrivileges()
		{
			// Passes false, so Doc_Open and Page_Open events count as unprivileged in this
			// overload.
			return HasPrivileges(false);
		}

		public Boolean HasPrivileges(Boolean pAllowOpen)
		{
			// App_Init, Batch_Exec and Console_Exec are always privileged, Doc_Open and Page_Open
			// only when pAllowOpen is true, and every other kind, Screen_Open included, is not.
			switch (m_eEventType)
			{
				case EventTypeEnu.App_Init:
				case EventTypeEnu.Batch_Exec:
				case EventTypeEnu.Console_Exec:
					return true;
				case EventTypeEnu.Doc_Open:
				case EventTypeEnu.Page_Open:
					return pAllowOpen;
				default:
					return false;
			}
		}


		/* JSObject implementations */

		protected override String ClassName
		{
			get { return ("event"); }
		}

		protected override Boolean BuildProperties()
		{
			// type and name are registered first and unconditionally, with getters only.
			BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetType),					null,								"type",				3);
			BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetName),					null,								"name",				3);

			// Each test checks one bit. For example, after the host sets Change and SelStart,
			// m_eSetValues is RC|Change|SelStart, so change, rc and selStart are registered and
			// keyDown, value and the rest are not. Entries that pass a setter delegate use 1 as
			// the last argument, and getter-only entries use 3.
			if ((m_eSetValues & SetValuesEnum.Change) == SetValuesEnum.Change)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetChange),				new JavaScriptEngine.JS_PropertyDelegate(SetChange),				"change",			1);
			if ((m_eSetValues & SetValuesEnum.ChangeEx) == SetValuesEnum.ChangeEx)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetChangeEx),			null,												"changeEx",			3);
			if ((m_eSetValues & SetValuesEnum.CommitKey) == SetValuesEnum.CommitKey)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetCommitKey),			null,												"commitKey",		3);
			if ((m_eSetValues & SetValuesEnum.FieldFull) == SetValuesEnum.FieldFull)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetFieldFull),			null,												"fieldFull",		3);
			if ((m_eSetValues & SetValuesEnum.KeyDown) == SetValuesEnum.KeyDown)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetKeyDown),				null,												"keyDown",			3);
			if ((m_eSetValues & SetValuesEnum.Modifier) == SetValuesEnum.Modifier)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetModifier),			null,												"modifier",			3);
			if ((m_eSetValues & SetValuesEnum.RC) == SetValuesEnum.RC)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetRC),					new JavaScriptEngine.JS_PropertyDelegate(SetRC),					"rc",				1);
			if ((m_eSetValues & SetValuesEnum.RichChange) == SetValuesEnum.RichChange)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetRichChange),			new JavaScriptEngine.JS_PropertyDelegate(SetRichChange),			"richChange",		1);
			if ((m_eSetValues & SetValuesEnum.RichChangeEx) == SetValuesEnum.RichChangeEx)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetRichChangeEx),		new JavaScriptEngine.JS_PropertyDelegate(SetRichChangeEx),			"richChangeEx",		1);
			if ((m_eSetValues & SetValuesEnum.RichValue) == SetValuesEnum.RichValue)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetRichValue),			new JavaScriptEngine.JS_PropertyDelegate(SetRichValue),				"richValue",		1);
			if ((m_eSetValues & SetValuesEnum.SelEnd) == SetValuesEnum.SelEnd)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetSelEnd),				new JavaScriptEngine.JS_PropertyDelegate(SetSelEnd),				"selEnd",			1);
			if ((m_eSetValues & SetValuesEnum.SelStart) == SetValuesEnum.SelStart)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetSelStart),			new JavaScriptEngine.JS_PropertyDelegate(SetSelStart),				"selStart",			1);
			if ((m_eSetValues & SetValuesEnum.Shift) == SetValuesEnum.Shift)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetShift),				null,												"shift",			3);
			if ((m_eSetValues & SetValuesEnum.Source) == SetValuesEnum.Source)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetSource),				null,												"source",			3);
			if ((m_eSetValues & SetValuesEnum.Target) == SetValuesEnum.Target)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetTarget),				null,												"target",			3);
			if ((m_eSetValues & SetValuesEnum.TargetName) == SetValuesEnum.TargetName)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetTargetName),			null,												"targetName",		3);
			if ((m_eSetValues & SetValuesEnum.Value) == SetValuesEnum.Value)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetValue),				new JavaScriptEngine.JS_PropertyDelegate(SetValue),					"value",			1);
			if ((m_eSetValues & SetValuesEnum.WillCommit) == SetValuesEnum.WillCommit)
				BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetWillCommit),			null,												"willCommit",		3);

			// Always registered, and its getter always yields false.
			BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(GetSilenceErrors),			null,												"silenceErrors",	3);

			// Runs after every BuildProperty call; JSXFAEvent registers newText before calling
			// this method so that its property is included.
			BuildPropertiesFinalizer();

			return (true);
		}

		public Boolean GetType(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			string	sType = null;

			// Maps each event kind to its category, which is the prefix of the enum name. For
			// example, Field_Keystroke gives "Field" and Doc_WillSave gives "Doc". A kind not
			// listed leaves sType null, and that null is passed to the engine unchanged.
			switch (m_eEventType)
			{
				case EventTypeEnu.App_Init:				sType = "App";				break;
				case EventTypeEnu.Batch_Exec:			sType = "Batch";			break;
				case EventTypeEnu.Bookmark_MouseUp:		sType = "Bookmark";			break;
				case EventTypeEnu.Console_Exec:			sType = "Console";			break;

				case EventTypeEnu.Doc_DidPrint:
				case EventTypeEnu.Doc_DidSave:
				case EventTypeEnu.Doc_Exec:
				case EventTypeEnu.Doc_Open:
				case EventTypeEnu.Doc_WillClose:
				case EventTypeEnu.Doc_WillPrint:
				case EventTypeEnu.Doc_WillSave:
										sType = "Doc";				break;
				case EventTypeEnu.External_Exec:		sType = "External";			break;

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
										sType = "Field";			break;

				case EventTypeEnu.Link_MouseUp:			sType = "Link";				break;
				case EventTypeEnu.Menu_Exec:			sType = "Menu";				break;

				case EventTypeEnu.Page_Open:
				case EventTypeEnu.Page_Close:
					sType = "Page"; break;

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
					sType = "Screen"; break;
			}

			// Copies the C# string into a new engine string in context cx and wraps it as the
			// returned value.
			IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, sType);
			vp = JavaScriptEngine.STRING_TO_JSVAL(str);

			return(true);
		}

		public Boolean GetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			string sName = null;

			// Gives the part of the enum name after the category. For example, Screen_MouseUp
			// gives "Mouse Up" with a space, Doc_Exec and Menu_Exec both give "Exec", and
			// Page_Close gives "Close".
			switch (m_eEventType)
			{
				case EventTypeEnu.App_Init:				sName = "Init";				break;
				
				case EventTypeEnu.Batch_Exec:
				case EventTypeEnu.Console_Exec:
				case EventTypeEnu.External_Exec:
				case EventTypeEnu.Menu_Exec:
					sName = "Exec"; break;

				case EventTypeEnu.Bookmark_MouseUp:
				case EventTypeEnu.Field_MouseUp:
				case EventTypeEnu.Link_MouseUp:
				case EventTypeEnu.Screen_MouseUp:
					sName = "Mouse Up"; break;

				case EventTypeEnu.Doc_DidPrint:			sName = "DidPrint";			break;
				case EventTypeEnu.Doc_DidSave:			sName = "DidSave";			break;
				case EventTypeEnu.Doc_Exec:				sName = "Exec";				break;
				
				case EventTypeEnu.Doc_Open:
				case EventTypeEnu.Page_Open:
				case EventTypeEnu.Screen_Open:
					sName = "Open"; break;

				case EventTypeEnu.Doc_WillClose:		sName = "WillClose";		break;
				case EventTypeEnu.Doc_WillPrint:		sName = "WillPrint";		break;
				case EventTypeEnu.Doc_WillSave:			sName = "WillSave";			break;
				
				case EventTypeEnu.Field_Blur:
				case EventTypeEnu.Screen_Blur:
					sName = "Blur"; break;

				case EventTypeEnu.Field_Calculate:		sName = "Calculate";		break;
				
				case EventTypeEnu.Field_Focus:
				case EventTypeEnu.Screen_Focus:
					sName = "Focus"; break;

				case EventTypeEnu.Field_Format:			sName = "Format";			break;
				case EventTypeEnu.Field_Keystroke:		sName = "Keystroke";		break;

				case EventTypeEnu.Field_MouseDown:
				case EventTypeEnu.Screen_MouseDown:
					sName = "Mouse Down"; break;

				case EventTypeEnu.Field_MouseEnter:
				case EventTypeEnu.Screen_MouseEnter:
					sName = "Mouse Enter"; break;

				case EventTypeEnu.Field_MouseExit:
				case EventTypeEnu.Screen_MouseExit:
					sName = "Mouse Exit"; break;
				
				case EventTypeEnu.Field_Validate:	sName = "Validate";		break;

				case EventTypeEnu.Page_Close:
				case EventTypeEnu.Screen_Close:
					sName = "Close"; break;
				
				case EventTypeEnu.Screen_InView:		sName = "InView";		break;
				case EventTypeEnu.Screen_OutView:		sName = "OutView";		break;
			}

			IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, sName);
			vp = JavaScriptEngine.STRING_TO_JSVAL(str);

			return (true);
		}

		public Boolean GetChange(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			// Builds a new engine string on every read, so a script always sees the current
			// m_sChange, including changes made by SetChange.
			IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, m_sChange);
			vp = JavaScriptEngine.STRING_TO_JSVAL(str);

			return(true);
		}

		public Boolean SetChange(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			// The engine first converts the assigned value to its string form, so assigning the
			// number 5 stores "5". The Change bit is not touched here, because the property is
			// already registered.
			IntPtr str = JavaScriptEngine.JS_ValueToString(cx, vp);
			m_sChange = JavaScriptEngine.JS_GetStringBytes(str);

			return(true);
		}
		
		public Boolean GetChangeEx(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, m_sChangeEx);
			vp = JavaScriptEngine.STRING_TO_JSVAL(str);

			return(true);
		}

		public Boolean SetChangeEx(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			IntPtr str = JavaScriptEngine.JS_ValueToString(cx, vp);
			m_sChangeEx = JavaScriptEngine.JS_GetStringBytes(str);

			return(true);
		}

		public Boolean GetCommitKey(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			// Scripts see the numeric value of the enum, not its name.
			vp = JavaScriptEngine.INT_TO_JSVAL((Int32)m_eCommitKey);

			return(true);
		}

		public Boolean GetFieldFull(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bFieldFull);

			return(true);
		}

		public Boolean GetKeyDown(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bKeyDown);

			return(true);
		}
		
		public Boolean GetModifier(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bModifier);

			return(true);
		}
		
		public Boolean GetRC(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bRC);

			return(true);
		}

		public Boolean SetRC(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			// Reads vp as a boolean directly, without the conversion step the string setters use.
			m_bRC = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

			return(true);
		}

		public Boolean GetRichChange(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(m_oRichChange);

			return(true);
		}

		public Boolean SetRichChange(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			m_oRichChange = JavaScriptEngine.JSVAL_TO_OBJECT(vp);

			// Only richChange records a script write; the richChangeEx and richValue setters store
			// the handle without any flag.
			m_bRichChangeUpdated = true;

			return(true);
		}

		public Boolean GetRichChangeEx(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(m_oRichChangeEx);

			return(true);
		}

		public Boolean SetRichChangeEx(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			m_oRichChangeEx = JavaScriptEngine.JSVAL_TO_OBJECT(vp);

			return(true);
		}
		
		public Boolean GetRichValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(m_oRichValue);

			return(true);
		}

		public Boolean SetRichValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			m_oRichValue = JavaScriptEngine.JSVAL_TO_OBJECT(vp);

			return(true);
		}

		public Boolean GetSelEnd(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.INT_TO_JSVAL(m_iSelEnd);

			return(true);
		}

		public Boolean SetSelEnd(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			// JSVAL_TO_INT is applied to the raw value with no prior conversion, unlike the string
			// setters.
			m_iSelEnd = JavaScriptEngine.JSVAL_TO_INT(vp);

			return(true);
		}

		public Boolean GetSelStart(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.INT_TO_JSVAL(m_iSelStart);

			return(true);
		}

		public Boolean SetSelStart(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			m_iSelStart = JavaScriptEngine.JSVAL_TO_INT(vp);

			return(true);
		}

		public Boolean GetShift(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bShift);

			return(true);
		}

		public Boolean GetSource(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(m_oSource);

			return(true);
		}

		public Boolean GetTarget(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.OBJECT_TO_JSVAL(m_oTarget);

			return(true);
		}

		public Boolean GetTargetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, m_sTargetName);
			vp = JavaScriptEngine.STRING_TO_JSVAL(str);

			return(true);
		}

		public Boolean GetValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			IntPtr str = JavaScriptEngine.JS_NewUCStringCopyZ(cx, m_sValue);
			vp = JavaScriptEngine.STRING_TO_JSVAL(str);

			return(true);
		}

		public Boolean SetValue(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			IntPtr str = JavaScriptEngine.JS_ValueToString(cx, vp);
			m_sValue = JavaScriptEngine.JS_GetStringBytes(str);

			return(true);
		}

		public Boolean GetWillCommit(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(m_bWillCommit);

			return(true);
		}

		public Boolean GetSilenceErrors(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
		{
			// Constant false, independent of any field.
			vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(false);

			return(true);
		}
	}
}
