/*
 * Describes a string-keyed settings store backed by a Hashtable. It offers typed getters, XML read
 * and write, and settings update and restore. Clone, CopyInto and Snapshot copy it, and Clone and
 * CopyInto use the concrete DataHash type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

#pragma warning disable CS1591
namespace SelviDex
{
	public interface IDataHash
	{
		int Count { get; }

		Hashtable Table { get; }

		void Set(string key, object o);

		object Get(string key);

		bool GetBool(string key);

		int GetInt(string key);

		double GetDouble(string key);

		string GetString(string key);

		void SetString(string key, object o);

		void UpdateSettings();

		void RestoreSettings();

		DataHash Clone();

		void CopyInto(DataHash pDataHash);

		void WriteXml(XmlTextWriter pXml, string pKey, List<string> pPersistantList);

		string ReadXml(XmlNode pXmlNode);

		bool IsNeutral(string key);

		IDataHash Snapshot();
	}
#pragma warning restore CS1591
}
