using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using Mirilix.Core.Utilities;

namespace SelviDex
{
    /// <summary>
    /// A HashTable of PrintSettings/PageSetup overrides
    /// Take a snapshot of the current settings before you
    /// update them. Both a reference and a clone. Then
    /// you can always get back to the current settings 
    /// all links.
    /// 
    /// Instances of this class can be stand alones or 
    /// organized into a hash table by coping islands
    /// of settings.
    /// 
    /// </summary>
    public class DataHash : MarshalByRefObject, IDataHash, IDeepCopyable<DataHash>
    {
        /// <summary>
        /// The HashTable of PrintSettings/PageSetup overrides by property.
        /// </summary>
        protected Hashtable m_oSettings;

        /// <summary>
        /// Backup for current PageSetup
        /// </summary>
        private Hashtable m_oBackupSettings;

        /// <summary>
        /// Constructor. Initializes HashTable.
        /// </summary>
        public DataHash()
        {
            // Keys are case-sensitive here; the neutral set in the intersected subclass ignores
            // case, so the two can disagree on keys that differ only in case.
            m_oSettings = new Hashtable();			// properties 
        }

        /// <summary>
        /// Gets the value for a key
        /// </summary>
        /// <param name="key">the key</param>
        /// <returns>the value</returns>
        public virtual object Get(string key)
        {
            return m_oSettings[key];
        }

        /// <summary>
        /// Gets specified Boolean property value.
        /// 
        /// Can handle string, bool and int properties.
        /// 
        /// A False value is any of the following: "0" ("1" is True),
        /// "false", or a boolean value of false.
        /// 
        /// Returns false if pKey is not found.
        /// 
        /// </summary>
        /// <param name="key">key to get</param>
        /// <returns>boolean value associated with key</returns>
        public virtual bool GetBool(string key)
        {
            // A missing key and a stored null both read as null and give false.
            object o = m_oSettings[key];
            bool result = false;

            if (o == null)
                return false;

            try
            {
                // Only exact string, int and bool types are handled; any other type, such as a
                // double, fails the bool cast and is logged, leaving the result false.
                if (o.GetType() == typeof(string))
                {
                    string s = (string)o;
                    switch (s.ToLower())
                    {
                        case "0": result = false; break;
                        case "1": result = true; break;
                        case "false": result = false; break;
                        case "true": result = true; break;
                        // Any string other than "0", "1", "false" or "true" counts as true, so
                        // "no" or "" gives true.
                        default:
                            result = true;
                            break;
                    }
                }
                else if (o.GetType() == typeof(int))
                {
                    result = ((int)o != 0 ? true : false);
                }
                else
                {
                    result = (bool)o;
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("SDK.DataHash.GetBool()", "key = " + key, ex);
            }

            return result;
        }

        /// <summary>
        /// Gets specified Integer property value.
        /// 
        /// Can handle string, bool and int properties.
        /// Returns a 0 if pKey is not found.
        /// 
        /// </summary>
        /// <param name="key">key to get</param>
        /// <returns>integer value associated with key</returns>
        public virtual int GetInt(string key)
        {
            // A missing key gives 0, the same as a stored zero, so callers cannot tell them apart.
            object o = m_oSettings[key];
            int result = 0;

            if (o == null)
            {
                return 0;
            }
            else if (o.GetType() == typeof(string))
            {
                try
                {
                    string s = (string)o;
                    if (string.IsNullOrEmpty(s))
                        return 0;

                    // int.Parse uses the current culture, unlike GetDouble; "2.5" fails, is logged
                    // and gives 0.
                    result = int.Parse(s);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("SDK.DataHash.GetInt()", "key = " + key, ex);
                    result = 0;
                }
            }
            else if (o.GetType() == typeof(bool))
            {
                result = ((bool)o != false ? 1 : 0);
            }
            else
            {
                // A stored double or other non-int type is converted; a value that cannot be
                // converted is logged and gives 0.
                try
                {
                    result = Convert.ToInt32(o);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("SDK.DataHash.GetInt()", "key = " + key, ex);
                    result = 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets specified double property value.
        /// 
        /// Returns a 0.0 if pKey is not found.
        /// 
        /// </summary>
        /// <param name="key">key to get</param>
        /// <returns>double value associated with key</returns>
        public virtual double GetDouble(string key)
        {
            object o = m_oSettings[key];
            double result = 0.0;

            if (o == null)
            {
                return 0.0;
            }
            else if (o.GetType() == typeof(string))
            {
                try
                {
                    string s = (string)o;
                    if (string.IsNullOrEmpty(s))
                        return 0.0;

                    // Parsing with PushbuttonPub.NFI matches how GetString and WriteXml format
                    // doubles, so a stored double written as a string reads back as the same
                    // value.
                    result = double.Parse((string)o, PushbuttonPub.NFI);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("SDK.DataHash.GetDouble()", "key = " + key, ex);
                }
            }
            else if (o.GetType() == typeof(bool))
            {
                result = ((bool)o == false) ? 0.0 : 1.0;
            }
            else
            {
                // A stored int or other numeric type is converted; a value that cannot be
                // converted is logged and gives 0.0.
                try
                {
                    result = Convert.ToDouble(o);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err("SDK.DataHash.GetDouble()", "key = " + key, ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the number of default page settings in the list
        /// </summary>
        public virtual int Count
        {
            get
            {
                return m_oSettings.Count;
            }
        }

        /// <summary>
        /// Gets specified string property value.
        /// 
        /// Returns "" if pKey is not found.
        /// 
        /// </summary>
        /// <param name="key">key to get</param>
        /// <returns>string value associated with key</returns>
        public virtual string GetString(string key)
        {
            object o = m_oSettings[key];

            return GetString(o);
        }

        /// <summary>
        /// Gets the value in string form.
        /// </summary>
        /// <param name="value">the object to cast</param>
        /// <returns>its string form</returns>
        public static string GetString(object value)
        {
            // Bools become "1"/"0" so that GetBool and GetInt can read them back; doubles use NFI
            // so GetDouble can parse them.
            if (value == null)
            {
                return "";
            }
            else if (value.GetType() == typeof(bool))
            {
                return ((bool)value) ? "1" : "0";
            }
            else if (value.GetType() == typeof(double))
            {
                return ((double)value).ToString(PushbuttonPub.NFI);
            }
            else
            {
                return value.ToString(); 
            }
        }

        /// <summary>
        /// Set key/value pair
        /// </summary>
        /// <param name="key">key to set.</param>
        /// <param name="o">value to set.</param>
        public virtual void Set(string key, object o)
        {
            // A null value is ignored, so Set cannot clear a key; subclasses use OverrideEntry to
            // store null.
            if (o == null)
            {
                return;
            }

            m_oSettings[key] = o;
        }

        /// <summary>
        /// Set string key/value pair. Settings are
        /// of mixed type so we have to have a method for saving
        /// string key/value pairs too.
        /// </summary>
        /// <param name="key">key to set</param> 
        /// <param name="o">string to set</param>
        public virtual void SetString(string key, object o)
        {
            // Bools are stored as "1"/"0", matching GetString, and anything else as its ToString
            // text; the stored value is then always a string.
            string s;

            if (o == null)
            {
                return;
            }
            else if (o.GetType() == typeof(bool))
            {
                bool b = (bool)o;
                s = (b == false) ? "0" : "1";
                m_oSettings[key] = s;
            }
            else
            {
                s = o.ToString();
                m_oSettings[key] = s;
            }

        }

        /// <summary>
        /// Updates settings with current values
        /// </summary>
        public virtual void UpdateSettings()
        {
            try
            {
                // Hashtable.Clone is shallow, so mutable values such as lists are shared with the
                // backup.
                m_oBackupSettings = (Hashtable)m_oSettings.Clone();
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err("SDK.DataHash.UpdateSettings()", "", exc);
            }
        }

        /// <summary>
        /// Restores settings with updated values
        /// </summary>
        public virtual void RestoreSettings()
        {
            try
            {
                // If UpdateSettings was never called, the backup is null; the call throws, is
                // logged, and the settings stay unchanged.
                m_oSettings = (Hashtable)m_oBackupSettings.Clone();
            }
            catch (Exception exc)
            {
                PushbuttonPub.log.Err("SDK.DataHash.RestoreSettings()", "", exc);
            }
        }

        /// <summary>
        /// Creates a backup of pagesetup
        /// </summary>
        /// <returns>backup of page setup</returns>
        public virtual DataHash Clone()
        {
            // This is a shallow copy like the backup, and the returned object is always a plain
            // DataHash even when called on a subclass.
            DataHash clone = new DataHash();
            clone.m_oSettings = (Hashtable)m_oSettings.Clone();
            return clone;
        }

        /// <summary>
        /// Copies the settings of the argument into the current page setup
        /// </summary>
        /// <param name="pDataHash">page setup to copy from</param>
        public virtual void CopyInto(DataHash pDataHash)
        {
            foreach (string ob in pDataHash.m_oSettings.Keys)
            {
                // "Index" identifies this entry, not a setting, so it is never overwritten from
                // another hash.
                if (ob == "Index") continue;

                if (m_oSettings.ContainsKey(ob))
                {
                    m_oSettings[ob] = pDataHash.m_oSettings[ob];
                }
                else
                {
                    m_oSettings.Add(ob, pDataHash.m_oSettings[ob]);
                }
            }
        }

        /// <summary>
        /// Writes out XML of current page setup. The preferences
        /// system calls this method to save global page setups to disk.
        /// </summary>
        /// <param name="xml">XMLTextWriter</param>
        public virtual void WriteXml(XmlTextWriter pXml, string pKey, List<string> pPersistantList)
        {
            try
            {
                pXml.WriteStartElement("PageSetup");
                // Name and Index are written as attributes so that ReadXml can find them by name;
                // "Index" also appears as a child element if it is in the table and passes the
                // filter.
                pXml.WriteStartAttribute("Name", "");
                pXml.WriteString(pKey);
                pXml.WriteEndAttribute();

                string sIndex = GetString("Index");
                pXml.WriteStartAttribute("Index", "");
                pXml.WriteString(sIndex);
                pXml.WriteEndAttribute();

                foreach (string key in m_oSettings.Keys)
                {
                    // If we exist and the setting is a persistant setting.
                    if (pPersistantList == null || (pPersistantList != null && pPersistantList.Contains(key)))
                    {
                        object o = m_oSettings[key];

                        if (o is double)
                        {
                            double d = (double)o;
                            // s is not used; the next line formats the value again.
                            string s = d.ToString(PushbuttonPub.NFI);

                            pXml.WriteElementString(key, d.ToString(PushbuttonPub.NFI));
                        }
                        else
                        {
                            // Values are written with ToString, so bools become "True"/"False"
                            // here; GetBool still reads these, case-insensitively.
                            pXml.WriteElementString(key, m_oSettings[key].ToString());
                        }
                    }
                }

                pXml.WriteEndElement(); //"PageSetup"
            }
            catch (Exception exception3)
            {
                PushbuttonPub.log.Err("SDK.DataHash.WriteXml()", "", exception3);
            }
        }

        /// <summary>
        /// Reads in XML from disk to set current page setup. The preference system
        /// calls this method to load global page setups from disk.
        /// </summary>
        /// <param name="node">current XmlNode to read.</param>
        /// <returns>Name of page setup node</returns>
        public virtual string ReadXml(XmlNode pXmlNode)
        {
            try
            {
                // Existing settings and any backup are cleared before reading, so a failure
                // part-way leaves a partial table.
                m_oSettings.Clear();
                if (m_oBackupSettings != null)
                {
                    m_oBackupSettings.Clear();
                }

                XmlNode name = pXmlNode.Attributes.GetNamedItem("Name");
                // A missing Name or Index attribute makes the lookup null and throws; the error is
                // logged and null is returned.
                string s = name.Value;

                XmlNode index = pXmlNode.Attributes.GetNamedItem("Index");
                string i = index.Value;

                // "Index" is added first; a child element also named "Index" replaces it.
                m_oSettings.Add("Index", i);

                foreach (XmlNode n in pXmlNode.ChildNodes)
                {
                    // Only elements with a first child node are read; empty elements are skipped,
                    // and every value is stored as a string.
                    if (n != null && n.Name != null && n.Name.Length > 0 && n.FirstChild != null)
                    {
                        m_oSettings[n.Name] = n.FirstChild.Value;
                    }
                }

                return s;
            }
            catch (Exception exception3)
            {
                PushbuttonPub.log.Err("SDK.DataHash.ReadXml()", "", exception3);
                return null;
            }
        }

        /// <summary>
        /// This base class always returns false. This function is meant to be overridden by a derived class
        /// </summary>
        /// <param name="key">Property key.</param>
        /// <returns>False always.</returns>
        public virtual bool IsNeutral(string key)
        {
            // Plain DataHash has no neutral keys, so the control helpers always show its stored
            // value.
            return false;
        }

        /// <summary>
        /// Returns the hashtable of this data hash.
        /// </summary>
        public virtual Hashtable Table
        {
            get
            {
                // This returns the live table, not a copy, so callers can change it, including by
                // storing null.
                return m_oSettings;
            }
        }

        /// <summary>
        /// This function allows for ignoring the IsNeutral restriction.
        /// The derived class can call this if it wants to.
        /// </summary>
        /// <param name="key">The key</param>
        /// <param name="o">The Object</param>
        protected void OverrideEntry(string key, object o)
        {
            // Unlike Set, this also stores null, which marks a neutralised entry.
            m_oSettings[key] = o;
        }

        /// <summary>
        /// Returns a deep copy of this data hash.
        /// </summary>
        /// <returns>A deep copy of this data hash.</returns>
        public virtual DataHash DeepCopy()
        {
            DataHash deepCopy = new DataHash();
            // Values with no registered copier are left out of the copy as null, and the backup
            // table is not copied.
            deepCopy.m_oSettings = CopyUtilities.DeepCopy(this.m_oSettings);

            return deepCopy;
        }

        /// <summary>
        /// Snapshots are deep copies, so later changes to the source do not alter them.
        /// </summary>
        public virtual IDataHash Snapshot()
        {
            return DeepCopy();
        }
    }
}
