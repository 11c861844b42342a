namespace Mirilix.JavaScript
{
    using System;

    using DradeZa;
    using DradeZa.OptionalContent;
    using Mirilix.XFA.Util;
    using DradeZa.Exceptions;

    /// <summary>
    /// This class handles Javascript OCG commands. 
    /// </summary>
    public class JSOCG : JSObject
    {
        // Fields        
        private Document m_oDocument;
        private OCGroup m_oGroup;

        // Constructor(s)

        /// <summary>
        /// Internal construct that cache the passed in group and document.
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pGroup"></param>
        public JSOCG(Document pDoc, OCGroup pGroup)
        {
            // The document is kept for its security flags, transactions and layer refresh; the
            // group is the layer every getter and setter reads or changes.
            m_oDocument = pDoc;
            m_oGroup = pGroup;
        }

        // Overrides

        protected override string ClassName
        {
            get
            {
                return "OCG";
            }
        }

        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// This method creates the constants object (intents and states) that a OCG needs.
        /// </summary>
        /// <param name="pContext"></param>
        internal void InitOCProperties(IntPtr pContext)
        {
            IntPtr lvalue2;
            // Builds this.constants with two child objects, intents and states, so scripts can
            // pass named values instead of literals.
            IntPtr lconstPointer = JavaScriptEngine.JS_NewObject(pContext, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            lvalue2 = JavaScriptEngine.OBJECT_TO_JSVAL(lconstPointer);
            JavaScriptEngine.JS_SetUCProperty(pContext, m_oPointer, "constants", ref lvalue2);

            IntPtr lintentPointer = JavaScriptEngine.JS_NewObject(pContext, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            lvalue2 = JavaScriptEngine.OBJECT_TO_JSVAL(lintentPointer);
            JavaScriptEngine.JS_SetUCProperty(pContext, lconstPointer, "intents", ref lvalue2);

            // These strings match the exact spellings SetIntent compares against, so renaming
            // either breaks round-tripping through setIntent.
            IntPtr lvaluePointer = JavaScriptEngine.JS_NewUCStringCopyZ(pContext, "Design");
            lvalue2 = JavaScriptEngine.STRING_TO_JSVAL(lvaluePointer);
            JavaScriptEngine.JS_SetUCProperty(pContext, lintentPointer, "design", ref lvalue2);
            lvaluePointer = JavaScriptEngine.JS_NewUCStringCopyZ(pContext, "View");
            lvalue2 = JavaScriptEngine.STRING_TO_JSVAL(lvaluePointer);
            JavaScriptEngine.JS_SetUCProperty(pContext, lintentPointer, "view", ref lvalue2);

            IntPtr lstatesPointer = JavaScriptEngine.JS_NewObject(pContext, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            lvalue2 = JavaScriptEngine.OBJECT_TO_JSVAL(lstatesPointer);
            JavaScriptEngine.JS_SetUCProperty(pContext, lconstPointer, "states", ref lvalue2);

            // states.on and states.off are plain booleans, the same values the state and initState
            // properties read and write.
            bool lboolValue = true;
            lvalue2 = JavaScriptEngine.BOOLEAN_TO_JSVAL(lboolValue);
            JavaScriptEngine.JS_SetUCProperty(pContext, lstatesPointer, "on", ref lvalue2);

            lboolValue = false;
            lvalue2 = JavaScriptEngine.BOOLEAN_TO_JSVAL(lboolValue);
            JavaScriptEngine.JS_SetUCProperty(pContext, lstatesPointer, "off", ref lvalue2);
        }

        /// <summary>
        /// Builds JavaScript methods defined by class.
        /// </summary>
        /// <returns>
        /// Return true if script was built succesfully, false otherwise.
        /// </returns>
        protected override bool BuildMethods()
        {
            // The last argument is the declared argument count; getIntent takes none and setIntent
            // takes one array.
            BuildMethod(new JavaScriptEngine.JSNative(this.GetIntent), "getIntent", 0);
            BuildMethod(new JavaScriptEngine.JSNative(this.SetIntent), "setIntent", 1);
            this.BuildMethodsFinalizer();
            return true;
        }

        public bool GetIntent(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {
            IntPtr lrvalArray, lvaluePointer, larray;
            // Build
            larray = JavaScriptEngine.JS_NewArrayObject(cx, 0, IntPtr.Zero);
            rval = JavaScriptEngine.OBJECT_TO_JSVAL(larray);

            // The index advances only when an element is written, so a View-only group yields
            // ["View"] at index 0 with no gap.
            int i = 0;
            if ((m_oGroup.Intent & OCIntentEnum.Design) == OCIntentEnum.Design)
            {
                lrvalArray = JavaScriptEngine.JS_NewUCStringCopyZ(cx, "Design");
                lvaluePointer = JavaScriptEngine.STRING_TO_JSVAL(lrvalArray);
                JavaScriptEngine.JS_SetElement(cx, larray, i++, ref lvaluePointer);
            }

            if ((m_oGroup.Intent & OCIntentEnum.View) == OCIntentEnum.View)
            {
                lrvalArray = JavaScriptEngine.JS_NewUCStringCopyZ(cx, "View");
                lvaluePointer = JavaScriptEngine.STRING_TO_JSVAL(lrvalArray);
                JavaScriptEngine.JS_SetElement(cx, larray, i++, ref lvaluePointer);
            }

            return true;
        }

        public bool SetIntent(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
        {            
            // Edit permission is checked before the arguments, so a read-only document reports
            // NotAllowedError even for a bad call.
            if (this.m_oDocument.DocSecurityFlags.CanEdit == false)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.NotAllowedError);
            }


            //Check the number of args
            if (argc < 1)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.MissingArgError);
            }
            if (argc > 1)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            }

            //Get the args as a JSVals
            IntPtr lI = argv[0];

            // A non-object argument returns false without setting an error, which aborts the
            // script instead of raising a typed error.
            if (!JavaScriptEngine.JSVAL_IS_OBJECT(lI))
            {
                return false;
            }

            IntPtr lobj = JavaScriptEngine.JSVAL_TO_OBJECT(lI);

            if (!JavaScriptEngine.JS_IsArrayObject(cx, lobj))
            {
                return ThrowError(cx, JSErrorEnum.TypeError);
            }

            //Determine if it is a design intent or view intent.
            OCIntentEnum lintent = OCIntentEnum.None;
            uint iLength = 0;
            if (JavaScriptEngine.JS_GetArrayLength(cx, lobj, ref iLength) && iLength >= 0)           
            {
                for (int i = 0; i < iLength; i++)
                {
                    IntPtr idaArray = IntPtr.Zero;
                    // Elements that cannot be fetched are skipped; elements that convert to
                    // strings other than "View" or "Design" are ignored, and the match is
                    // case-sensitive.
                    if (JavaScriptEngine.JS_GetElement(cx, lobj, i, ref idaArray))
                    {
                        IntPtr lstr = JavaScriptEngine.JS_ValueToString(cx, idaArray);
                        if (lstr == IntPtr.Zero)
                        {
                            return ThrowError(cx, JSErrorEnum.TypeError);
                        }
                        string lstrNet = JavaScriptEngine.JS_GetStringBytes(lstr);

                        // Check to see what the intent is and add it from the current intent
                        if (lstrNet == "View")
                        {
                            lintent |= OCIntentEnum.View;                            
                        }
                        else if (lstrNet == "Design")
                        {
                            lintent |= OCIntentEnum.Design;                      
                        }
                    }
                }
            }

            // Undo is recorded inside the transaction before the intent changes, so one undo step
            // restores the old value; an empty array sets the intent to None.
            this.m_oDocument.TransactionStart("*");
            this.m_oGroup.RecordUndo();
            this.m_oGroup.Intent = lintent;   
            this.m_oGroup.Rebuild();
            this.m_oDocument.TransactionEnd();
            this.m_oDocument.TransactionSetRebuildDoc();

            return true;
        }

        /// <summary>
        /// Builds JavaScript properties defined by class.
        /// </summary>
        /// <returns>
        /// Returns true if JS pobject is built successfully. Returns false otherwise.
        /// </returns>
        protected override bool BuildProperties()
        {
            // The trailing 0x1 flag is used for all four properties, each with both a getter and a
            // setter.
            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetInitState), new JavaScriptEngine.JS_PropertyDelegate(this.SetInitState), "initState", (byte)0x1);
            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetLocked), new JavaScriptEngine.JS_PropertyDelegate(this.SetLocked), "locked", (byte)0x1);
            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetName), new JavaScriptEngine.JS_PropertyDelegate(this.SetName), "name", (byte)0x1);
            base.BuildProperty(new JavaScriptEngine.JS_PropertyDelegate(this.GetState), new JavaScriptEngine.JS_PropertyDelegate(this.SetState), "state", (byte)0x1);
            this.BuildPropertiesFinalizer();
            return true;
        }
        
        /// <summary>
        /// This method get the initial state for when the page is opened.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="id"></param>
        /// <param name="vp"></param>
        /// <returns></returns>
        public bool GetInitState(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            OCStateEnum lstate = this.m_oGroup.OCProperties.ActiveConfiguration.GetDefaultState(this.m_oGroup);
            // Any state other than OFF reads as true.
            bool lBoolean = lstate == OCStateEnum.OFF ? false : true;
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(lBoolean);
            return true;
        }

        /// <summary>
        /// This method set the initial state for when the page is opened.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="id"></param>
        /// <param name="vp"></param>
        /// <returns></returns>
        public bool SetInitState(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (this.m_oDocument.DocSecurityFlags.CanEdit == false)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            // The value is read as a raw boolean without conversion from other script types.
            bool lBoolean = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

            this.m_oDocument.TransactionStart("*");
            // The default state lives in the active configuration, not on the group, so only the
            // configuration's properties are rebuilt.
            this.m_oGroup.OCProperties.ActiveConfiguration.SetDefaultState(this.m_oGroup, (lBoolean == true) ? OCStateEnum.ON : OCStateEnum.OFF);
            this.m_oGroup.OCProperties.Rebuild();
            this.m_oDocument.TransactionEnd();
            this.m_oDocument.TransactionSetRebuildDoc();

            return true;
        }

        /// <summary>
        /// This methods gets if the layer is locked.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="id"></param>
        /// <param name="vp"></param>
        /// <returns></returns>
        public bool GetLocked(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(this.m_oGroup.Locked);
            return true;
        }

        /// <summary>
        /// This method set if this Layer is locked or not.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="id"></param>
        /// <param name="vp"></param>
        /// <returns></returns>
        public bool SetLocked(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (this.m_oDocument.DocSecurityFlags.CanEdit == false)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            bool lBoolean = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);

            this.m_oDocument.TransactionStart("*");
            // The lock is written both to the active configuration and to the group itself, so the
            // stored setting and the live state agree.
            this.m_oGroup.OCProperties.ActiveConfiguration.SetLocked(this.m_oGroup, lBoolean);
            this.m_oGroup.SetLockedState(lBoolean);
            this.m_oGroup.OCProperties.Rebuild();
            this.m_oDocument.TransactionEnd();
            this.m_oDocument.TransactionSetRebuildDoc();
            // Locking and renaming set RefreshDocument so the display picks up the change after
            // the script.
            this.m_oDocument.JavaScriptContext.RefreshDocument = true;
            return true;
        }

        /// <summary>
        /// This method returns the name of this layer.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="id"></param>
        /// <param name="vp"></param>
        /// <returns></returns>
        public bool GetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            IntPtr lValue = JavaScriptEngine.JS_NewUCStringCopyZ(cx, this.m_oGroup.Name);
            vp = JavaScriptEngine.STRING_TO_JSVAL(lValue);
            return true;
        }

        /// <summary>
        /// This method set the name of this layer.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="id"></param>
        /// <param name="vp"></param>
        /// <returns></returns>
        public bool SetName(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            if (this.m_oDocument.DocSecurityFlags.CanEdit == false)
            {
                return JSObject.ThrowError(cx, JSErrorEnum.NotAllowedError);
            }

            IntPtr lstrPointer = JavaScriptEngine.JS_ValueToString(cx, vp);
            if (lstrPointer == IntPtr.Zero)
            {
                return ThrowError(cx, JSErrorEnum.TypeError);
            }
            string lName = JavaScriptEngine.JS_GetStringBytes(lstrPointer);
            this.m_oDocument.TransactionStart("*");
            // Undo is recorded before the name changes so the step can restore the old name.
            this.m_oGroup.RecordUndo();
            this.m_oGroup.Name = lName;
            this.m_oGroup.Rebuild();
            this.m_oDocument.TransactionEnd();
            this.m_oDocument.TransactionSetRebuildDoc();
            this.m_oDocument.JavaScriptContext.RefreshDocument = true;
            return true;
        }

        /// <summary>
        /// This method get the state of this layer.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="id"></param>
        /// <param name="vp"></param>
        /// <returns></returns>
        public bool GetState(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            vp = JavaScriptEngine.BOOLEAN_TO_JSVAL(this.m_oGroup.On);
            return true;
        }

        /// <summary>
        /// This method set If this layer is on or off.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="obj"></param>
        /// <param name="id"></param>
        /// <param name="vp"></param>
        /// <returns></returns>
        public bool SetState(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
        {
            // Unlike the other setters, this has no edit permission check and no transaction or
            // undo; it only toggles visibility and refreshes the layer list.
            bool objClose = JavaScriptEngine.JSVAL_TO_BOOLEAN(vp);
            this.m_oGroup.SetOn(objClose);
            this.m_oDocument.Documents.RefreshLayers(this.m_oDocument);
            return true;
        }
    }
}
