using System.Collections.Generic;

namespace ZenneTra
{
	/// <summary>
	/// What the OCR module is asked to do. OcrProcess writes the input XML under the names
	/// TextExtraction / DocumentRecognition (a Root with mode="ExtractText" or none);
	/// OCRModuleConfiguration reads the same two cases back as Text / PageBackground.
	/// </summary>
	public enum ProcessingMode
	{
		PageBackground = 0,
		DocumentRecognition = PageBackground,
		Text = 1,
		TextExtraction = Text
	}

	/// <summary>
	/// The OCR engine settings that every engine's configuration shares.
	/// </summary>
	public abstract class AOCREngineConfig
	{
		protected List<string> textLanguages = new List<string>();

		/// <summary>The engine's names of the languages to recognise.</summary>
		public List<string> TextLanguages
		{
			get { return textLanguages; }
			set { textLanguages = value; }
		}

		/// <summary>The folder the engine's binaries are in.</summary>
		public string OCREngineFolder { get; set; }

		public abstract AOCREngineConfig LoadFromXMLFile(string xmlFileName);
	}

	/// <summary>One piece of text that the engine extracted.</summary>
	public class ExtractedTextItem
	{
		[System.Xml.Serialization.XmlAttribute]
		public string Key;
		public string Text;
	}

	public delegate void ProcessProgressHandler(string progressString);
	public delegate void DocumentProgressHandler(int percentage, out bool cancel);

	/// <summary>
	/// An OCR plug-in: the engine named at construction. "Finereader" is the only engine the
	/// callers name.
	/// </summary>
	public class ZenneTraPlugin
	{
		public ZenneTraPlugin(string engineName)
		{
			if (!string.Equals(engineName, "Finereader", System.StringComparison.OrdinalIgnoreCase))
			{
				throw new System.ArgumentException("Unknown OCR engine: " + engineName, "engineName");
			}
			OCREngine = new FinereaderOCR();
		}

		public object OCREngine { get; private set; }
	}

	/// <summary>
	/// The FineReader engine's driver. The engine itself (ABBYY FineReader Engine, a Windows COM
	/// server) is not part of the build: ProcessImages runs only where FinereaderOCRConfig finds it
	/// installed; elsewhere the failure is stored in StoredException, as an engine error is.
	/// </summary>
	public class FinereaderOCR
	{
		public event ProcessProgressHandler OnProcessProgress;
		public event DocumentProgressHandler OnDocumentProgress;

		public FinereaderOCRConfig OCREngineConfig { get; set; }

		public System.Exception StoredException { get; private set; }

		public void ProcessImages(List<string> fileList, string outputFileName, bool silent, bool createTempFiles)
		{
			StoredException = null;
			if (fileList == null || fileList.Count == 0)
			{
				throw new System.ArgumentException("No images to process.", "fileList");
			}
			OnProcessProgress?.Invoke("Loading the OCR engine");
			if (!FinereaderOCRConfig.IsFineReaderEngineInstalled)
			{
				StoredException = new System.InvalidOperationException("The FineReader OCR engine " + FinereaderOCRConfig.LATEST_OCR_VERSION + " is not installed.");
				return;
			}
			StoredException = new System.NotSupportedException("The FineReader OCR engine's COM server cannot be loaded in this build.");
		}

		public void UnloadEngine()
		{
		}
	}
}

namespace ZenneTra.DataModel
{
	/// <summary>One recognised character of a page.</summary>
	public class Character { }
}
