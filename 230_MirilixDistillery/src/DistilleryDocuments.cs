/*
 * Collects conversion documents and saves them as one output. With exactly one document the save
 * goes straight to that document. With several, each is saved unfinalized as PDF, and their
 * temporary file paths are gathered. A FinalizeBatchConversionOperation then merges those files
 * into the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Core.Logger;
using SelviDex.Interfaces;
using Mirilix.DistilleryMS;

namespace Mirilix.Distillery
{
	public class DistilleryDocuments : IDistilleryDocuments
	{
		private List<IDistilleryDoc> _docs;
		private ConversionSettings _settings;
		public DistilleryDocuments(IDistilleryDoc doc = null, ConversionSettings conversionSettings = null)
		{
			_docs = new List<IDistilleryDoc>();
			_settings = conversionSettings;
			if (doc != null)
				AddDoc(doc);
		}

		public void AddDoc(IDistilleryDoc doc)
		{
			_docs.Add(doc);
		}

		public int NumberOfDocs { get { return _docs.Count(); } }

		public int DoSaveAs(IWin32Window pOwner, string pFileName, string pAppName, bool pReadOpenInViewer, bool pSilent, bool pApplySecurity)
		{
			if (this.NumberOfDocs == 1)
				return this.PrimaryDocument.DoSaveAs(pOwner, pFileName, pAppName, pReadOpenInViewer, pSilent, pApplySecurity, true);

			// With zero documents the loop never runs and the batch operation gets an empty list.
			// The typed foreach casts each entry to ADistilleryDoc, so any other IDistilleryDoc
			// implementation throws InvalidCastException here.
			List<string> temporaryPdfs = new List<string>();
			// write out the temporary files
			foreach(ADistilleryDoc doc in _docs)
			{
				doc.DoSaveAs(pOwner, pFileName, pAppName, false, pSilent, pApplySecurity, false, Mirilix.Core.Utilities.ConverterFileType.PDF);
				temporaryPdfs.Add(doc.TemporaryFilename);
			}

			// merge the temporary files and view/save
			DistilleryResult result = FinalizeBatchConversion(pOwner, pFileName, temporaryPdfs, pSilent);

			return (int)result;
		}

		private DistilleryResult FinalizeBatchConversion(IWin32Window owner, string targetFile, List<string> temporaryPdfs, bool pSilent = false)
		{
			var op = new FinalizeBatchConversionOperation(Log, targetFile, temporaryPdfs, _settings);
			return (DistilleryResult)op.Run(owner, pSilent);
		}

		public string GetErrorString(int code)
		{
			return DistilleryException.GetMessage((DistilleryResult)code);
		}

		#region IEnumerable<IDistilleryDoc> implementation
		public System.Collections.Generic.IEnumerator<IDistilleryDoc> GetEnumerator()
		{
			foreach (var doc in _docs)
			{
				yield return doc;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (var doc in _docs)
			{
				yield return doc;
			}
		}
		#endregion

		/// <summary>
		/// Only valid with exactly one document; zero or several documents throw a
		/// DistilleryException carrying UnknownConversionError.
		/// </summary>
		public IDistilleryDoc PrimaryDocument
		{
			get
			{
				if (this.NumberOfDocs != 1)
					throw new DistilleryException(DistilleryResult.UnknownConversionError);

				return _docs[0];
			}
		}

		/// <summary>
		/// Uses the static logger of ADistilleryDoc, so batch logging goes to the same log as the
		/// per-document saves.
		/// </summary>
		private static ILogger Log
		{
			get { return ADistilleryDoc.Log; }
		}
	}
}
