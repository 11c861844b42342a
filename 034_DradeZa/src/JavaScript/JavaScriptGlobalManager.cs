extern alias smjs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using smjs::Mirilix.JavaScript;
using DradeZa.Util;
namespace DradeZa.JavaScript
{
    /// <summary>
    /// One global script variable; VarType is always derived from the runtime type of Value.
    /// </summary>
#if REPEATED_DECLARATION // type GlobalVariableItem repeats the copy kept in 086_DradeZa/src/JavaScript/JavaScriptEvent.cs
    public class GlobalVariableItem
    {
        public enum VarTypeEnum { Object, String, Number, Boolean};
        /// <summary>
        /// Assigns through the Value setter so VarType is set at construction.
        /// </summary>
        public GlobalVariableItem(object pObject, bool pPeristant)
        {
            Value = pObject;
            Persistant = pPeristant;
        }

        public VarTypeEnum VarType { get; private set; }
        private object m_oValue;
        public object Value 
        {
            get { return m_oValue; }
            // Only string, double and bool map to their own types; null or any other type,
            // including int, becomes Object, which Save writes without a value and GetItem returns
            // as null.
            set
            {
                m_oValue = value;
                if (m_oValue is string)
                {
                    VarType = VarTypeEnum.String;
                }
                else if (m_oValue is double)
                {
                    VarType = VarTypeEnum.Number;
                }
                else if (m_oValue is bool)
                {
                    VarType = VarTypeEnum.Boolean;
                }
                else
                {
                    VarType = VarTypeEnum.Object;
                }
                    
            }
        }
        public bool Persistant { get; set; }
    }
#endif // REPEATED_DECLARATION
    /// <summary>
    /// Process-wide store of global script variables; s_oSyncRoot guards the dictionary within the
    /// process and a named mutex guards the XML file across processes.
    /// </summary>
    public static class JavaScriptGlobalManager
    {
        static readonly string FILE_LOCATION;
        const string KEY_HEADER = "MirilixJavaScriptGlobals";
        const string KEY_VARIABLE = "Variable";
        const string KEY_NAME = "Name";
        const string KEY_TYPE = "Type";
        const string KEY_VALUE = "Value";

        static Dictionary<string, GlobalVariableItem> s_oItems;

        private static bool s_bDirty;
        private static bool s_bLoaded;

        private static object s_oSyncRoot;

        private static IBBMutex s_oMutex;
		

		static JavaScriptGlobalManager()
        {
            s_oItems = new Dictionary<string, GlobalVariableItem>();
            s_bLoaded = false;
            s_bDirty = false;

            s_oSyncRoot = new object();
            // The folder path is concatenated directly, so it must already end with a separator.
            FILE_LOCATION = LocalDirectorySource.GetSpecialFolderPath(BBFolders.LocalApplicationData) + "JavaScriptGlobals.xml";
            // If the named mutex cannot be created, file access goes on without the cross-process
            // lock.
            try
            {
                s_oMutex = new Mirilix.Core.Utilities.BBMutex("MirilixJavaScriptGlobalsMutex", true);
            }
            catch
            {
                s_oMutex = null;
            }
            
        }

        public static void Load()
        {
            // Checked outside the lock, so two threads may both pass; the second one then re-reads
            // the file, overwriting in-memory values with those from disk.
            if (s_bLoaded)
            {
                return;
            }
            lock(s_oSyncRoot)
            {
                // Waits without a timeout; with no mutex, the file is read unguarded.
                if (null == s_oMutex || s_oMutex.WaitOneIgnoreExitState())
                {
                    try
                    {
                        IFileSource cFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(FILE_LOCATION);
                        if (cFile.FileExists())
                        {

                            XDocument cXML = XDocument.Load(FILE_LOCATION);
                            XElement cBBRoot = cXML.Element(KEY_HEADER);
                            if (null != cBBRoot)
                            {

                                var cVariables = cBBRoot.Elements(KEY_VARIABLE);
                                // Elements never returns null, so this check always passes; an
                                // empty file simply yields no entries.
                                if (null != cVariables)
                                {
                                    string strName;
                                    string strType;
                                    string strValue;
                                    foreach (var cVarElem in cVariables)
                                    {
                                        var cNameAttr = cVarElem.Attribute(KEY_NAME);
                                        strName = (cNameAttr != null) ? cNameAttr.Value : null;


                                        var cTypeAttr = cVarElem.Attribute(KEY_TYPE);
                                        strType = (cTypeAttr != null) ? cTypeAttr.Value : null;


                                        var cValueAttr = cVarElem.Attribute(KEY_VALUE);
                                        strValue = (cValueAttr != null) ? cValueAttr.Value : null;
                                       
                                        // Entries missing a name, type or value are skipped
                                        // silently.
                                        if (null != strName && null != strType && null != strValue)
                                        {
                                            // An unknown type name, or a value that will not parse,
                                            // skips only this entry and the load goes on.
                                            try
                                            {
                                            GlobalVariableItem.VarTypeEnum eType = (GlobalVariableItem.VarTypeEnum)Enum.Parse(typeof(GlobalVariableItem.VarTypeEnum), strType);
                                            object oValue = null;
                                            switch (eType)
                                            {
                                                case GlobalVariableItem.VarTypeEnum.String:
                                                    oValue = strValue;
                                                    break;
                                                case GlobalVariableItem.VarTypeEnum.Number:
                                                    // Parsed with the same format info Save uses to
                                                    // write numbers, so values round-trip regardless of
                                                    // the current culture.
                                                    oValue = double.Parse(strValue, PDFUtil.NFI);
                                                    break;
                                                case GlobalVariableItem.VarTypeEnum.Boolean:
                                                    oValue = bool.Parse(strValue);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            // Loaded entries override any same-named in-memory
                                            // item and are always marked persistent.
                                            s_oItems[strName] = new GlobalVariableItem(oValue, true);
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
                        if (null != s_oMutex)
                        {
                            s_oMutex.ReleaseMutex();
                        }
                        // Set even when loading failed, so a broken file is never retried and
                        // Shutdown may then overwrite it.
                        s_bLoaded = true;
                    }
                }
            }
       
        }


        private static void Save()
        {
            // write to file
            lock(s_oSyncRoot)
            {
                if (null == s_oMutex || s_oMutex.WaitOne())
                {
                    try
                    {

                        IFileSource cFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(FILE_LOCATION);

                        // With no variables at all, the file is deleted instead of written; note
                        // the count includes non-persistent items, so a store holding only those
                        // still rewrites the file, leaving just the header.
                        if (0 == s_oItems.Count)
                        {
                            if (cFile.FileExists())
                            {
                                cFile.DeleteFile();
                            }
                            return;
                       }
                        // OpenOrCreate does not truncate, so if the new XML is shorter than the
                        // old file, trailing bytes of the old content remain after it.
                        using (Stream oStream = cFile.OpenFile(BBFileMode.OpenOrCreate, BBFileAccess.ReadWrite, BBFileShare.ReadWrite))
                        {

                            XmlWriterSettings cSetting = new XmlWriterSettings();
                            cSetting.Encoding = Encoding.UTF8;
                            cSetting.Indent = true;
                            // The writer closes the stream too; the outer using then disposes it
                            // again.
                            cSetting.CloseOutput = true;
                            using (XmlWriter cWriter = XmlWriter.Create(oStream, cSetting))
                            {
                                cWriter.WriteStartDocument();
                                cWriter.WriteStartElement(KEY_HEADER);

                                foreach (string key in s_oItems.Keys)
                                {
                                    GlobalVariableItem item = s_oItems[key];
                                    // Only persistent variables are written; others live only for
                                    // this process.
                                    if (item.Persistent)
                                    {
                                        cWriter.WriteStartElement(KEY_VARIABLE);
                                        cWriter.WriteAttributeString(KEY_NAME, key);
                                        cWriter.WriteAttributeString(KEY_TYPE, item.VarType.ToString());
                                        switch (item.VarType)
                                        {
                                            case GlobalVariableItem.VarTypeEnum.String:
                                                cWriter.WriteAttributeString(KEY_VALUE, (string)item.Value);
                                                break;
                                            case GlobalVariableItem.VarTypeEnum.Number:
                                                cWriter.WriteAttributeString(KEY_VALUE, ((double)item.Value).ToString(PDFUtil.NFI));
                                                break;
                                            case GlobalVariableItem.VarTypeEnum.Boolean:
                                                // bool.ToString gives "True" or "False", which
                                                // bool.Parse in Load accepts.
                                                cWriter.WriteAttributeString(KEY_VALUE, ((bool)item.Value).ToString());
                                                break;
                                            default:
                                                break;
                                        }
                                        cWriter.WriteEndElement();
                                    }
                                }
                                cWriter.WriteEndElement();
                                cWriter.WriteEndDocument();
                            }
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (null != s_oMutex)
                        {
                            s_oMutex.ReleaseMutex();
                        }
                    }
                }
            }
       }

        /// <summary>
        /// Writes the file only if it was loaded and a persistent variable changed; without a prior
        /// Load nothing is saved, so the file is not replaced with an incomplete set.
        /// </summary>
        public static void Shutdown()
        {
            if (s_bLoaded && s_bDirty)
            {
                Save();
            }
        }

        public static bool HasItem(string pVarName)
        {
            lock(s_oSyncRoot)
            {
                return s_oItems.ContainsKey(pVarName);
            }
        }
        public static List<string> GetAll()
        {
            lock (s_oSyncRoot)
            {
                // Returns a snapshot copy so callers can iterate outside the lock.
                return new List<string>(s_oItems.Keys);
            }
        }
        /// <summary>
        /// Writes the variable into vp; missing names and Object-typed items both come back as
        /// script null.
        /// </summary>
        public static void GetItem(IntPtr cx, string pVarName, ref IntPtr vp)
        {
            lock(s_oSyncRoot)
            {
                GlobalVariableItem item;
                if (s_oItems.TryGetValue(pVarName, out item))
                {
                    switch (item.VarType)
                    {
                        case GlobalVariableItem.VarTypeEnum.String:
                            string str = item.Value as string;
                            JavaScriptEngine.SetStringRVal(cx, str, ref vp);
                            return;
                        case GlobalVariableItem.VarTypeEnum.Number:
                            JavaScriptEngine.SetDoubleRVal(cx, (double)item.Value, ref vp);
                            return;
                        case GlobalVariableItem.VarTypeEnum.Boolean:
                            JavaScriptEngine.SetBoolRVal(cx, (bool)item.Value, ref vp);
                            return;
                        default:
                            break;
                    }
                }
                JavaScriptEngine.SetNullRVal(cx, ref vp);

            }
           
        }
        /// <summary>
        /// Converts the script value to string, double or bool; any other kind is stored as null
        /// and so becomes Object.
        /// </summary>
        public static void SetItem(IntPtr cx, string pVarName, IntPtr pJSVal)
        {
            lock(s_oSyncRoot)
            {
                
                object oValue = null;
                if (JavaScriptEngine.JSVAL_IS_STRING(pJSVal))
                {
                    IntPtr pStr = JavaScriptEngine.JS_ValueToString(cx, pJSVal);
                    oValue = JavaScriptEngine.JS_GetStringBytes(cx, pStr);

                } 
                else if (JavaScriptEngine.JSVAL_IS_NUMBER(pJSVal))
                {
                    double d = 0;
                    JavaScriptEngine.JS_ValueToNumber(cx, pJSVal, ref d);
                    oValue = d;
                } 
                else if (JavaScriptEngine.JSVAL_IS_BOOLEAN(pJSVal))
                {
                    oValue = JavaScriptEngine.JSVAL_TO_BOOLEAN(pJSVal);
                }

                GlobalVariableItem item;
                // Changing an existing persistent variable marks the store dirty; a new variable
                // starts non-persistent and does not.
                if (s_oItems.TryGetValue(pVarName, out item))
                {
                    item.Value = oValue;
                    if (item.Persistent)
                    {
                        s_bDirty = true;
                    }
                }
                else
                {
                    // New variables are not persisted until SetPersistant marks them.
                    s_oItems[pVarName] = new GlobalVariableItem(oValue, false);
                    
                }
            }
         
        }

        /// <summary>
        /// The script-value form of GetItem that the ClearScript objects (JSGlobal) call: the
        /// stored string, number or bool; missing names and Object-typed items give null.
        /// </summary>
        public static object GetItem(string pVarName)
        {
            lock (s_oSyncRoot)
            {
                GlobalVariableItem item;
                if (s_oItems.TryGetValue(pVarName, out item) && item.VarType != GlobalVariableItem.VarTypeEnum.Object)
                {
                    return item.Value;
                }
                return null;
            }
        }

        /// <summary>
        /// The script-value form of SetItem: strings and bools are kept, numbers are kept as double
        /// (script numbers may arrive as int), any other value is stored as null and so becomes
        /// Object. The persistence rules are those of the other SetItem.
        /// </summary>
        public static void SetItem(string pVarName, object pValue)
        {
            lock (s_oSyncRoot)
            {
                object oValue = null;
                if (pValue is string || pValue is double || pValue is bool)
                {
                    oValue = pValue;
                }
                else if (pValue is int || pValue is long || pValue is float || pValue is decimal)
                {
                    oValue = Convert.ToDouble(pValue, System.Globalization.CultureInfo.InvariantCulture);
                }

                GlobalVariableItem item;
                if (s_oItems.TryGetValue(pVarName, out item))
                {
                    item.Value = oValue;
                    if (item.Persistent)
                    {
                        s_bDirty = true;
                    }
                }
                else
                {
                    s_oItems[pVarName] = new GlobalVariableItem(oValue, false);
                }
            }
        }

        public static void DeleteItem(string pVarName)
        {
            lock(s_oSyncRoot)
            {
                GlobalVariableItem item;
                if (s_oItems.TryGetValue(pVarName, out item))
                {
                    s_oItems.Remove(pVarName);
                    // Removing a non-persistent item does not trigger a save, since it was never
                    // in the file.
                    if (item.Persistent)
                    {
                        s_bDirty = true;
                    }
                }
            
            }
        }

        /// <summary>
        /// Returns false when the name is unknown; only a real change of the flag marks the store
        /// dirty.
        /// </summary>
        public static bool SetPersistant(string pVarName, bool pPersistant)
        {
            lock(s_oSyncRoot)
            {
                GlobalVariableItem item;
                if (s_oItems.TryGetValue(pVarName, out item))
                {
                    if (pPersistant != item.Persistent)
                    {
                        item.Persistent = pPersistant;
                        s_bDirty = true;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
        
            }
        }

        /// <summary>
        /// Returns false and sets the out value to false when the variable does not exist.
        /// </summary>
        public static bool TryGetPersistent(string pVarName, out bool pIsPersistent)
        {
            pIsPersistent = false;
            lock (s_oSyncRoot)
            {
                GlobalVariableItem cItem;
                if (s_oItems.TryGetValue(pVarName, out cItem))
                {
                    pIsPersistent = cItem.Persistent;
                    return true;
                }
                return false;
            }
        }
    }
}
