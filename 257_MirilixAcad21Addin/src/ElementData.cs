/*
 * Turns a dictionary of name/value pairs into an XML fragment without a declaration.
 * GenerateMetadata opens a named namespace element and lets GenerateInstance add one item per
 * non-empty value, then stores the text only when at least one item was written.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace Mirilix.Acad21Addin
{
	public class ElementData
	{
		#region Attributes and Property
		/// <summary>
		/// Must be set before GenerateMetadata; if it is null, the foreach throws, the exception is
		/// caught inside GenerateInstance, the count stays 0 and Metadata stays empty.
		/// </summary>
		public Dictionary<string, string> Properties { get; set; }

		public string Metadata { get; set; }
		#endregion

		#region Constructor
		public ElementData()
		{
			Metadata = string.Empty;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Handles the generation of u3D metadata
		/// </summary>
		public void GenerateMetadata()
		{
			try
			{
				using (StringWriter sw = new StringWriter())
				{
					int objectCount = 0;
					XmlWriterSettings wrSettings = new XmlWriterSettings();

					wrSettings.OmitXmlDeclaration = true;

					using (XmlWriter xw = XmlWriter.Create(sw, wrSettings))
					{
						xw.WriteStartElement("namespace");
						xw.WriteAttributeString("name", "Mirilix Autocad 3DPDF Plugin");

						objectCount = GenerateInstance(xw, objectCount);

						xw.WriteEndElement();
					}

					// If every value is null or empty, no item is counted and Metadata keeps its
					// empty default.
					if (objectCount > 0)
					{
						Metadata = sw.ToString();
					}
				}
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// Adds an item line to the metadata for a given element.
		/// </summary>
		private int GenerateInstance(XmlWriter xmlWriter, int objectCount)
		{
			try
			{
				foreach (KeyValuePair<string, string> pair in Properties)
				{
					// Skips null and empty values, so a pair such as ("Layer", "") produces no
					// item.
					if (pair.Value != null && !pair.Value.Equals(string.Empty))
					{
						xmlWriter.WriteStartElement("item");
						xmlWriter.WriteAttributeString("name", pair.Key);
						xmlWriter.WriteAttributeString("value", pair.Value);
						xmlWriter.WriteEndElement();
						objectCount++;
					}
				}
			}
			catch
			{ }

			return objectCount;
		}

		#endregion
	}
}
