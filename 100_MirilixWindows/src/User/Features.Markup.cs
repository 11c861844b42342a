using Mirilix.Framework.User;
using Mirilix.Revu.Model.Core.ApplicationModel;
using HelpResources = Mirilix.Core.Localization.Properties.Translated.Resources;

namespace Mirilix.Windows.User
{
	public partial class Features : AFeatures
	{
		/// <summary>
		/// Registers the Features for the "Markup" menu: the markup tools, the drawing order of the
		/// selected markups, the group commands and the count and sequence commands.
		/// </summary>
		/// <remarks>
		/// Each tool sets the interaction whose key RefreshDisplayMarkup compares to tick it.
		/// </remarks>
		private void RegisterMarkup()
		{
			RegisterMarkupTool(MarkupArc, HelpResources.StrArc, "Arc", "AddArc");
			RegisterMarkupTool(MarkupArrow, HelpResources.StrFeatureArrow, "Arrow", "AddArrow");
			RegisterMarkupTool(MarkupCallout, HelpResources.StrFeatureCallout, "Callout", "AddCallout");
			RegisterMarkupTool(MarkupCloud, HelpResources.StrFeatureCloud, "Cloud", "AddCloud");
			RegisterMarkupTool(MarkupCloud9, HelpResources.StrFeatureCloud9, "CloudPlus", "AddCloud9Callout");
			RegisterMarkupTool(MarkupDigitalSignature, HelpResources.StrAddDigitalSignature, null, "AddDigitalSignature");
			RegisterMarkupTool(MarkupDimension, HelpResources.StrDimension, null, "AddLeaderLine");
			RegisterMarkupTool(MarkupEllipse, HelpResources.StrFeatureEllipse, "Ellipse", "AddCircle");
			RegisterMarkupTool(MarkupFileAttachment, HelpResources.StrFileAttachment, "FileAttachment", "AddFileAttachment");
			RegisterMarkupTool(MarkupFormatPainter, HelpResources.StrFeatureFormatPainter, "FormatPainter", "FormatPainter");
			RegisterMarkupTool(MarkupHighlight, HelpResources.StrFeatureHighlight, "Highlight", "AddInkHighlight");
			RegisterMarkupTool(MarkupHyperlink, HelpResources.StrFeatureHyperlink, "Hyperlink", "AddLink");
			RegisterMarkupTool(Markup3D, HelpResources.StrFeature3D, null, "Add3D");
			RegisterMarkupTool(MarkupImage, HelpResources.StrFeatureImage, null, "AddImage");
			RegisterMarkupTool(MarkupLine, HelpResources.StrFeatureLine, "Line", "AddLine");
			RegisterMarkupTool(MarkupNote, HelpResources.StrFeatureNote, "Note", "AddText");
			RegisterMarkupTool(MarkupPen, HelpResources.StrFeaturePen, "Pen", "AddInk");
			RegisterMarkupTool(MarkupPolygon, HelpResources.StrFeaturePolygon, "Polygon", "AddPolygon");
			RegisterMarkupTool(MarkupPolyline, HelpResources.StrFeaturePolyline, "Polyline", "AddPolyLine");
			RegisterMarkupTool(MarkupRectangle, HelpResources.StrFeatureRectangle, "Rectangle", "AddRectangle");
			RegisterMarkupTool(MarkupPolygonSketchToScale, HelpResources.StrFeaturePolygonSketchToScale, "PolygonSketchToScale", "AddPolygonSketchToScale");
			RegisterMarkupTool(MarkupPolylineSketchToScale, HelpResources.StrFeaturePolylineSketchToScale, "PolylineSketchToScale", "AddPolylineSketchToScale");
			RegisterMarkupTool(MarkupRectangleSketchToScale, HelpResources.StrFeatureRectangleSketchToScale, "RectangleSketchToScale", "AddRectangleSketchToScale");
			RegisterMarkupTool(MarkupEllipseSketchToScale, HelpResources.StrFeatureEllipseSketchToScale, "EllipseSketchToScale", "AddEllipseSketchToScale");
			RegisterMarkupTool(MarkupReviewText, HelpResources.StrFeatureReviewText, "ReviewText", "ReviewText");
			RegisterMarkupTool(MarkupSquiggly, HelpResources.StrFeatureSquiggly, null, "AddSquiggly");
			RegisterMarkupTool(MarkupStrikethrough, HelpResources.StrFeatureStrikethrough, null, "AddStrikeOut");
			RegisterMarkupTool(MarkupTextBox, HelpResources.StrFeatureTextBox, "TextBox", "AddFreeText");
			RegisterMarkupTool(MarkupUnderline, HelpResources.StrFeatureUnderline, null, "AddUnderline");
			RegisterMarkupTool(MarkupTypewriter, HelpResources.StrFeatureTypewriter, "Typewriter", "AddTypewriter");
			RegisterMarkupTool(MarkupRedaction, HelpResources.StrFeatureRedaction, "Redact", "AddRedact");
			RegisterMarkupTool(CropImage, HelpResources.StrCropImage, "CropImage", CropImage);
			RegisterMarkupTool(Eraser, HelpResources.StrFeatureEraser, "Eraser", InteractionKeys.EraseInk);

			// The drawing order of the selected markups on their page, one undo step each.
			FeatureManager.Register(MarkupBringToFront, HelpResources.StrBringToFront, "BringToFront", FeatureBringToFront);
			FeatureManager.Register(MarkupBringForward, HelpResources.StrBringForward, FeatureBringForward);
			FeatureManager.Register(MarkupSendBackward, HelpResources.StrFeatureSendBackward, FeatureSendBackward);
			FeatureManager.Register(MarkupSendToBack, HelpResources.StrFeatureSendToBack, FeatureSendToBack);
			FeatureManager.RegisterGroup(GroupOrder, HelpResources.StrFeatureOrder, MarkupBringToFront, MarkupBringForward, MarkupSendBackward, MarkupSendToBack);

			FeatureManager.Register(MarkupRemoveFromGroup, HelpResources.StrFeatureRemoveFromGroup, FeatureMarkupRemoveFromGroup);
			FeatureManager.Register(MarkupRemoveGroupNesting, HelpResources.StrFeatureRemoveGroupNesting, FeatureMarkupRemoveGroupNesting);
			FeatureManager.Register(MarkupTogglePopup, HelpResources.StrFeatureOpenPopUpNote, FeatureTogglePopup);
			FeatureManager.Register(ResetCaptionPosition, HelpResources.StrFeatureResetCaptionPosition, FeatureResetCaptionPosition);
			FeatureManager.Register(ResetExtensionLength, HelpResources.StrFeatureResetExtensionLength, FeatureResetExtensionLength);

			FeatureManager.Register(ResumeCount, HelpResources.StrFeatureResumeCount, FeatureResumeCount);
			FeatureManager.Register(SplitCount, HelpResources.StrFeatureSplitCounts, FeatureSplitCount);
			FeatureManager.Register(SplitAll, HelpResources.StrFeatureSplitAll, FeatureSplitAll);
			FeatureManager.Register(MergeCounts, HelpResources.StrFeatureMergeCounts, FeatureMergeCounts);
			FeatureManager.Register(ResumeSequence, HelpResources.StrFeatureResumeSequence, FeatureResumeSequence);
		}

		/// <summary>
		/// Registers a markup tool: choosing it makes pInteractionKey the current interaction.
		/// </summary>
		private void RegisterMarkupTool(string pKey, string pDisplayString, string pImageName, string pInteractionKey)
		{
			FeatureManager.Register(pKey, pDisplayString, pImageName, false, delegate
			{
				FeatureManager.InputManager.SetCurrentInteraction(pInteractionKey);
			});
		}
	}
}
