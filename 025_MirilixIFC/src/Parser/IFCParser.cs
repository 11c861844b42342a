using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Mirilix.IFC.Parser;

namespace Mirilix.IFC.Parser
{
    public class IFCParser
    {
        protected string m_sInputFileName = string.Empty;
        protected bool m_bReturnEntities = true;
        /// <summary>
        /// Scan state shared across ParseFile; Reset clears it between records.
        /// </summary>
        protected bool m_bParsingComment;
        protected bool m_bParsingString;
        protected StringBuilder m_sbEntityBuffer;
        public event EntityFoundHandler EntityFound;
        public event ParsingHandler StartParsing;
        public event ParsingHandler EntityParsed;
        public event ParsingHandler DoneParsing;
        #region Public Properties

        public bool ReturnEntities
        {
            get { return m_bReturnEntities; }
            set { m_bReturnEntities = value; }
        }

        public bool Tokenize { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Only stores settings, with Tokenize starting as true; the file is opened by ParseFile,
        /// so a bad path fails there.
        /// </summary>
        public IFCParser(string inputFileName, bool returnEntities = true)
        {
            m_sInputFileName = inputFileName;
            m_bParsingComment = false;
            m_bParsingString = false;
            m_sbEntityBuffer = new StringBuilder();
            m_bReturnEntities = returnEntities;
            Tokenize = true;

        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Also called at the start of ParseFile, because text left over from an earlier run
        /// without a closing ';' is never reset.
        /// </summary>
        protected void Reset()
        {
            m_bParsingComment = false;
            m_bParsingString = false;
            m_sbEntityBuffer = new StringBuilder();
        }

        /// <summary>
        /// Handlers get the open reader after each record, while StartParsing and DoneParsing
        /// handlers get null.
        /// </summary>
        protected virtual void OnEntityParsed(StreamReader streamReader)
        {
            if (EntityParsed != null)
                EntityParsed(streamReader);
        }

        protected virtual void OnStartParsing(StreamReader streamReader)
        {
            if (StartParsing != null)
                StartParsing(streamReader);
        }

        protected virtual void OnDoneParsing(StreamReader streamReader)
        {
            if (DoneParsing != null)
                DoneParsing(streamReader);
        }

        protected virtual void OnEntityFound(IFCEntity ifcEntity)
        {
            if (EntityFound != null)
                EntityFound(ifcEntity);
        }

        #endregion

        #region Public Methods

        public List<IFCEntity> ParseFile()
        {
            // This is raised before the try, so a StartParsing handler that throws stops the run
            // without DoneParsing; otherwise DoneParsing fires even when the file can't be opened.
            OnStartParsing(null);

            List<IFCEntity> returnList = new List<IFCEntity>();
            try
            {
                Reset();
                IFCEntity ifcEntity = new IFCEntity(string.Empty);

                using (var sr = new StreamReader(this.m_sInputFileName))
                {
                    int iChar = -1;
                    int iChar2 = -1;

                    // For an empty file iChar stays -1, the loop never runs and an empty list
                    // comes back.
                    if (sr.Peek() >= 0)
                        iChar = sr.Read();

                    while (iChar >= 0)
                    {
                        char c = (char)iChar;

                        iChar2 = sr.Read();

                        char c2 = (char)iChar2;
                        // skip over '\r\n'
                        if ((c == '\r') || ((c == '\n') && ((this.m_sbEntityBuffer.Length == 0))))
                        {
                            // Not interesting reset and continue
                            iChar = iChar2;
                            iChar2 = -1;
                        }
                        else
                        {
                            // Every '\r' is dropped, even inside strings, but a '\n' is dropped
                            // only while the buffer is empty, that is, between records; line
                            // breaks inside a record are kept.
                            this.m_sbEntityBuffer.Append(c);
                            if ((c == '/') && (c2 == '*') &&
                               ((!this.m_bParsingComment) && (!this.m_bParsingString)))
                            {
                                this.m_bParsingComment = true;
                                this.m_sbEntityBuffer.Append(c2);
                                iChar = sr.Read();
                                iChar2 = -1;
                            }
                            else if ((c == '*') && (c2 == '/') && (this.m_bParsingComment))
                            {
                                this.m_bParsingComment = false;
                                this.m_sbEntityBuffer.Append(c2);
                                iChar = sr.Read();
                                iChar2 = -1;
                            }
                            else if ((c == '\'') && (!this.m_bParsingComment))
                            {
                                // Each quote toggles the flag, so the doubled quote in 'It''s'
                                // toggles it twice and the string stays open up to the final
                                // quote.
                                this.m_bParsingString = !this.m_bParsingString;
                                iChar = iChar2;
                                iChar2 = -1;
                            }
                            else if ((c == ';') && (!this.m_bParsingString) && (!this.m_bParsingComment))
                            {
                                // The record text includes the ';' and any comment text.
                                ifcEntity.EntityBuffer = this.m_sbEntityBuffer.ToString();
                                if (Tokenize)
                                {
                                    ifcEntity.Tokenize();
                                }

                                if (this.m_bReturnEntities)
                                {
                                    returnList.Add(ifcEntity);
                                }

                                OnEntityFound(ifcEntity);
                                OnEntityParsed(sr);

                                ifcEntity = new IFCEntity(string.Empty);
                                this.Reset();
                                iChar = iChar2;
                                iChar2 = -1;
                            }
                            else
                            {
                                iChar = iChar2;
                                iChar2 = -1;
                            }
                        }
                    }

                    // need to store last entity
                    if (this.m_sbEntityBuffer.Length > 0)
                    {
                        // Trailing text with no closing ';' still becomes an entity, but it skips
                        // the Tokenize step and gets no Reset afterwards.
                        ifcEntity.EntityBuffer = this.m_sbEntityBuffer.ToString();

                        if (this.m_bReturnEntities)
                        {
                            returnList.Add(ifcEntity);
                        }

                        OnEntityFound(ifcEntity);
                        OnEntityParsed(sr);
                    }
                }

                return returnList;
            }
            finally
            {
                OnDoneParsing(null);
            }
        }
        
        #endregion
    }
}
