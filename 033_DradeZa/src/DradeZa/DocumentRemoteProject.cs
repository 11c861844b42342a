/*
 * Keeps one node of a tree of remote projects, each holding child projects and files, and merges
 * XML project nodes into that tree. Read matches child Project and File elements to existing
 * entries by ID, so repeated reads update in place instead of duplicating. Enumeration and the
 * indexer flatten the tree depth-first, listing a project's own files before those of its child
 * projects. Count is cached and reset by Read, and Remove walks the same tree.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace DradeZa {
public class DocumentRemoteProject : IEnumerable<DocumentRemote>
{
	internal DocumentRemoteProject(Documents pDocuments, DocumentRemotePackage pRemotePackage, DocumentRemoteProject pParent)
	{
		_Documents = pDocuments;
		_RemotePackage = pRemotePackage;
		_Parent = pParent;

		_Projects = new List<DocumentRemoteProject>();
		_Files = new List<DocumentRemote>();
		// -1 means the total is not computed yet; Read sets it back to -1 so the next Count
		// recounts.
		_Count = -1;
	}

	public string Name
	{
		get { return _Name; }
	}

	public string ID
	{
		get { return _ID; }
	}

	public string ProjectURL
	{
		get { return _ProjectURL; }
	}

	public DocumentRemotePackage Package
	{
		get { return _RemotePackage; }
	}

	public List<DocumentRemoteProject> Projects
	{
		get { return _Projects; }
	}

	public List<DocumentRemote> Files
	{
		get { return _Files; }
	}

	public int Count
	{
		get
		{
			// The cached total covers this project's files plus all descendants' files.
			if (_Count != -1)
				return _Count;

			int tCount = _Files.Count;
			foreach (DocumentRemoteProject tProject in _Projects)
				tCount += tProject.Count;

			_Count = tCount;
			return _Count;
		}
	}

	public IEnumerator<DocumentRemote> GetEnumerator()
	{
		foreach (DocumentRemote tRemote in _Files)
			yield return tRemote;
		
		foreach (DocumentRemoteProject tProject in _Projects)
		{
			foreach (DocumentRemote tRemote in tProject)
				yield return tRemote;
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		foreach (DocumentRemote tRemote in _Files)
			yield return tRemote;
		
		foreach (DocumentRemoteProject tProject in _Projects)
		{
			foreach (DocumentRemote tRemote in tProject)
				yield return tRemote;
		}
	}

	/// <summary>
	/// Walks the same order as enumeration, e.g. with 3 own files and children of 2 and 4 files,
	/// index 6 becomes 3, skips the first child (2 is not greater than 3), becomes 1 and returns
	/// the second child's [1]. Too large an index returns null.
	/// </summary>
	public DocumentRemote this[int pIndex]
	{
		get
		{
			if (pIndex < _Files.Count)
				return _Files[pIndex];

			pIndex -= _Files.Count;
			foreach (DocumentRemoteProject tProject in _Projects)
			{
				int tCount = tProject.Count;
				if (tCount > pIndex)
					return tProject[pIndex];

				pIndex -= tCount;
			}
			return null;
		}
	}

	static internal string ReadID(XmlNode pNode)
	{
		XmlNode tIDNode = pNode.Attributes.GetNamedItem("ID");
		if (tIDNode == null)
			return null;

		// The attribute's first child is its text node, whose Value is the ID string.
		return tIDNode.FirstChild.Value;
	}

	internal void Read(XmlNode pProjectNode, bool pNameOnly)
	{
		_Count = -1;
		// Passing true keeps the stored Name, ID and ProjectURL, so only children are merged.
		if (pNameOnly == false)
		{
			XmlNode tNode = pProjectNode.Attributes.GetNamedItem("Name");
			_Name = tNode != null ? tNode.FirstChild.Value : null;

			tNode = pProjectNode.Attributes.GetNamedItem("ID");
			_ID = tNode != null ? tNode.FirstChild.Value : null;

			tNode = pProjectNode.SelectSingleNode("ProjectURL");
			_ProjectURL = tNode != null ? tNode.FirstChild.Value : null;
		}

		XmlNodeList tProjectNodes = pProjectNode.SelectNodes("Project");
		foreach (XmlNode tNode in tProjectNodes)
		{
			bool tFound = false;
			DocumentRemoteProject tProject = null;
			string tID = ReadID(tNode);

			// Two missing IDs compare equal as null strings and also match.
			foreach (DocumentRemoteProject tExsistingProject in _Projects)
			{
				if (tExsistingProject.ID == tID)
				{
					tFound = true;
					tProject = tExsistingProject;
					break;
				}
			}

			if (tProject == null)
			{
				tProject = new DocumentRemoteProject(_Documents, _RemotePackage, this);
				_Projects.Add(tProject);
			}

			// A matched project gets true and keeps its attributes, while a new one reads them.
			tProject.Read(tNode, tFound);
		}

		XmlNodeList tFileNodes = pProjectNode.SelectNodes("File");
		foreach (XmlNode tNode in tFileNodes)
		{

			DocumentRemote tRemote = null;
			string tID = DocumentRemote.ReadID(tNode);

			foreach (DocumentRemote tExsistingRemote in _Files)
			{
				if (tExsistingRemote.ReadID() == tID)
				{
					tRemote = tExsistingRemote;
					break;
				}
			}

			if (tRemote == null)
			{
				Documents.DocumentOpenResultEnu tOpenResult;
				tRemote = _Documents.FromNode(_RemotePackage, this, tNode, out tOpenResult);

				// Files whose open result is not Success are not added.
				if (tOpenResult == Documents.DocumentOpenResultEnu.Success)
					_Files.Add(tRemote);
			}
			else
			{
				tRemote.Read(tNode, true);
			}
		}
	}

	/// <summary>
	/// Child projects are removed first, then each own file is removed with this project passed in.
	/// </summary>
	internal void Remove()
	{
		foreach (DocumentRemoteProject tProject in _Projects)
		{
			tProject.Remove();
		}
		foreach (DocumentRemote tRemote in _Files)
		{
			tRemote.Remove(this);
		}
	}

	private Documents _Documents;
	private DocumentRemotePackage _RemotePackage;

	private DocumentRemoteProject _Parent;
	private string _Name;
	private string _ID;
	private string _ProjectURL;
	private List<DocumentRemoteProject> _Projects;
	private List<DocumentRemote> _Files;
	private int _Count;
}
}
