using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace SelviDex
{
    /// <summary>
    /// A key/value settings store backed by the Hashtable in Table. Clone and CopyInto use the
    /// concrete DataHash type, while Snapshot returns the interface.
    /// </summary>
    public interface IDataHash
    {
        /// <summary>
        /// Gets the number of key/value pairs contained in the Hashtable.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the table.
        /// </summary>
        Hashtable Table { get; }

        /// <summary>
        /// Keys are strings and values are untyped. The typed getters below read the same entries.
        /// </summary>
        void Set(string key, object o);

        object Get(string key);

        bool GetBool(string key);

        int GetInt(string key);

        /// <summary>
        /// Gets the double.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        double GetDouble(string key);

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        string GetString(string key);

        /// <summary>
        /// Sets the string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="o">The o.</param>
        void SetString(string key, object o);

        /// <summary>
        /// UpdateSettings and RestoreSettings form a pair around changes to the settings.
        /// </summary>
        void UpdateSettings();

        void RestoreSettings();

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        DataHash Clone();

        /// <summary>
        /// Copies into.
        /// </summary>
        /// <param name="pDataHash">The p data hash.</param>
        void CopyInto(DataHash pDataHash);

        /// <summary>
        /// Writes the XML.
        /// </summary>
        /// <param name="pXml">The p XML.</param>
        /// <param name="pKey">The p key.</param>
        /// <param name="pPersistantList">The p persistant list.</param>
        void WriteXml(XmlTextWriter pXml, string pKey, List<string> pPersistantList);

        /// <summary>
        /// Reads settings from an XML node, the counterpart of WriteXml.
        /// </summary>
        string ReadXml(XmlNode pXmlNode);

        /// <summary>Determines whether the specified key is neutral.</summary>
        /// <param name="key">The key.</param>
        /// <returns>
        ///   <c>true</c> if the specified key is neutral; otherwise, <c>false</c>.</returns>
        bool IsNeutral(string key);

        /// <summary>Snapshots this instance.</summary>
        /// <returns></returns>
        IDataHash Snapshot();
    }
}
