// Stand-in for Navisworks' clash detection API (Autodesk.Navisworks.Api.Clash, the Clash Detective's
// tests and results, and the framework's clash issue loader in Autodesk.Navisworks.Api.Interop). Only the
// members the project's add-ins call; the host runs no clash test here, so a test fills the document's tests.
using System;
using System.Collections.Generic;

namespace Autodesk.Navisworks.Api.Clash
{
	public enum ClashResultStatus
	{
		New,
		Active,
		Reviewed,
		Approved,
		Resolved
	}

	public class SavedItem
	{
		public string DisplayName { get; set; }
		public Guid Guid { get; set; } = Guid.NewGuid();
	}

	public class ClashResult : SavedItem
	{
		public ClashResultStatus Status { get; set; }
		public string AssignedTo { get; set; }
		public double Distance { get; set; }
		public DateTime? CreatedTime { get; set; }
		public string Description { get; set; }
		public Point3D Center { get; set; }
		public ModelItem Item1 { get; set; }
		public ModelItem Item2 { get; set; }
	}

	public class ClashTest : SavedItem
	{
		public List<SavedItem> Children { get; } = new List<SavedItem>();
	}

	public class DocumentClashTests
	{
		public List<SavedItem> Tests { get; } = new List<SavedItem>();
	}

	public class DocumentClash
	{
		public DocumentClashTests TestsData { get; } = new DocumentClashTests();
	}

	public static class DocumentExtensions
	{
		private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Document, DocumentClash> clashes =
			new System.Runtime.CompilerServices.ConditionalWeakTable<Document, DocumentClash>();

		/// <summary>The document's clash tests (none until a test adds them).</summary>
		public static DocumentClash GetClash(this Document document) => clashes.GetOrCreateValue(document);
	}
}
