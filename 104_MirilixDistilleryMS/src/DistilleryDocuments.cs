using System;
using System.Collections;
using System.Collections.Generic;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using SelviDex.Interfaces;
using Mirilix.Plugin.Localization;
using System.Windows.Forms;
using SelviDex;
using System.Linq;

namespace Mirilix.DistilleryMS
{
    /// <summary>
    /// This class allows the distillery to pretend that multiple docs are one
    /// document.... 
    /// This class can not be created by the distillery module directly and instead
    /// encapsulates another distillery doc. If we suddenly want to create support
    /// for a file format that isnt "just 1 file" it will probably be easier to implement
    /// </summary>
    public class DistilleryDocuments : IDistilleryDocuments
    {
        private List<ADistilleryDoc> _docs;
        private ConversionSettings _settings;
        private static ILogger Log { get { return ADistilleryDoc.Log; } }

        /// <summary>
        /// Settings may be omitted, but joining several documents reads AppendMode and PDFVersion
        /// from them.
        /// </summary>
        public DistilleryDocuments(IDistilleryDoc doc = null, ConversionSettings conversionSettings = null)
        {
            _docs = new List<ADistilleryDoc>();
            _settings = conversionSettings;
            if (doc != null)
            {
                AddDoc(doc);
            }
        }

        public void AddDoc(IDistilleryDoc doc)
        {
            _docs.Add(doc as ADistilleryDoc);
        }

        public int NumberOfDocs
        {
            get { return _docs.Count(); }
        }

        public int DoSaveAs(IWin32Window pOwner, string pFileName, string pAppName, bool pReadOpenInViewer, bool pSilent, bool pApplySecurity)
        {
            // A single document does the whole job itself, including security, finalizing and
            // opening the viewer.
            if (NumberOfDocs == 1)
            {
                return PrimaryDocument.DoSaveAs(pOwner, pFileName, pAppName, pReadOpenInViewer, pSilent, pApplySecurity, true);
            }
            else
            {
                //write the source files to a temp file, this will not
                //toss everything to the gui thread, we can write all the temp files
                //out here and then piece them together
                foreach (var doc in _docs)
                {
                    // Each document writes only its PDF temp file here: finalizing and the viewer
                    // are turned off. Joining happens once afterwards.
                    doc.DoSaveAs(pOwner, pFileName, pAppName, false, pSilent, pApplySecurity, false, ConverterFileType.PDF);
                }

                var op = new FinalizeBatchConversionOperation(Log, pFileName, _docs, _settings);
                var result = op.Run(pOwner, pSilent);

                // The viewer opens once, for the joined file, and only on success.
                if (pReadOpenInViewer && result == (int)DistilleryResult.Success)
                {
                    Util.OpenInViewer(Log, pFileName);
                }

                return result;
            }
        }

        /// <summary>
        /// Return approriate error message for conversion errors
        /// </summary>
        /// <param name="code">Error code</param>
        /// <returns>Error string</returns>
        public string GetErrorString(int code)
        {
            return DistilleryException.GetMessage((DistilleryResult)code, false);
        }

        public IEnumerator<IDistilleryDoc> GetEnumerator()
        {
            foreach (var doc in _docs)
            {
                yield return doc;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var doc in _docs)
            {
                yield return doc;
            }
        }

        public IDistilleryDoc PrimaryDocument
        {
            get
            {
                // Defined only for exactly one document; zero or several throw.
                if (NumberOfDocs != 1)
                {
                    throw new DistilleryException(DistilleryResult.UnknownConversionError);
                }

                return _docs[0];
            }
        }
    }
}
