using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using Mirilix.Utilities.Redline;

using DradeZa.Util;

namespace Mirilix.JavaScript
{
   /// <summary>
   /// The JavaScriptGlobalManager holds all of the global variables used in the JavaSript.Global object.
   /// This class is highly thread safe because variables can be created from multiple threads (ie, page open/close events).
   /// It's using mutex because file operation need to be synchronized over multiple instances.
   /// </summary>
   public static class JavaScriptGlobalManager
   {
      #region Static Members

      #region Constructor

      /// <summary>
      /// The dictionary starts empty and nothing is read from disk here; Load fills it later, and
      /// Shutdown saves only after a Load has run.
      /// </summary>
      static JavaScriptGlobalManager()
      {
         m_variables = new Dictionary<string, GlobalVariableItem>();
         m_loaded = false;
         m_needsSave = false;
         m_lock = new object();

         //create the persistant variable file location
         m_filePath = PreferenceCan.PREFERENCE_LOCATION_PATH + "JavaScriptGlobals.xml";

         // If the named mutex cannot be created, file access falls back to the in-process lock
         // alone and other instances are not excluded.
         try
         {
            // the persistant variable file is shared between instances, therefore needs a named mutex
            m_mutex = new System.Threading.Mutex(false, "MirilixJavaScriptGlobalsMutex");
         }
         catch
         {
            m_mutex = null;
         }
      }

      #endregion

      #region Public Members

      /// <summary>
      /// Load the variables from our persistant file
      /// </summary>
      public static void Load()
      {
         // This check runs outside the lock, so two threads can both pass it; the second then
         // reads the file again and overwrites entries by name with the same values.
         if (m_loaded)
            return;

         lock (m_lock)
         {
            // WaitOne with no timeout blocks until any other instance holding the same named mutex
            // releases it.
            if (m_mutex == null || m_mutex.WaitOne())
            {
               try
               {
                  if (File.Exists(m_filePath))
                  {
                     //create the doc
                     XmlDocument doc = new XmlDocument();
                     // With no resolver, DTDs and external entities named in the file are not
                     // fetched while loading.
                     doc.XmlResolver = null;
                     doc.Load(m_filePath);

                     //get the global variables section
                     XmlNode nodeVariables = doc.SelectSingleNode("MirilixJavaScriptGlobals");
                     if (nodeVariables != null)
                     {
                        //get all the variables
                        XmlNodeList nodeVars = nodeVariables.SelectNodes("Variable");
                        if (nodeVars != null)
                        {
                           //iterate over the vars
                           foreach (XmlNode nodeVar in nodeVars)
                           {
                              //get the name, type, value
                              XmlNode node = nodeVar.Attributes.GetNamedItem("Name");
                              // A variable missing any of Name, Type or Value is skipped.
                              string pName = (node != null ? node.Value : null);

                              node = nodeVar.Attributes.GetNamedItem("Type");
                              string pType = (node != null ? node.Value : null);

                              node = nodeVar.Attributes.GetNamedItem("Value");
                              string pValue = (node != null ? node.Value : null);

                              //create a GlobalVariableItem
                              if (pName != null && pType != null && pValue != null)
                              {
                                 // An unknown type name, or a value that will not parse, skips
                                 // only this variable and the load continues with the rest.
                                 try
                                 {
                                 GlobalVariableItem.VarTypeEnum type = (GlobalVariableItem.VarTypeEnum)Enum.Parse(typeof(GlobalVariableItem.VarTypeEnum), pType);
                                 object value = null;
                                 switch (type)
                                 {
                                    case GlobalVariableItem.VarTypeEnum.String:
                                       value = pValue;
                                       break;
                                    case GlobalVariableItem.VarTypeEnum.Number:
                                       // Numbers are read with the same format info used when
                                       // saving, so a value written as "1.5" reads back as 1.5
                                       // whatever the current culture.
                                       value = double.Parse(pValue, PDFUtil.NFI);
                                       break;
                                    case GlobalVariableItem.VarTypeEnum.Boolean:
                                       value = Boolean.Parse(pValue);
                                       break;
                                 }

                                 //add this guy
                                 m_variables[pName] = new GlobalVariableItem(value, true);
                                 }
                                 catch
                                 {
                                 }
                              }
                           }
                        }
                     }
                  }
               }
               catch
               {
               }
               finally
               {
                  // The mutex is released and the manager marked loaded even when reading failed,
                  // so a corrupt file is not retried and a later save may replace it.
                  if (m_mutex != null)
                     m_mutex.ReleaseMutex();

                  m_loaded = true;
               }
            }
         }
      }

      /// <summary>
      /// Save any persistant variables to our persistant file
      /// </summary>
      private static void Save()
      {
         lock (m_lock)
         {
            if (m_mutex == null || m_mutex.WaitOne())
            {
               try
               {
                  // With no variables at all the file is deleted instead of written. If variables
                  // exist but none are persistent, an empty root element is still written.
                  if (m_variables.Count == 0)
                  {
                     //if we're trying to save an empty file just delete what's there
                     if (File.Exists(m_filePath))
                        File.Delete(m_filePath);

                     return;
                  }

                  //create the variables file
                  // FileMode.Create truncates the old file, so a failure part way through leaves a
                  // partial file; FileShare.Read lets others read but not write while this runs.
                  using (FileStream fileStream = new FileStream(m_filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                  using (XmlTextWriter writer = new XmlTextWriter(fileStream, System.Text.Encoding.UTF8))
                  {
                  writer.Formatting = Formatting.Indented;
                  writer.Indentation = 2;

                  //start the doc
                  writer.WriteStartDocument();

                  //start the persistant variables section
                  writer.WriteStartElement("MirilixJavaScriptGlobals");
                  {
                     //iterate through all the variables
                     foreach (string name in m_variables.Keys)
                     {
                        //get this var
                        GlobalVariableItem item = m_variables[name];
                        if (item.Persistant)
                        {
                           writer.WriteStartElement("Variable");
                           writer.WriteAttributeString("Name", name);
                           writer.WriteAttributeString("Type", item.VarType.ToString());
                           switch (item.VarType)
                           {
                              case GlobalVariableItem.VarTypeEnum.String:
                                 writer.WriteAttributeString("Value", (string)item.Value);
                                 break;
                              case GlobalVariableItem.VarTypeEnum.Number:
                                 // Written with the same format info that Load parses with, so the
                                 // text round-trips regardless of culture.
                                 writer.WriteAttributeString("Value", ((double)item.Value).ToString(PDFUtil.NFI));
                                 break;
                              case GlobalVariableItem.VarTypeEnum.Boolean:
                                 writer.WriteAttributeString("Value", ((Boolean)item.Value).ToString());
                                 break;
                           }
                           writer.WriteEndElement();
                        }
                     }
                  }

                  //end the persistant variables section
                  writer.WriteEndElement();

                  //done with the doc
                  writer.WriteEndDocument();
                  }
               }
               catch { }
               finally
               {
                  // Released in finally so an exception while writing never leaves other instances
                  // blocked on the mutex.
                  if (m_mutex != null)
                     m_mutex.ReleaseMutex();
               }
            }
         }
      }

      /// <summary>
      /// Shutdown the JavascriptGlobalManager. If needed we will save all persistant variables to disk.
      /// </summary>
      public static void Shutdown()
      {
         //save persistant variables, if needed
         if (m_loaded && m_needsSave)
            Save();
      }

      /// <summary>
      /// Does the variable with the given name exist?
      /// </summary>
      /// <param name="pVarName">the variable name</param>
      /// <returns>true if it does exist, false if not</returns>
      public static bool HasItem(string pVarName)
      {
         lock (m_lock)
         {
            return m_variables.ContainsKey(pVarName);
         }
      }

      /// <summary>
      /// Get all variable names
      /// </summary>
      /// <returns></returns>
      public static List<string> GetAll()
      {
         lock (m_lock)
         {
            return new List<string>(m_variables.Keys);
         }
      }

      /// <summary>
      /// Get the variable with the given name and return it as a JSVal
      /// </summary>
      /// <param name="cx">the JSContext</param>
      /// <param name="pVarName">the variable name</param>
      /// <returns>the variable or JSVAL_NULL if it doesn't exist</returns>
      public static IntPtr GetItem(IntPtr cx, string pVarName)
      {
         lock (m_lock)
         {
            //init a JSVal to NULL as we'll return that if the variable doesn't exist
            IntPtr retVar = JavaScriptEngine.JSVAL_NULL;

            GlobalVariableItem var;
            // A name that is not stored returns JSVAL_NULL, which scripts see as null.
            if (m_variables.TryGetValue(pVarName, out var))
            {
               switch (var.VarType)
               {
                  case GlobalVariableItem.VarTypeEnum.String:
                     {
                        //since a string is stored as a C# string we need to convert it to a unicode JSString
                        string str = var.Value as string;
                        // The length is passed explicitly so the copy takes exactly the characters
                        // of the C# string.
                        IntPtr newString = JavaScriptEngine.JS_NewUCStringCopyN(cx, str, Convert.ToUInt32(str.Length));
                        retVar = JavaScriptEngine.STRING_TO_JSVAL(newString);
                     }
                     break;
                  case GlobalVariableItem.VarTypeEnum.Number:
                     {
                        JavaScriptEngine.JS_NewNumberValue(cx, (double)var.Value, ref retVar);
                     }
                     break;
                  case GlobalVariableItem.VarTypeEnum.Boolean:
                     {
                        retVar = JavaScriptEngine.BOOLEAN_TO_JSVAL((bool)var.Value);
                     }
                     break;
               }
            }

            return retVar;
         }
      }

      /// <summary>
      /// Set the variable with the give name to the value inside the given JSVal.
      /// If the variable doesn't exist we will create it.
      /// </summary>
      /// <param name="cx">the JSContext</param>
      /// <param name="pVarName">the variable name</param>
      /// <param name="pJSVal">the JSVal</param>
      public static void SetItem(IntPtr cx, string pVarName, IntPtr pJSVal)
      {
         lock (m_lock)
         {
            //convert the given JSVal into something we can store
            object val = null;
            // A value that is not a string, number or boolean is stored with a null value.
            if (JavaScriptEngine.JSVAL_IS_STRING(pJSVal))
            {
               IntPtr jsString = JavaScriptEngine.JS_ValueToString(cx, pJSVal);
               val = JavaScriptEngine.JS_GetStringBytes(jsString);
            }
            else if (JavaScriptEngine.JSVAL_IS_NUMBER(pJSVal))
            {
               double doubleValue = 0;
               JavaScriptEngine.JS_ValueToNumber(cx, pJSVal, ref doubleValue);
               val = doubleValue;
            }
            else if (JavaScriptEngine.JSVAL_IS_BOOLEAN(pJSVal))
            {
               val = JavaScriptEngine.JSVAL_TO_BOOLEAN(pJSVal);
            }

            GlobalVariableItem item;
            if (m_variables.TryGetValue(pVarName, out item))
            {
               //set the value
               item.Value = val;

               //mark that we need to save( if needed)
               if (item.Persistant)
                  m_needsSave = true;
            }
            else
            {
               //add it
               m_variables[pVarName] = new GlobalVariableItem(val, false);
            }
         }
      }

      /// <summary>
      /// Delete the variable with the given name.
      /// </summary>
      /// <param name="pVarName">the variable name</param>
      public static void DeleteItem(string pVarName)
      {
         lock (m_lock)
         {
            GlobalVariableItem item;
            if (m_variables.TryGetValue(pVarName, out item))
            {
               // Only removing a persistent variable requires the file to change.
               m_variables.Remove(pVarName);

               //mark that we need to save ( if needed )
               if (item.Persistant)
                  m_needsSave = true;
            }
         }
      }

      /// <summary>
      /// Set the given variable persistance setting.
      /// </summary>
      /// <param name="pVarName">the variable name</param>
      /// <param name="pPersistant">the new state of the persistant setting</param>
      /// <returns>true on success, false on failure</returns>
      public static bool SetPersistant(string pVarName, bool pPersistant)
      {
         lock (m_lock)
         {
            GlobalVariableItem item;
            if (m_variables.TryGetValue(pVarName, out item))
            {
               // Setting the same value again leaves the save flag untouched.
               if (pPersistant != item.Persistant)
               {
                  item.Persistant = pPersistant;

                  //mark that we need to save
                  m_needsSave = true;
               }

               return true;
            }

            return false;
         }
      }

      #endregion

      #region Private Data

      //our persistant variabe file
      private static readonly String m_filePath;

      //the dictionary that holds varibles ( variable name is the key )
      private static Dictionary<string, GlobalVariableItem> m_variables;

      //did we load persistant variables?
      private static bool m_loaded;

      //do we need to save persistant variables?
      private static bool m_needsSave;

      // Used to sync between file access for persistant variables
      private static object m_lock;

      // used to sync file access for persistant variables between multiple instances
      private static System.Threading.Mutex m_mutex;

      #endregion

      #endregion
   }
}
