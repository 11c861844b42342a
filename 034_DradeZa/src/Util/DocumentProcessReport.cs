using Mirilix.Core.Utilities.IO;
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Properties;

namespace DradeZa.Util
{
    /// <summary>
    /// -----------------------------------------------------------------------------
    /// class :  DocumentProcessReport
    /// description:    Used in the DocumentProcess class for generating a text-based report
    /// -----------------------------------------------------------------------------
    /// </summary>
    public class DocumentProcessReport
    {
        private string _FileName;           // Report filename
        private StreamWriter _ReportWriter; // Report stream writer
        private DateTime _StartReport;      // Save start time of report here
        private Document _Document;         // Save last doc to report on here
        private int _PageIndex;             // Save last page index to report on here
        private bool _DocumentProcessed;    // Signal first page processed in a doc

        private int _DocumentCount;         // Accurate count of  PDF docs visited
        private int _DocumentProcessCount;  // Accurate count of PDF docs visited and processed

        private Dictionary<string, Dictionary<int, Dictionary<string, int>>> _reportRecordDict;    // Stores pages visitied in the documents
        private List<string> _reportFileList;                                                       // Stores the file names of the documents

        public DocumentProcessReport(string pFilename)
        {
            _DocumentCount = 0;
            _DocumentProcessCount = 0;
            _FileName = pFilename;
            
            Stream _Stream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(_FileName,false).OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.Read);
            _ReportWriter = new StreamWriter(_Stream);
            _reportRecordDict = new Dictionary<string, Dictionary<int, Dictionary<string, int>>>();
            _reportFileList = new List<string>();
        }

        public void StartReport(string pReportTitle, string pReportSubtitle)
        {
            _StartReport = DateTime.Now; // init start time here
            _ReportWriter.WriteLine(pReportTitle + " " + DateTime.Now.ToString("G"));
            _ReportWriter.WriteLine();
            _ReportWriter.WriteLine(pReportSubtitle);
        }

        public void WriteLn(Document pDocument)
        {
            // Compares by reference, so only a change of document object resets page tracking and
            // increases the document count; a file seen again under a new object is counted twice,
            // but its messages merge under the same file name.
            if (pDocument != _Document)
            {
                _Document = pDocument;
                //Check to see if the document already exists in the report dictionary.
                if (!_reportRecordDict.ContainsKey(pDocument.FileName))
                {
                    _reportRecordDict[pDocument.FileName] = new Dictionary<int, Dictionary<string, int>>();
                    _reportFileList.Add(pDocument.FileName);
                }
                // -1 ensures the first page of a new document is seen as a change.
                _PageIndex = -1;

                _DocumentCount++;
                _DocumentProcessed = false;
            }
        }

        public void WriteLn(Document pDocument, Page pPage, string pMessage)
        {
            WriteLn(pDocument); // Make sure doc has been recorded

            if (pPage.Index != _PageIndex)
            {
                // A document counts as processed once, on its first message, whatever the number
                // of pages.
                if (!_DocumentProcessed)
                {
                    _DocumentProcessed = true;
                    _DocumentProcessCount++;
                }
                _PageIndex = pPage.Index;
            }

            //Check to see if the document is in the report dictionary
            Dictionary<int, Dictionary<string, int>> dict = null;

            // The first overload already registered the file, so this branch runs only if that was
            // skipped; it keeps the file list and the dictionary in step.
            if (!_reportRecordDict.TryGetValue(pDocument.FileName, out dict))
            {
                dict = new Dictionary<int, Dictionary<string, int>>();
                _reportRecordDict[pDocument.FileName] = dict;
                _reportFileList.Add(pDocument.FileName);
            }

            //Check to see if the page is in the current documents dictionary. 
            Dictionary<string, int> strs = null;

            if (!dict.TryGetValue(pPage.Index, out strs))
            {
                strs = new Dictionary<string, int>();
                dict[pPage.Index] = strs;
            }

            //Get the number of times the message occurs on the current document and page.
            int myInt = 0;
            // A missing message leaves myInt at 0, so the first occurrence stores 1.
            strs.TryGetValue(pMessage, out myInt);
            myInt++;

            //Assign the message and the counter to the current documents page dictionary.
            strs[pMessage] = myInt;
        }

        private void WriteBreak()
        {
            _ReportWriter.WriteLine("=======================================================");
        }

        public string EndReport()
        {
            WriteBreak();

            // Files are listed in first-seen order; pages are sorted, but messages follow the
            // dictionary's enumeration order.
            foreach (string key in _reportFileList)
            {
                Dictionary<int, Dictionary<string, int>> dict = null;
                
                if (_reportRecordDict.TryGetValue(key, out dict))
                {
                    _ReportWriter.WriteLine(@"  " + key);
                    Dictionary<string, int> strs = null;

                    //Sort the keys of the dictionary.
                    List<int> myKeys = new List<int>(dict.Keys);
                    myKeys.Sort();
                    foreach (int myKey in myKeys)
                    {
                        // Page indexes are zero-based and shown one-based.
                        _ReportWriter.WriteLine(@"    " + Resources.StrPage + " " + (myKey + 1));
                        if (dict.TryGetValue(myKey, out strs))
                        {
                            foreach (string myKey2 in strs.Keys)
                            {
                                // A count appears only for repeats, e.g. "Missing font [3]".
                                string text = "      " + myKey2 + (strs[myKey2] > 1 ? " [" + strs[myKey2] + "]" : "");
                                _ReportWriter.WriteLine(text);
                            }
                        }
                    }
                }
            }

            WriteBreak();
            _ReportWriter.WriteLine(Resources.StrDocProcReportTotals, _DocumentCount, _DocumentProcessCount);
            _ReportWriter.WriteLine(Resources.StrProcessTime + @" : " + (DateTime.Now - _StartReport).ToString("c"));
            // Disposing also closes the file stream, so no further writes are possible after
            // EndReport.
            _ReportWriter.Dispose(); // dispose the report when done
            return _FileName;
        }
    }
}
