/*
 * Resource paths for workflow illustrations. None carries the <theme> token, so light and dark
 * loaders resolve each to the same file, though each loader caches its own SKSvg copy.
 */
namespace Mirilix.Core.Image
{
	/// <summary>
	/// The embedded resource path of image files.
	/// </summary>
	public static class WorkflowImages
	{
		public const string CollaborativeReview = "Resources/Workflow/collaborative_review.svg";
		public const string DocumentManagement = "Resources/Workflow/document_management.svg";
		public const string Drawings = "Resources/Workflow/drawings.svg";
		public const string DrawingManagement = "Resources/Workflow/drawing_management.svg";
		public const string FieldIssues = "Resources/Workflow/field_issues.svg";
		public const string MarkupTools = "Resources/Workflow/markup_tools.svg";
		public const string QuantityTakeoff = "Resources/Workflow/quantity_takeoff.svg";            
	}
}
