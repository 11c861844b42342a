/*
 * Reads a remote package description from an XML file and turns it into a tree of projects and
 * remote documents that can be counted, enumerated and indexed as one flat list.
 * downloadRemotePackage must run first: it loads the file, checks the package header and fills the
 * package-level fields, then returns the root node. That node goes to reloadRemotePackage, which
 * first calls reportStart to get permissions and then merges each Project element into the
 * existing tree by ID. The package and every project cache their document totals, and each reload
 * sets the cache back to -1 so totals are recomputed. ReportResponse parses the XML reply that the
 * report calls produce.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using DradeZa.Util;
using DradeZa.Services;
using Mirilix.Properties;

namespace DradeZa.Remote
{
	public partial class BFXRemoteDocumentPackage : IEnumerable<BFXRemoteDocument>
	{
		public enum RemotePermissionsEnum
		{ 
			NoRestriction,
			RegistrationRequired 
		}
		
		internal enum ReportReturnEnum
		{
			Sucess,
			WebError,
			Failure
		}
		
		/// <summary>
		/// Built from a report reply stream and parsed straight away in the constructor, so callers
		/// read the results only through Status and the other properties.
		/// </summary>
		private class ReportResponse
		{
			public ReportResponse(MemoryStream pStream)
			{
				string earlyResponce = PDFUtil.StreamToString(pStream);
				parseResponce(earlyResponce);
			}

			public int                          Code { get; private set; }
			public double                       BFXVersion { get; private set; }
			public RemotePermissionsEnum        BFXPermissions { get; private set; }
			public string                       Message { get; private set; }
			public string                       HelpURL { get; private set; }
			public ReportReturnEnum				Status { get; private set; }

			/// <summary>
			/// Returns early with Failure and a resource message when the root, its Version
			/// attribute or the Result element is missing, or when Version is above 1.0. If Result
			/// has no Code attribute, GetNamedItem returns null and dereferencing it throws, so
			/// this case is not turned into a Failure status.
			/// </summary>
			private void parseResponce(string pEarlyResponce)
			{
				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, LoadXml does not fetch any external resources the reply names.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(pEarlyResponce);
				XmlNode ndroot = xmlDoc.SelectSingleNode("MirilixLoggingResponse");
				if (ndroot == null)
				{
					Message = Resources.StrRemoteDocumentInvalidLoggingResponse;
					Status = ReportReturnEnum.Failure;
					return;
				}
				XmlNode nd = ndroot.Attributes.GetNamedItem("Version");
				if (nd == null)
				{
					Message = Resources.StrRemoteDocumentInvalidLoggingResponse;
					Status = ReportReturnEnum.Failure;
					return;
				}
				double version = double.Parse(nd.FirstChild.Value, PDFUtil.NFI);
				if (version > 1.0)
				{
					Message = Resources.StrRemoteDocumentInvalidLoggingResponseVersion;
					Status = ReportReturnEnum.Failure;
					return;
				}
				nd = ndroot.SelectSingleNode("Result");
				if (nd == null)
				{
					Message = Resources.StrRemoteDocumentInvalidLoggingResponseNoResult;
					Status = ReportReturnEnum.Failure;
					return;
				}
				XmlNode tmp = nd.SelectSingleNode("BFXVersion");
				// A Result with no BFXVersion element is taken as version 1.1.
				BFXVersion = (tmp != null)? double.Parse(tmp.FirstChild.Value, PDFUtil.NFI) : 1.1;
				tmp = nd.SelectSingleNode("BFXPermissions");
				// A missing BFXPermissions element counts as 1. Only 0 gives NoRestriction; every
				// other value, negative ones included, means RegistrationRequired.
				int perm = (tmp != null) ? int.Parse(tmp.FirstChild.Value) : 1;
				switch (perm)
				{
					case 0: BFXPermissions = RemotePermissionsEnum.NoRestriction; break;
					default: BFXPermissions = RemotePermissionsEnum.RegistrationRequired; break;
				}
				Code = int.Parse(nd.Attributes.GetNamedItem("Code").FirstChild.Value);
				// On success Message and HelpURL are not assigned and stay null; they are read
				// only when Code is non-zero.
				if (Code == 0)
				{
					Status = ReportReturnEnum.Sucess;
					return;
				}
				Status = ReportReturnEnum.Failure;
				tmp = nd.SelectSingleNode("Message");
				Message = (tmp != null) ? tmp.FirstChild.Value : null;
				tmp = nd.SelectSingleNode("HelpURL");
				HelpURL = (tmp != null) ? tmp.FirstChild.Value : null;
			}
		}

		/// <summary>
		/// The package starts with no projects, permissions set to RegistrationRequired and
		/// bfxVersion at -1 until downloadRemotePackage reads the real value. documentCount at -1
		/// means no total has been computed yet.
		/// </summary>
		internal BFXRemoteDocumentPackage(Documents pDocuments, string pFileName, bool pReader)
		{
			progressID = UniqueID.Get();
			documents = pDocuments;
			fileName = pFileName;
			reader = pReader;
			remoteProjects = new List<BFXRemoteDocumentProject>();
			bfxVersion = -1.0;
			remotePermissions = RemotePermissionsEnum.RegistrationRequired;
			documentCount = -1;
			lastErrorCode = 0;
			lastErrorMessage = null;
		}

		internal RemotePermissionsEnum Permissions
		{ 
			get { return remotePermissions; }
		}

		internal bool Reader
		{
		    get { return reader; }
		}

		public string ID
		{
			get { return remoteID; }
		}

		public string Provider
		{
			get { return remoteProvider; }
		}
		
		public string ProviderURL
		{
			get { return remoteProviderURL; }
		}
		
		public string UserID
		{
			get { return remoteUserID; }
		}
		
		public string UserName
		{
			get { return remoteUserName; }
		}
		
		public string UserType
		{
			get { return remoteUserType; }
		}
		
		public string CompanyName
		{
			get { return remoteCompanyName; }
		}
		
		public DateTime Date
		{
			get { return remoteDate; }
		}

		public int LastErrorCode
		{
			get { return lastErrorCode; }
		}
		
		public string LastErrorMessage
		{
			get { return lastErrorMessage; }
		}

		public int ProgressID
		{
			get { return progressID; }
		}
		
		/// <summary>
		/// Sums the nested totals of the top-level projects and caches the result until the next
		/// reload. For example, projects holding 3 and 5 documents give 8.
		/// </summary>
		public int Count
		{
			get
			{
				if (documentCount != -1) return documentCount;
				int count = 0;
				foreach (BFXRemoteDocumentProject rproj in remoteProjects)
				{
					count += rproj.Count;
				}
				documentCount = count;
				return documentCount;
			}
		}

		/// <summary>
		/// Depth first: within each project its own files come before the files of its subprojects,
		/// which is the same order the indexer uses.
		/// </summary>
		public IEnumerator<BFXRemoteDocument> GetEnumerator()
		{
			foreach (BFXRemoteDocumentProject rproj in remoteProjects)
			{
				foreach (BFXRemoteDocument rdoc in rproj)
				{
					yield return rdoc;
				}
			}		
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (BFXRemoteDocumentProject rproj in remoteProjects)
			{
				foreach (BFXRemoteDocument rdoc in rproj)
				{
					yield return rdoc;
				}
			}		
		}

		/// <summary>
		/// Walks the projects and subtracts each project's total until the index falls inside one.
		/// With totals 3 and 5, index 4 skips the first project (4 becomes 1) and returns the
		/// second project's [1]. An index at or past the total returns null.
		/// </summary>
		public BFXRemoteDocument this[int pIndex]
		{
			get
			{
				int count;
				foreach (BFXRemoteDocumentProject rproj in remoteProjects)
				{
					count = rproj.Count;
					if (count > pIndex) return rproj[pIndex];
					pIndex -= count;
				}
				return null;
			}
		}

		/// <summary>
		/// Passes the update down the whole tree; the projects then update their files.
		/// </summary>
		internal void UpdatePath()
		{
			foreach (BFXRemoteDocumentProject rproj in remoteProjects)
			{
				rproj.UpdatePath();
			}
		}

		/// <summary>
		/// Throws when the root element, its Version or its ID attribute is missing, or when
		/// Version is above 1.1. Optional elements become null when absent, and a missing Date
		/// becomes DateTime.MinValue.
		/// </summary>
		internal XmlNode downloadRemotePackage()
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(fileName);

			XmlNode ndroot = xmlDoc.SelectSingleNode("MirilixRemotePackage");
			if (ndroot == null) throw new Exception(Resources.StrRemoteDocumentInvalidRemotePackage);
			XmlNode nd = ndroot.Attributes.GetNamedItem("Version");
			if (nd == null) throw new Exception(Resources.StrRemoteDocumentInvalidRemotePackage);
			bfxVersion = double.Parse(nd.FirstChild.Value, PDFUtil.NFI);
			if (bfxVersion > 1.1) throw new Exception(Resources.StrRemoteDocumentInvalidRemotePackageVersion);
			nd = ndroot.SelectSingleNode("Provider");
			remoteProvider = (nd != null) ? nd.FirstChild.Value : null;
			// A package at exactly version 1.0 is accepted only from the three listed providers
			// and gets NoRestriction. Any other 1.0 provider throws. Every other accepted version
			// starts as RegistrationRequired until reloadRemotePackage overwrites it with the
			// report result.
			if (bfxVersion == 1.0)
			{
				switch (remoteProvider)
				{
					case "Debug":
					case "BB-Bid":
					case "Bluebook":
						remotePermissions = RemotePermissionsEnum.NoRestriction;
						break;
					default:
						throw new Exception(Resources.StrRemoteDocumentInvalidRemotePackageVersion);
				}
			}
			else
			{
				remotePermissions = RemotePermissionsEnum.RegistrationRequired;
			}
			nd = ndroot.Attributes.GetNamedItem("ID");
			if (nd == null) throw new Exception(Resources.StrRemoteDocumentInvalidRemotePackageID);
			remoteID = nd.FirstChild.Value;
			nd = ndroot.SelectSingleNode("ProviderURL");
			remoteProviderURL = (nd != null) ? nd.FirstChild.Value : null;

			nd = ndroot.SelectSingleNode("LogoURL");
			remoteLogoURL = (nd != null) ? nd.FirstChild.Value : null;

			nd = ndroot.SelectSingleNode("UserID");
			remoteUserID = (nd != null) ? nd.FirstChild.Value : null;
			nd = ndroot.SelectSingleNode("UserName");
			remoteUserName = (nd != null) ? nd.FirstChild.Value : null;
			nd = ndroot.SelectSingleNode("UserType");
			remoteUserType = (nd != null) ? nd.FirstChild.Value : null;
			nd = ndroot.SelectSingleNode("CompanyName");
			remoteCompanyName = (nd != null) ? nd.FirstChild.Value : null;
			nd = ndroot.SelectSingleNode("Date");
			// The date is parsed with the invariant culture, so its text does not depend on the
			// machine's regional settings.
			remoteDate = (nd != null) ? DateTime.Parse(nd.FirstChild.Value, System.Globalization.CultureInfo.InvariantCulture) : DateTime.MinValue;

			return ndroot;
		}

		/// <summary>
		/// pNode is the root node returned by downloadRemotePackage. The report runs before any
		/// project is merged, so a serious failure aborts the reload with the tree left unchanged.
		/// </summary>
		internal void reloadRemotePackage(XmlNode pNode)
		{
			documentCount = -1;
			RemotePermissionsEnum perms;
			ReportReturnEnum ret = reportStart(out perms);
			switch (ret)
			{
				case ReportReturnEnum.Sucess: remotePermissions = perms; break;
				case ReportReturnEnum.Failure:
					// Error codes of 100 and above are fatal and throw, using the server message
					// when there is one. Lower codes are only reported through PDFUtil.Report, and
					// loading continues with the permissions returned. WebError matches no case,
					// so the permissions stay as they were.
					if (LastErrorCode >= 100)
					{
						if (LastErrorMessage != null)
							throw new Exception(Resources.StrError + " " + LastErrorCode.ToString() + " " + LastErrorMessage);
						throw new Exception(Resources.StrRemoteDocumentCannotOpenBFXInvalidProvider);
					}
					remotePermissions = perms;
					PDFUtil.Report.Err(Resources.StrError + " " + LastErrorCode.ToString() + " " + LastErrorMessage);
					break;
			}

		        // Projects are matched by their ID attribute, so reloading the same file updates
		        // existing projects instead of adding duplicates. Projects missing from the new
		        // XML stay in the list. Two projects with no ID both give null and so match each
		        // other.
		        XmlNodeList ndrproj = pNode.SelectNodes("Project");
			foreach(XmlNode node in ndrproj)
			{
				bool found = false;
				BFXRemoteDocumentProject rproj = null;
				string id = BFXRemoteDocumentProject.GetNodeProjectID(node);
				foreach (BFXRemoteDocumentProject brproj in remoteProjects)
				{
					if (brproj.ID == id)
					{
						found = true;
						rproj = brproj;
						break;
					}
				}
				if (rproj == null)
				{
					// New top-level projects get a null parent; nested ones get their parent
					// project in reloadNode.
					rproj = new BFXRemoteDocumentProject(documents, this, null);
					remoteProjects.Add(rproj);
				}
				rproj.reloadNode(node, found);
			}
		}

		/// <summary>
		/// Returns the name of the first top-level project, or an empty string when nothing has
		/// been loaded.
		/// </summary>
		public string MainProjectName
		{
			get
			{
				if (remoteProjects.Count > 0)
				{
					return remoteProjects[0].Name;
				}
				return "";
			}
		}

   		public override String ToString()
		{
		    // Shows only the package file name, without folder or extension; for example,
		    // dir/job.xml gives "job".
		    return Path.GetFileNameWithoutExtension(fileName);
		}
		
		/// <summary>
		/// Both report calls go through baseReport and differ only in the verb they pass, "Get" or
		/// "Post". reportStop throws away the permissions it gets back.
		/// </summary>
		internal ReportReturnEnum reportStart(out RemotePermissionsEnum rPermissions)
		{
			return baseReport("Get", out rPermissions);
		}

		internal ReportReturnEnum reportStop()
		{
			RemotePermissionsEnum rPermissions;
			return baseReport("Post", out rPermissions);
		}
		
		private ReportResponse parseResponse(MemoryStream pStream)
		{
		    return new ReportResponse(pStream);
		}

		private Documents                           documents;
		private string                              fileName;
		private bool                                reader;
		private List<BFXRemoteDocumentProject>	    remoteProjects;
		private double                              bfxVersion;
		private RemotePermissionsEnum               remotePermissions;
		private string                              remoteID;
		private string                              remoteProvider;
		private string                              remoteProviderURL;
		private string                              remoteLogoURL;
		private Image                               remoteLogo;
		private string                              remoteUserID;
		private string                              remoteUserName;
		private string                              remoteUserType;
		private string                              remoteCompanyName;
		private DateTime                            remoteDate;
		private int                                 documentCount;
		private int                                 lastErrorCode;
		private string                              lastErrorMessage;
		private int                                 progressID;
	}
	
	/// <summary>
	/// A node in the project tree that holds its own files plus child projects. All nodes of one
	/// package share the same Documents and package references.
	/// </summary>
	public class BFXRemoteDocumentProject : IEnumerable<BFXRemoteDocument>
	{
		internal BFXRemoteDocumentProject(Documents pDocuments, BFXRemoteDocumentPackage pRemotePackage, BFXRemoteDocumentProject pParent)
		{
			documents = pDocuments;
			remotePackage = pRemotePackage;
			remoteParent = pParent;
			remoteProjects = new List<BFXRemoteDocumentProject>();
			remoteFiles = new List<BFXRemoteDocument>();
			documentCount = -1;
		}

		public string Name
		{ 
			get { return remoteName; }
		}
		
		public string ID
		{ 
			get { return remoteID; }
		}
		
		public string ProjectURL
		{ 
			get { return remoteProjectURL; }
		}
		
		public BFXRemoteDocumentPackage Package
		{ 
			get { return remotePackage; }
		}
		
		public List<BFXRemoteDocumentProject> Projects
		{ 
			get { return remoteProjects; }
		}
		
		public List<BFXRemoteDocument> Files
		{ 
			get { return remoteFiles; }
		}
		
		/// <summary>
		/// Adds the direct file count to the recursive totals of the subprojects and caches the
		/// sum. A reload of this node sets the cache back to -1.
		/// </summary>
		public int Count
		{
			get 
			{
				if (documentCount != -1) return documentCount;
				int count = remoteFiles.Count;
				foreach (BFXRemoteDocumentProject rproj in remoteProjects)
				{
					count += rproj.Count;
				}
				documentCount = count;
				return documentCount;
			}
		}                    

		public IEnumerator<BFXRemoteDocument> GetEnumerator()
		{
			foreach(BFXRemoteDocument rDoc in this.Files)
			{
				yield return rDoc;
			}
			foreach (BFXRemoteDocumentProject rproj in remoteProjects)
			{
				foreach (BFXRemoteDocument rDoc in rproj)
				{
					yield return rDoc;
				}
			}		
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach(BFXRemoteDocument rDoc in this.Files)
			{
				yield return rDoc;
			}
			foreach (BFXRemoteDocumentProject rproj in remoteProjects)
			{
				foreach (BFXRemoteDocument rDoc in rproj)
				{
					yield return rDoc;
				}
			}		
		}


		/// <summary>
		/// Files owned directly by this node take the first indexes, and the subprojects follow in
		/// list order. With 2 files and one subproject holding 4 documents, index 3 becomes index 1
		/// in that subproject.
		/// </summary>
		public BFXRemoteDocument this[int pIndex]
		{
			get
			{
				if (pIndex < remoteFiles.Count) return remoteFiles[pIndex];
				pIndex -= remoteFiles.Count;
				int count;
				foreach (BFXRemoteDocumentProject rproj in remoteProjects)
				{
					count = rproj.Count;
					if (count > pIndex) return rproj[pIndex];
					pIndex -= count;
				}
				return null;
			}
		}
		
		/// <summary>
		/// Returns null when the node has no ID attribute. reloadRemotePackage and reloadNode use
		/// this value to match nodes to projects that already exist.
		/// </summary>
		internal static string GetNodeProjectID(XmlNode pNode)
		{
			XmlNode node = pNode.Attributes.GetNamedItem("ID");
			if (node == null) return null;
			return node.FirstChild.Value;
		}

		/// <summary>
		/// pFound is true when this project already existed. In that case its name, ID and URL are
		/// kept as they were, and only its children and files are merged.
		/// </summary>
		internal void reloadNode(XmlNode pNode, bool pFound)
		{
			documentCount = -1;
			if (!pFound)
			{
				XmlNode node = pNode.Attributes.GetNamedItem("Name");
				remoteName = (node != null) ? node.FirstChild.Value : null;
				node = pNode.Attributes.GetNamedItem("ID");
				remoteID = (node != null) ? node.FirstChild.Value : null;
				node = pNode.SelectSingleNode("ProjectURL");
				remoteProjectURL = (node != null) ? node.FirstChild.Value : null;
			}

		        XmlNodeList ndrproj = pNode.SelectNodes("Project");
			foreach(XmlNode node in ndrproj)
			{
				bool found = false;
				BFXRemoteDocumentProject rproj = null;
				string id = GetNodeProjectID(node);
				foreach (BFXRemoteDocumentProject brproj in remoteProjects)
				{
					if (brproj.ID == id)
					{
						found = true;
						rproj = brproj;
						break;
					}
				}
				if (rproj == null)
				{
					rproj = new BFXRemoteDocumentProject(documents, remotePackage, this);
					remoteProjects.Add(rproj);
				}
				rproj.reloadNode(node, found);
			}

		        // Files are matched by document ID. An unknown file is opened through
		        // Documents.open and added only when the open succeeds, so failed files are left
		        // out of the counts and indexes. A known file is reloaded in place with true, and
		        // files missing from the new XML stay in the list.
		        XmlNodeList ndrdoc = pNode.SelectNodes("File");
		        foreach (XmlNode node in ndrdoc)
			{
				BFXRemoteDocument rdoc = null;
				string id = BFXRemoteDocument.GetNodeDocumentID(node);
				foreach (BFXRemoteDocument brdoc in remoteFiles)
				{
					if (brdoc.ID == id)
					{
						rdoc = brdoc;
						break;
					}
				}
				Documents.DocumentOpenResultEnu result;
				if (rdoc == null)
				{
					rdoc = documents.open(remotePackage, this, node, out result);
					if (result == Documents.DocumentOpenResultEnu.Success)
					{
						remoteFiles.Add(rdoc);
					}
				}
				else
				{
					rdoc.reloadNode(node, true);
				}
			}
		}
		
		/// <summary>
		/// Goes depth first: child projects are updated before this node's own files, and each file
		/// is passed its owning project.
		/// </summary>
		internal void UpdatePath()
		{
			foreach (BFXRemoteDocumentProject rproj in remoteProjects)
			{
				rproj.UpdatePath();
			}

			foreach(BFXRemoteDocument rdoc in remoteFiles)
			{
				rdoc.UpdatePath(this);
			}
		}
		
		private Documents						    documents;
		private BFXRemoteDocumentPackage			remotePackage;
		private BFXRemoteDocumentProject			remoteParent;
		private String							    remoteName;
		private String							    remoteID;
		private String							    remoteProjectURL;
		private List<BFXRemoteDocumentProject>	    remoteProjects;
		private List<BFXRemoteDocument>		    remoteFiles;
		private int                                 documentCount;
	}

	
} // end namespace DradeZa.Remote
