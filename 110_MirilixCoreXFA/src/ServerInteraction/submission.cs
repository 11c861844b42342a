/*
 * Carries one submit request from a form node to the host. It classifies the target as email or
 * HTTP, serializes the relevant data into a UTF-8 payload, runs the pre-submit checks, and then
 * hands the payload or the email fields to the form's Upward submit callbacks. Submit is the
 * single entry point and drives the other steps in order. ConnectionDOMBytes is the state shared
 * between serialization and the HTTP send. Failures reach the user only through UpwardReportError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.XFASerialization;

namespace Mirilix.Core.XFA.ServerInteraction
{
    class submission
    {
        public XFANode SubmissionNode { get; private set; }
        public Submit SubmissionData { get; private set; }

        public SubmissionType SubmissionType { get; private set; }

        /// <summary>
        /// Each of these builds a new empty list on every read, so the script checks in
        /// runPreSubmitScripts and postSubmit find nothing to run.
        /// </summary>
        public IEnumerable<Script> NonClientSidePreSubmitScripts => new List<Script>();

        public IEnumerable<Script> NonClientSidePostSubmitScripts => new List<Script>();

        public IEnumerable<Script> NonServerSidePreSubmitScripts => new List<Script>();

        public IEnumerable<Script> NonServerSidePostSubmitScripts => new List<Script>();

        /// <summary>
        /// Set by serializeIntoConnectionDOM and read by submitHTTP; it stays null for email
        /// submissions in pdf format.
        /// </summary>
        private byte[] ConnectionDOMBytes { get; set; }

        public submission(Tuple<XFANode, Submit> reg)
        {
            // Null arguments raise ArgumentException rather than ArgumentNullException, with the
            // argument's name as the message.
            if (reg == null)
                throw new ArgumentException("reg");

            if (reg.Item1 == null)
                throw new ArgumentException("reg.Item1");

            if (reg.Item2 == null)
                throw new ArgumentException("reg.Item2");

            SubmissionNode = reg.Item1;
            SubmissionData = reg.Item2;
            // None remains when the target is null or starts with neither prefix, which later
            // sends Submit into its default branch.
            this.SubmissionType = SubmissionType.None;

            setSubmissionType();
        }

        private void setSubmissionType()
        {
            // The mail prefix is checked before the HTTP prefix, and both checks are
            // case-sensitive.
            if (SubmissionData.target?.StartsWith(DOMRoots.Form.MAILTO) ?? false)
            {
                this.SubmissionType = SubmissionType.email;
            }
            else if (SubmissionData.target?.StartsWith(DOMRoots.Form.HTTP) ?? false)
            {
                this.SubmissionType = SubmissionType.httpPOST;

            }
        }

        public bool IsEmailSubmission => this.SubmissionType == SubmissionType.email;

        public bool IsHTTPSubmission => this.SubmissionType == SubmissionType.httpPOST;

        /// <summary>
        /// Serialization runs first, so the payload is built from the data before any pre-submit
        /// script runs. Each later check can end the submission with its own result code, in this
        /// order.
        /// </summary>
        private SubmissionResults preSubmit()
        {
            serializeIntoConnectionDOM();

            runPreSubmitScripts();

            if (checkCancelActionFlag())
                return SubmissionResults.AbortAfterPreSubmit;

            if (!runValidationScripts())
                return SubmissionResults.ValidationFailed;

            if (!runAllNullTests())
                return SubmissionResults.NullTestsFailed;

            if (!runAllFormatTests())
                return SubmissionResults.FormatTestsFailed;

            return SubmissionResults.PreSubmitOK;
        }

        private bool encryptConnectionData()
        {
            // With no Encrypt child there is nothing to encrypt, and the submission continues.
            if (SubmissionData.Encrypt == null)
                return true;

            throw new System.NotImplementedException();
        }

        private IEnumerable<SignData> DataSignatures
        {
            get
            {
                return SubmissionData.DirectChildren.OfType<SignData>();
            }
        }

        private bool runAllFormatTests()
        {
            return true;
        }

        private bool runAllNullTests()
        {
            return true;
        }

        private bool runValidationScripts()
        {
            return true;
        }

        private bool checkCancelActionFlag()
        {
            return false;
        }

        private void runPreSubmitScripts()
        {
            if (NonServerSidePreSubmitScripts.Any())
                throw new System.NotImplementedException();
        }

        /// <summary>
        /// Only NullTestsFailed is reported to the user; the other non-OK results skip sending
        /// without a message. postSubmit runs whenever no exception occurs first.
        /// </summary>
        internal void Submit()
        {
            try
            {
                switch (preSubmit())
                {
                    case SubmissionResults.NullTestsFailed:
                        SubmissionNode.XFARoot.Form.UpwardReportError("At least one of the mandatory fields is empty", null);
                        break;
                    case SubmissionResults.PreSubmitOK:
                        signConnectionData();
                        encryptConnectionData();
                        switch (this.SubmissionType)
                        {
                            case SubmissionType.httpPOST:
                                submitHTTP();
                                break;
                            case SubmissionType.email:
                                submitEmail();
                                break;
                            default:
                                throw new System.NotImplementedException();
                        }
                        break;
                }

                postSubmit();
            }
            catch (Exception)
            {
                // Any exception from the steps above, including the default branches of the type
                // and format switches, becomes this single generic error report.
                SubmissionNode.XFARoot.Form.UpwardReportError("Exception happened during Submission", null);
            }
        }

        /// <summary>
        /// With no SignData child on the submit element, it returns true and the submission
        /// proceeds.
        /// </summary>
        private bool signConnectionData()
        {
            if (SubmissionData.DirectChildren.OfType<SignData>().Count() == 0)
                return true;

            throw new System.NotImplementedException();
        }

        private void deserializeFromConnectionDOM()
        {
        }

        /// <summary>
        /// Email submissions in pdf format skip serialization. Otherwise the data comes from the
        /// bound form's data element when there is a bindable parent, or else from the whole
        /// dataset. It is then prefixed with "=" and URL-encoded, so "&lt;a&gt;1&lt;/a&gt;" becomes
        /// "=%3Ca%3E1%3C%2Fa%3E".
        /// </summary>
        private void serializeIntoConnectionDOM()
        {
            if (IsEmailSubmission && SubmissionData.format == SubmitFormat.pdf)
                return;

            // The cast expects SubmissionNode to implement IBindable; otherwise this line throws
            // and Submit reports the generic error.
            var boundForm = (SubmissionNode as IBindable).BindableParent;
            string connectionDOM_String = string.Empty;
            if (boundForm != null)
                connectionDOM_String = boundForm.DataElement.XMLDomNode.ToString();
            else
                connectionDOM_String = XFAXMLSerializer.SerializeDataDOM(SubmissionNode.XFARoot.DataSet);

            switch (SubmissionData.format)
            {
                case SubmitFormat.xdp:
                case SubmitFormat.urlencoded:
                case SubmitFormat.xml:
                    {
                        connectionDOM_String = "=" + WebUtility.UrlEncode(connectionDOM_String);
                       
                        break;
                    }
                default:
                    throw new System.NotImplementedException();

            }
            // The encoding name is compared after lowercasing, so "UTF-8" and "utf-8" both select
            // UTF8.
            if (SubmissionData.textEncoding.ToLower() == "utf-8")
                ConnectionDOMBytes = System.Text.Encoding.UTF8.GetBytes(connectionDOM_String);
            else
                throw new System.NotImplementedException();
        }
        private void submitHTTP()
        {
            // Urlencoded and xml formats are posted to the target, with the URL-encoded payload as
            // the body and the headers from getHTTPPostHeaders.
            switch (SubmissionData.format)
            {
                case SubmitFormat.urlencoded:
                case SubmitFormat.xml:
                    {
                        SubmissionNode.XFARoot.Form.UpwardSubmitHttp(SubmissionData.target, getHTTPPostHeaders(), ConnectionDOMBytes);
                        break;
                    }
                default:
                    throw new System.NotImplementedException();
            }
        }

        private void submitEmail()
        {
            // The target is parsed as a query string. The value under the Form.MAILTO key and the
            // cc, bcc, subject and body values are passed on, so the host composes the message.
            HttpValueCollection target = EncodeDecodeUtilities.ParseQueryString(SubmissionData.target);

            switch (SubmissionData.format)
            {
                case SubmitFormat.xdp:
                case SubmitFormat.pdf:
                case SubmitFormat.xml:
                    {
                        SubmissionNode.XFARoot.Form.UpwardSubmitEmail(target[Form.MAILTO], target["cc"], target["bcc"], target["subject"], target["body"], SubmissionData.format);
                        break;
                    }
                default:
                    throw new System.NotImplementedException();
            }
        }

        private void postSubmit()
        {
            if(NonServerSidePostSubmitScripts.Any())
                throw new System.NotImplementedException();
        }

        /// <summary>
        /// The Content-Type matches the "="-prefixed, URL-encoded body built by
        /// serializeIntoConnectionDOM; each call returns a new list.
        /// </summary>
        private List<Tuple<string, string>> getHTTPPostHeaders()
        {
            return new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("Content-Type","application/x-www-form-urlencoded")
            };
        }
    }
}
