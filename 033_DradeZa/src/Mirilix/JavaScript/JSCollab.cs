using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using DradeZa;
using DradeZa.Forms;

namespace Mirilix.JavaScript
{
   /// <summary>
   /// This encapsulates the JavaScript Collab object.
   /// </summary>
   public class JSCollab : JSObject
   {
      #region Constructor

      /// <summary>
      /// The user name is read once here; later changes to the environment are not seen, but
      /// scripts can overwrite it through the user property.
      /// </summary>
      internal JSCollab(Document pDoc)
      {
         m_document = pDoc;

         // Determine the user's name from the environment that we are running in.
         m_userName = Environment.UserName;
      }

      #endregion Constructor

      #region Public Properties

      internal Document Document
      {
         get { return m_document; }
      }

      protected override string ClassName
      {
         get { return "Collab"; }
      }

      #endregion Public Properties

      #region Public Methods

      /// <summary>
      /// Build all the properties for this object plus finialize the properties
      /// </summary>
      /// <returns>true on success, false on failure</returns>
      protected override bool BuildProperties()
      {
         BuildProperty(this.GetPropertyUser, this.SetPropertyUser, "user", 1);
         BuildPropertiesFinalizer();

         return true;
      }

      /// <summary>
      /// Get the user name
      /// </summary>
      /// <param name="obj"></param>
      /// <param name="id"></param>
      /// <param name="cx"></param>
      /// <param name="vp"></param>
      /// <returns></returns>
      private Boolean GetPropertyUser(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         IntPtr jsString = JavaScriptEngine.JS_NewUCStringCopyZ(cx, m_userName);
         vp = JavaScriptEngine.STRING_TO_JSVAL(jsString);
         return true;
      }

      /// <summary>
      /// Set the user name
      /// </summary>
      /// <param name="cx"></param>
      /// <param name="obj"></param>
      /// <param name="id"></param>
      /// <param name="vp"></param>
      /// <returns></returns>
      private Boolean SetPropertyUser(IntPtr cx, IntPtr obj, IntPtr id, ref IntPtr vp)
      {
         // Only string values are accepted; anything else raises a TypeError and leaves the name
         // unchanged.
         if (!JavaScriptEngine.JSVAL_IS_STRING(vp))
            return ThrowError(cx, JSErrorEnum.TypeError);

         // Get the string as a jsstring
         IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, vp);
         m_userName = JavaScriptEngine.JS_GetStringBytes(jsString);

         return true;
      }

      /// <summary>
      /// Build all the methods for this object plus finialize the properties
      /// </summary>
      /// <returns>true on success, false on failure</returns>
      protected override bool BuildMethods()
      {
         BuildMethod(this.CollabAddStateModel, "addStateModel", 3);
         BuildMethod(this.CollabRemoveStateModel, "removeStateModel", 1);

         BuildMethodsFinalizer();

         return true;
      }

      private Boolean CollabAddStateModel(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         // parse the optional parameters into a dictionary ( index to value )
         Dictionary<string, IntPtr> optionalParams = ProcessOptionalParameters(cx, argc, argv, new string[] { "cName", "cUIName", "oStates", "cDefault", "bHidden", "bHistory" });

         IntPtr pJSVal;

         // cName
         string cName = null;
         // cName, cUIName and oStates are required; a missing one raises MissingArgError before
         // the state model is touched.
         if (optionalParams.TryGetValue("cName", out pJSVal))
         {
            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, pJSVal);
            cName = JavaScriptEngine.JS_GetStringBytes(jsString);
         }
         else
         {
            return ThrowError(cx, JSErrorEnum.MissingArgError);
         }

         // cUIName
         string cUIName = null;
         if (optionalParams.TryGetValue("cUIName", out pJSVal))
         {
            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, pJSVal);
            cUIName = JavaScriptEngine.JS_GetStringBytes(jsString);
         }
         else
         {
            return ThrowError(cx, JSErrorEnum.MissingArgError);
         }

         // oStates - While JavaScript does not define a type for oStates, it suggests it is of type "Array of Objects" - see doc 3-19.
         // oStates array 
         //    [int][cState] - Required. A valid state name. In fact, that name is used as the property name in the JavaScript object that defines the state.
         //    [int][cUIName] - Required. The state’s user interface name.
         List<string> oStateList = new List<string>();
         Dictionary<string, string> oStateDictionary = new Dictionary<string, string>();
         if (optionalParams.TryGetValue("oStates", out pJSVal))
         {
            // A non-object oStates returns false without raising a script error.
            if (!JavaScriptEngine.JSVAL_IS_OBJECT(pJSVal))
               return false; // return false if oStates param is not an Object

            var objStates = JavaScriptEngine.JSVAL_TO_OBJECT(pJSVal);

            IntPtr jsIteratorObj = IntPtr.Zero;

            // Get an iterator object
            jsIteratorObj = JavaScriptEngine.JS_Enumerate(cx, objStates);

            // Get the properties supported by oStates
            int size = Marshal.ReadInt32(jsIteratorObj);
            for (int i = 0; i < size; i++)
            {
               // Read the index of the prop into jsval
               IntPtr arrayElement = Marshal.ReadIntPtr(jsIteratorObj, IntPtr.Size * (i + 1));

               // Get the ID from the index
               if (JavaScriptEngine.JS_IdToValue(cx, arrayElement, ref pJSVal))
               {
                  // Convert the id to a string
                  string cState = String.Empty;

                  if (JavaScriptEngine.JSVAL_IS_STRING(pJSVal))
                  {
                     // if we have a string, we assume oStates was not created as an array ( for simple ordering) 
                     // and has string level properties for the states themselves
                     var jStateString = JavaScriptEngine.JSVAL_TO_STRING(pJSVal);
                     cState = JavaScriptEngine.JS_GetStringBytes(jStateString);
                  }
                  else if (JavaScriptEngine.JSVAL_IS_INT(pJSVal))
                  {
                     // If we assume we have an array ( for simple ordering )
                     cState = JavaScriptEngine.JSVAL_TO_INT(pJSVal).ToString();
                  }

                  // Now we have the index ( or string ) extract the value
                  JavaScriptEngine.JS_LookupUCProperty(cx, objStates, cState, ref pJSVal);
                  // States whose value is not an object, or lacks a string cUIName, are left out
                  // rather than rejected.
                  if (!JavaScriptEngine.JSVAL_IS_VOID(pJSVal) && JavaScriptEngine.JSVAL_IS_OBJECT(pJSVal))
                  {
                     var objState = JavaScriptEngine.JSVAL_TO_OBJECT(pJSVal);

                     // Get the object of the state and check the required param cUIName
                     JavaScriptEngine.JS_LookupUCProperty(cx, objState, "cUIName", ref pJSVal);
                     if (!JavaScriptEngine.JSVAL_IS_VOID(pJSVal) && JavaScriptEngine.JSVAL_IS_STRING(pJSVal))
                     {
                        var jsState = JavaScriptEngine.JS_ValueToString(cx, pJSVal);
                        String cUerInterfaceState = JavaScriptEngine.JS_GetStringBytes(jsState);

                        // Verified all values are present, add to collection
                        oStateList.Add(cState);
                        oStateDictionary[cState] = cUerInterfaceState;
                     }
                  }
               }
            }

            // Clean up
            JavaScriptEngine.JS_DestroyIdArray(cx, jsIteratorObj);
         }
         else
         {
            return ThrowError(cx, JSErrorEnum.MissingArgError);
         }

         // cDefault
         string cDefault = null;
         if (optionalParams.TryGetValue("cDefault", out pJSVal))
         {
            IntPtr jSString = JavaScriptEngine.JS_ValueToString(cx, pJSVal);
            cDefault = JavaScriptEngine.JS_GetStringBytes(jSString);
         }

         // bHidden
         if (optionalParams.TryGetValue("bHidden", out pJSVal))
         {
            // bHidden and bHistory are read but have no effect.
            var bVisible = JavaScriptEngine.JSVAL_TO_BOOLEAN(pJSVal);
            // ignore, no visible equivalent
         }

         // bHistory
         if (optionalParams.TryGetValue("bHistory", out pJSVal))
         {
            var bHistory = JavaScriptEngine.JSVAL_TO_BOOLEAN(pJSVal);
            // ignore, no history equivalent
         }

         //
         // All is Well, Create a new state with the values
         //
         var jsStateModels = this.Document.StateModels;

         // cDefault may be null when the argument was not given.
         jsStateModels.Add(cName, cUIName, oStateList.ToArray(), oStateDictionary, cDefault);

         return true;
      }

      private Boolean CollabRemoveStateModel(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
      {
         // parse the optional parameters into a dictionary ( index to value )
         Dictionary<string, IntPtr> optionalParams = ProcessOptionalParameters(cx, argc, argv, new string[] { "cName" });

         IntPtr pJSVal;

         // cName
         string cName = null;
         if (optionalParams.TryGetValue("cName", out pJSVal))
         {
            IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, pJSVal);
            cName = JavaScriptEngine.JS_GetStringBytes(jsString);
         }
         else
         {
            return ThrowError(cx, JSErrorEnum.MissingArgError);
         }

         //
         // All is Well, remove the state model
         //     
         this.Document.StateModels.Remove(cName);

         return true;
      }

      #endregion Public Methods

      #region Private Data

      private Document m_document;
      private string m_userName;

      #endregion Private Data
   }
}
