/*
 * Reads OCR job settings from an XML file with a Root element and holds them, mostly as text, for
 * MainForm. LoadFromXMLFile fills each property from a fixed child element of Root. A missing
 * element becomes an empty string or an empty list, which replaces the default set on the field.
 * Flags stay as strings such as "true", and callers compare them case-insensitively. The
 * processing mode comes from the mode attribute on Root.
 */
using System;
using System.IO;
using System.Xml;
using ZenneTra;
using System.Collections.Generic;
using Mirilix.Core.Utilities;


namespace ZenneTra
{
	/// <summary>
	/// Parse and store XML input and output parameters
	/// </summary>
	public class OCRModuleConfiguration
	{
		#region Private Members

		/// <summary>
		/// Set by LoadFromXMLFile; MainForm appends ".exit" to it when the user cancels.
		/// </summary>
		protected string xmlFile;

		/// <summary>
		/// Set only by GetMode during LoadFromXMLFile and exposed read-only through OcrMode.
		/// </summary>
		protected ProcessingMode _mode;

		protected string outputFileName = string.Empty;

		protected List<string> fileList;

		protected string inputFileName = string.Empty;

		/// <summary>
		/// Counts and indices stay as text and are passed directly into MainForm's format strings.
		/// </summary>
		protected string documentCount = "1";

		protected string currentDocumentIndex = "1";

		protected string dpi = "300";

		protected string correctSkew = "true";

		protected string detectOrientation = "true";

		protected string detectTextInPictures = "true";

		protected List<string> textLanguages = new List<string>();

		protected string usePageChunkSize = "false";

		protected string firstIndex = "0";

		protected string lastIndex = "0";

		protected string pageCount = "0";

		public string UseSimpleTextAreaForRecognition { get; set; } = "false";

		#endregion

		public OCRModuleConfiguration()
		{
		}

		#region Properties

		public string XMLFile
		{
			get => xmlFile;
			set => xmlFile = value;
		}

		public string OutputFileName
		{
			get => outputFileName;
			set => outputFileName = value;
		}

		public ProcessingMode OcrMode => _mode;

		public List<string> FileList
		{
			get => fileList;
			set => fileList = value;
		}

		public string InputFileName
		{
			get => inputFileName;
			set => inputFileName = value;
		}

		public string DocumentCount
		{
			get => documentCount;
			set => documentCount = value;
		}

		public string CurrentDocumentIndex
		{
			get => currentDocumentIndex;
			set => currentDocumentIndex = value;
		}

		public string DPI
		{
			get => dpi;
			set => dpi = value;
		}

		public string CorrectSkew
		{
			get => correctSkew;
			set => correctSkew = value;
		}

		public string DetectOrientation
		{
			get => detectOrientation;
			set => detectOrientation = value;
		}

		public string DetectTextInPictures
		{
			get => detectTextInPictures;
			set => detectTextInPictures = value;
		}

		public List<string> TextLanguages
		{
			get => textLanguages;
			set => textLanguages = value;
		}

		public string UsePageChunkSize
		{
			get => usePageChunkSize;
			set => usePageChunkSize = value;
		}

		public string FirstIndex
		{
			get => firstIndex;
			set => firstIndex = value;
		}

		public string LastIndex
		{
			get => lastIndex;
			set => lastIndex = value;
		}

		public string PageCount
		{
			get => pageCount;
			set => pageCount = value;
		}
		#endregion

		public void LoadFromXMLFile(string xmlFileName)
		{
			this.xmlFile = xmlFileName;
			// File read and parse errors are raised here, outside the try, so they reach the
			// caller.
			string xmlString = File.ReadAllText(xmlFileName);

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xmlString);

			// GetMode runs first, so a file without Root leaves every setting at its default. An
			// error partway through keeps the values already read.
			try
			{
				_mode = GetMode(xmlDoc);
				OutputFileName = GetNodeText(xmlDoc, "/Root/OutputFileName");

				InputFileName = GetNodeText(xmlDoc, "/Root/InputFileName");
				// Only the input name is URL-decoded; the output name and the file list are kept
				// exactly as written.
				InputFileName = WebUtil.BBUrlDecode(InputFileName);
				DocumentCount = GetNodeText(xmlDoc, "/Root/DocumentCount");
				CurrentDocumentIndex = GetNodeText(xmlDoc, "/Root/CurrentDocumentIndex");
				DPI = GetNodeText(xmlDoc, "/Root/DPI");
				CorrectSkew = GetNodeText(xmlDoc, "/Root/CorrectSkew");
				DetectOrientation = GetNodeText(xmlDoc, "/Root/DetectOrientation");
				DetectTextInPictures = GetNodeText(xmlDoc, "/Root/DetectTextInPictures");
				UsePageChunkSize = GetNodeText(xmlDoc, "/Root/UsePageChunkSize");
				FirstIndex = GetNodeText(xmlDoc, "/Root/FirstIndex");
				LastIndex = GetNodeText(xmlDoc, "/Root/LastIndex");
				PageCount = GetNodeText(xmlDoc, "/Root/PageCount");

				// For <FileList><F>a.tif</F><F>b.tif</F></FileList> this gives ["a.tif", "b.tif"].
				FileList = GetStringList(xmlDoc, "/Root/FileList");
				TextLanguages = GetStringList(xmlDoc, "/Root/TextLanguages");
				UseSimpleTextAreaForRecognition = GetNodeText(xmlDoc, "/Root/UseSimpleTextAreaForRecognition");
			}
			catch
			{ }
		}

		/// <summary>
		/// Collects the inner text of every child of every matching node, in document order,
		/// ignoring the child element names. No match gives an empty list, not null.
		/// </summary>
		private static List<string> GetStringList(XmlDocument doc, string xpath)
		{
			List<string> l = new List<string>();
			XmlNodeList nodes = doc.SelectNodes(xpath);
			foreach (XmlNode node in nodes)
			{
				int len = node.ChildNodes.Count;
				for (int i = 0; i < len; i++)
				{
					string itemValue = node.ChildNodes[i].InnerText;
					l.Add(itemValue);
				}
			}
			return l;
		}

		/// <summary>
		/// Returns the inner text of the first match, or an empty string when the path matches
		/// nothing.
		/// </summary>
		private static string GetNodeText(XmlDocument doc, string xpath)
		{
			XmlNode node = doc.SelectSingleNode(xpath);
			if (node == null)
			{
				return string.Empty;
			}

			return node.InnerText;
		}

		/// <summary>
		/// A missing Root throws, and LoadFromXMLFile swallows that. The attribute test is exact
		/// and case-sensitive: "ExtractText" gives Text, while "extracttext" or no attribute gives
		/// PageBackground.
		/// </summary>
		private ProcessingMode GetMode(XmlDocument doc)
		{
			var root = doc.SelectSingleNode("/Root");
			if (root == null)
			{
				throw new Exception("Ivalid XML input: no Root");
			}

			if (root.Attributes["mode"] != null && root.Attributes["mode"].Value == "ExtractText")
			{
				return ProcessingMode.Text;
			}

			return ProcessingMode.PageBackground;
		}

	}
}
