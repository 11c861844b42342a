/*
 * Serializes the document's sequence catalog to an XML string and sends it to the Studio web
 * service. It also pulls the stored sequences for the document back into the remote document so
 * they can be applied. UploadSequences either updates the current user's existing remote record
 * and reuses its ID, or creates a new record from the ID the service returns. ApplySequences runs
 * Download first, then has the remote document apply what it holds, reparses free-text annotations
 * on every page, and refreshes the markup list and view.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;

using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.View;
using DradeZa.Remote;
using DradeZa.Annotations;

using System.ServiceModel;

using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Windows.Tabs.Studio
{
	using static Mirilix.Framework.Redline;
	public class SessionSequences
	{
		private ISessionDocument mSessionDocument;
		private StudioRemoteDocument mRemoteDocument;
		
		public SessionSequences(ISessionDocument pSessionDocument, StudioRemoteDocument pRemoteDocument)
		{
			mSessionDocument = pSessionDocument;
			mRemoteDocument  = pRemoteDocument;
		}
		
		public void UploadSequences()
		{
			// With no sequence catalog there is nothing to upload, so neither the service nor the
			// remote document is touched.
			DradeZa.Sequences.BSISequences seqs = mSessionDocument.Document.DocCatalog.BSISequences;
			if (seqs == null)
				return;
			
			// Write the sequence XML into a string
			MemoryStream stream = new MemoryStream();
			XmlTextWriter xmlOut = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
			
			xmlOut.WriteStartElement("Sequences");
			seqs.SaveToXml(xmlOut);
			xmlOut.WriteEndElement();
			
			xmlOut.Flush();
			// Rewinding after Flush is required, because otherwise ReadToEnd would start after the
			// written bytes and return an empty string.
			stream.Position = 0;	
			StreamReader reader = new StreamReader(stream);
			string data = reader.ReadToEnd();
			stream.Close();
				
			ISession session = mSessionDocument.SessionDocuments.Session;
			IStudioClient client = StudioManager.Client;
			IStudioWebService webservice = client.StudioWebService;
			// -1 is sent when this user has no remote record yet; otherwise the existing ID is
			// passed so the stored entry is targeted.
			int sequenceID = -1;
			
			StudioRemoteSequences remote = mRemoteDocument.FindSequences(client.UserID.ToString());
			if (remote != null)
			{
				sequenceID		   = remote.SequenceID;
				remote.SequenceData = data;
			}
			
			sequenceID = webservice.UploadSequence(session.SessionID, mSessionDocument.DocumentID, data, sequenceID);
			
			// Only a newly created record is added here, keyed by the ID the service returned; an
			// existing record was already updated in place above.
			if (remote == null)
				mRemoteDocument.AddSequences(sequenceID, client.UserID.ToString(), data);
		}
		
		internal void ApplySequences()
		{
			// Short-circuit evaluation means Download runs only in the Downloaded state, and a
			// failed download leaves annotations and views untouched.
			if (mRemoteDocument.Status == StudioRemoteDocument.StatusEnum.Downloaded && Download())
			{			
				mRemoteDocument.ApplySequences();
				DradeZa.Document doc = mRemoteDocument.Document;
				
				
				foreach (Page page in doc.DocCatalog.Pages)
				{
					// NOTE: We dont ever unload the pages
					page.LoadAnnotations(false);

					foreach (Annotation annot in page.Annotations)
					{
						AnnotationFreeText freeText = annot as AnnotationFreeText;
						if (freeText != null)
						{
							// Parsing happens after ApplySequences so each free-text annotation is
							// parsed against the sequences just applied.
							freeText.ParseSequence();
						}
					}
				}
				
				DocumentContext ctx = Core.ActiveDocumentContext;
				// The markup list is rebuilt only when the updated document is the one currently
				// active.
				if (ctx != null && ctx.Document == doc)
				{
					var dockContent = Core.DockTabs["Markups"] as Framework.Tabs.DockTabMarkup;
					dockContent.RebuildMarkupList(ctx);
				}
				
				Core.DoViewRefresh();
			}
		}
		
		
		internal bool Download()
		{
			try
			{
				SessionDocuments   remoteSeq = mSessionDocument.SessionDocuments;
				ISession session = remoteSeq.Session;
				IStudioClient client = StudioManager.Client;
				IStudioWebService webservice = client.StudioWebService;
				
				// Clear the sequences so if we don't find any, the value will be cleared
				mRemoteDocument.ClearSequences();
				
				string xmlSeqResponse = webservice.GetDocumentSequences(mSessionDocument.DocumentID);
				XmlDocument xmlDoc    = new XmlDocument();
				// A null resolver keeps external resources referenced by the server response from
				// being fetched while loading.
				xmlDoc.XmlResolver    = null;
				XmlNode rootNode      = null;
				
				if(!string.IsNullOrEmpty(xmlSeqResponse))
				{
					xmlDoc.LoadXml(xmlSeqResponse);				
					// Only SQ elements directly under the first child node are read; an empty
					// response leaves rootNode null, so the method returns true with the sequences
					// cleared.
					rootNode = xmlDoc.FirstChild;
				}
				
				if(rootNode != null)
				{
					XmlNodeList nodeListSequences = rootNode.SelectNodes("SQ");
					if(nodeListSequences!= null && nodeListSequences.Count>0)
					{
						foreach(XmlNode xmlSeq in nodeListSequences)
						{
							try
							{
							// sequence id
							XmlNode xmlID = xmlSeq.SelectSingleNode("ID");					
							// A missing ID or UID element yields -1, while non-numeric text throws
							// and is caught below for this entry only.
							int id = xmlID != null ? int.Parse(xmlID.FirstChild.Value) : -1;
							
							// user id
							xmlID = xmlSeq.SelectSingleNode("UID");
							int user = xmlID != null ? int.Parse(xmlID.FirstChild.Value) : -1;
							
							xmlID = xmlSeq.SelectSingleNode( "DATA" );
							// A missing DATA element throws here, which skips just this entry and
							// keeps the others.
							string xmlData = xmlID.InnerXml;

							mRemoteDocument.AddSequences(id, user.ToString(), xmlData);
							}
							catch(Exception ex)
							{
								PDFUtil.Report.Err(ex);
							}
						}				
					}					
				}
					
				// No sequence data, success
				return true;
			}
			catch(Exception ex)
			{			
				// Failures outside a single entry, such as a service error or malformed XML,
				// return false so ApplySequences does nothing further.
				PDFUtil.Report.Err(ex);
				return false;
			}
		}
    }
}
