using System;
using System.Collections.Generic;

namespace Mirilix.JavaScript
{
   /// <summary>
   /// This class defines the JavaScript Global object. This object is global across all JavaScript.
   /// </summary>
   public class JSGlobal : JSObject
   {
      #region Constructor

      public JSGlobal()
      {
         m_jsVariables = new HashSet<string>();

         // The delegates are kept in fields so they are not garbage-collected while native code
         // still holds pointers to them.
         savedGetterDelegate = this.Getter;
         savedSetterDelegate = this.Setter;
      }      

      #endregion

      #region Public Properties

      protected override string ClassName
      {
         get { return "global"; }
      }

      protected override UInt32 ClassFlags
      {
         // resolve on assign
         get { return 4; }
      }

      #endregion

      #region Public Methods

      public override bool JSEnumerate(IntPtr cx, IntPtr obj)
      {
         // Names created by other objects or loaded from the file are given stubs here so
         // enumeration lists them.
         List<string> pAllKeys = JavaScriptGlobalManager.GetAll();
         foreach (string key in pAllKeys)
         {
            if (!m_jsVariables.Contains(key))
               AddStub(cx, obj, key);
         }

         return true;
      }      

      public override bool JSDelProperty(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         // Get the string as a jsstring
         IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, id);
         string varName = JavaScriptEngine.JS_GetStringBytes(jsString);
         JavaScriptGlobalManager.DeleteItem(varName);

         return true;
      }

      protected override bool BuildMethods()
      {
         BuildMethod(this.GlobalSetPersistent, "setPersistent", 2);

         BuildMethodsFinalizer();
         return true;
      }

      #endregion

      #region Private Members  
      
      private Boolean GlobalSetPersistent(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {         
         //make sure we have the correct number of args
         if (argc != 2)
         {
            ThrowError(cx, JSErrorEnum.NumberOfArgsError);
            return false;
         }

         //get the variable name and persistant setting
         IntPtr jsVarName = JavaScriptEngine.JS_ValueToString(cx, argv[0]);
         string pVarName = JavaScriptEngine.JS_GetStringBytes(jsVarName);
         // A non-boolean second argument is read by JSVAL_TO_BOOLEAN without any check.
         bool pPersistant = JavaScriptEngine.JSVAL_TO_BOOLEAN(argv[1]);        

         //set the setting
         if (!JavaScriptGlobalManager.SetPersistant(pVarName, pPersistant))
         {
            ThrowError(cx, JSErrorEnum.GeneralError);
            return false;
         }

         return true; 
      }

      /// <summary>
      /// This function gets called when we try to access a property that hasn't been defined ( Resolve on assign will also cause this to happen )
      /// </summary>
      /// <param name="cx">the JSContext</param>
      /// <param name="obj">the JSObject the property was requested on</param>
      /// <param name="id">the JSID of the propery</param>
      /// <param name="flags">flags for what was being done for the propery request</param>
      /// <param name="vp">NULL if we don't resolve the property or obj if we do</param>
      /// <returns>true on success, false on failure</returns>
      public override bool JSNewResolve(IntPtr cx, IntPtr obj, IntPtr id, uint flags, ref IntPtr vp)
      {
         //get the variable name
         IntPtr jsVarName = JavaScriptEngine.JS_ValueToString(cx, id);
         string pVarName = JavaScriptEngine.JS_GetStringBytes(jsVarName);

         // __iterator__ is left to the default resolver so that it is not turned into a global
         // variable.
         if ("__iterator__" == pVarName)
         {
            //we don't resolve the __iterator__ so default to Resolve stub
            bool rval = JavaScriptEngine.JS_ResolveStub(cx, obj, id);
            return rval;
         }

         //set up our resolve boolean ( the property is being assigned )
         bool PrimeToResolve = ((flags & 2) == 2);
         if (JavaScriptGlobalManager.HasItem(pVarName) || PrimeToResolve)
         {
            vp = obj;
            AddStub(cx, obj, pVarName);
            return true;
         }

         // An unknown name that is only being read is not defined, so no empty variable is created
         // by reading it.
         vp = JavaScriptEngine.JSVAL_NULL;
         return true;
      }

      private void AddStub(IntPtr cx, IntPtr obj, string name)
      {
         // The property holds no value itself; every read and write goes through the saved
         // delegates to the shared manager.
         JavaScriptEngine.JS_DefineUCProperty(cx, obj, name, (uint)name.Length, IntPtr.Zero, savedGetterDelegate, savedSetterDelegate, 1);
         if (!m_jsVariables.Contains(name))
            m_jsVariables.Add(name);
      }

      /// <summary>
      /// Getter reference to call for gettings the JSProperty value
      /// </summary>
      private Boolean Getter(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         IntPtr jsVarName = JavaScriptEngine.JS_ValueToString(cx, id);
         string name = JavaScriptEngine.JS_GetStringBytes(jsVarName);

         // obtain the Value from the JavaScriptGlobalManager
         vp = JavaScriptGlobalManager.GetItem(cx, name);
         return true;
      }

      /// <summary>
      /// Setter reference to call for setting the JSProperty value
      /// </summary>
      private Boolean Setter(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         IntPtr jsVarName = JavaScriptEngine.JS_ValueToString(cx, id);
         string pVarName = JavaScriptEngine.JS_GetStringBytes(jsVarName);

         JavaScriptGlobalManager.SetItem(cx, pVarName, vp);

         return true;
      }

      #endregion

      #region Private Data

      //this is used for getting the property value
      private JavaScriptEngine.JS_PropertyDelegate savedGetterDelegate;

      //this is used for setting the property value
      private JavaScriptEngine.JS_PropertyDelegate savedSetterDelegate;

      private HashSet<string> m_jsVariables;

      #endregion
   }
}
