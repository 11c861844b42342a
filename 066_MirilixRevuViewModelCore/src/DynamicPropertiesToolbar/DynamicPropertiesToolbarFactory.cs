/*
 * Chooses the dynamic properties toolbar for whatever the caller reports as active: an
 * interaction, a list of selected markups, or a workspace context such as a web page, a Studio
 * dashboard or an open document. Create tries these in a fixed order and returns the first toolbar
 * built, falling back to the default toolbar. The markup paths each look up the markup's owning
 * document through the document locator and compare it with the active document. That comparison
 * decides whether toolchest entitlement is offered and which editable flag is passed. The helpers
 * return null or false to mean "not mine", which lets Create move on to the next candidate.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar;

using System.Collections.Generic;
using System.Linq;
using Model.Core.ApplicationModel;
using Model.Core.Enums.Annotations;
using Model.Core.Interfaces.ApplicationModels;
using Model.Core.Interfaces.ApplicationModels.Interactions;
using Model.Core.Interfaces.DocumentModels;
using Model.Core.Interfaces.DocumentModels.Annotations;
using Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Interfaces;
using MultiSelect;
using Toolbars;
using Studio;
using Interfaces;

/// <summary>
/// Defines which toolbar should be shown based on the objects currently selected.
/// </summary>
public class DynamicPropertiesToolbarFactory : IDynamicPropertiesToolbarFactory
{
    /// <summary>
    /// Used only when building the cutout toolbar for the measure-cutout interactions.
    /// </summary>
    private readonly IInteractionManager _interactionManager;
    private readonly ITextStyleExtendedModel _textStyleModel;
    private readonly IRevuContextModel _revuContext;
    private readonly IAnnotationSettings _annotationSettings;
    private readonly IBatchDataManager _batchManager;
    /// <summary>
    /// Maps an annotation to the document that owns it; every markup path resolves its document
    /// through this before building a toolbar.
    /// </summary>
    private readonly IDocumentLocator _documentLocator;
    /// <summary>
    /// Handed to the measurement, count, sketch, group and multi-select toolbars so they can show
    /// measurement totals.
    /// </summary>
    private readonly IMeasurementTotalsViewModel _measurementTotals;

    /// <summary>
    /// Initializes a new instance of the <see cref="DynamicPropertiesToolbarFactory"/> class.
    /// </summary>
    /// <param name="interactionManager">The active interaction manager</param>
    /// <param name="textStyleModel">Text style model</param>
    /// <param name="revuContext">The active revu context</param>
    /// <param name="annotationSettings">Annotation settings model</param>
    /// <param name="batchManager">Data manager for setting batch data</param>
    /// <param name="measurementTotalsViewModel">Measurement totals view model</param>
    public DynamicPropertiesToolbarFactory(IInteractionManager interactionManager, ITextStyleExtendedModel textStyleModel, IRevuContextModel revuContext, IAnnotationSettings annotationSettings, IBatchDataManager batchManager, IMeasurementTotalsViewModel measurementTotalsViewModel)
    {
        _interactionManager = interactionManager;
        _textStyleModel = textStyleModel;
        _revuContext = revuContext;
        _annotationSettings = annotationSettings;
        _batchManager = batchManager;
        // The locator is read once here, so the context, its Documents and their
        // DocumentModelServices must already be non-null when the factory is constructed.
        _documentLocator = revuContext.Documents.DocumentModelServices.DocumentLocator;
        _measurementTotals = measurementTotalsViewModel;
    }

    /// <summary>
    /// Create the appropriate dynamic properties toolbar based on the currently selected objects
    /// </summary>
    /// <param name="activeObject">The active context</param>
    /// <returns>The toolbar to show, based on the current context</returns>
    public IDynamicPropertiesToolbar Create(object activeObject)
    {
        // Check the active interaction first.
        if (activeObject is IInteraction interaction)
        {
            // A null result means the interaction has no dedicated toolbar, so the markup and
            // workspace checks below still run for the same object.
            if (BuildInteractionToolbar(interaction) is { } toolbar)
            {
                return toolbar;
            }
        }

        // An empty list fails this pattern and goes straight to the workspace checks, so an empty
        // selection never reaches the markup helpers.
        if (activeObject is IList<IAnnotationModel> { Count: > 0 } markups)
        {
            // Check for Toolbars where selection count limits should not apply.
            if (markups.Count == 1)
            {
                // Null comes back when the markup has no document or its type has no case in the
                // switch; the count check below is then false, so control falls through to the
                // workspace checks and the default toolbar.
                if (BuildSingleAnnotationToolbar(markups[0]) is { } toolbar)
                {
                    return toolbar;
                }
            }
            else
            {
                // The count check runs before the cloud pair check, so a selection that qualifies
                // for both gets the count toolbar. The count check needs every markup to be a
                // count and exactly one of them to be a group parent.
                if (BuildCountDynamicPropertiesToolbar(markups, out CountAnnotationDynamicPropertiesToolbar countToolbar))
                {
                    return countToolbar;
                }
                else if (BuildCloudPlusDynamicPropertiesToolbar(markups, out CloudPlusDynamicPropertiesToolbar cloudToolbar))
                {
                    // Reached only for exactly two markups: one cloud-plus callout and one
                    // cloud-plus polygon that are partnered with each other or both unpartnered.
                    return cloudToolbar;
                }
            }

            // Once past all those toolbars check for generic selection counts.
            if (markups.Count > 1)
            {
                // Only the first markup's document is looked up, and that document serves as the
                // source document for the whole selection in every toolbar below.
                var documentModel = this._documentLocator.Find(markups.First());
                // Every toolbar below edits through that document; with none found the selection
                // gets the default toolbar, as a single markup does.
                if (documentModel is null)
                {
                    // Returning here also skips the workspace checks at the end of Create.
                    return new DefaultDynamicPropertiesToolbar();
                }

                // OfType is lazy, so Count() walks the list. Equal counts mean every markup is a
                // hyperlink. The filtered sequence itself, not a copy, is passed to the view
                // model.
                var hyperlinks = markups.OfType<IAnnotationHyperlinkModel>();
                if (hyperlinks.Count() == markups.Count)
                {
                    // The hyperlink multi-select toolbar receives no toolchest or editable flags,
                    // unlike the note and count toolbars below.
                    return new HyperlinkAnnotationDynamicPropertiesToolbar(new HyperlinkMultiSelectViewModel(hyperlinks, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel), this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager);
                }

                // The markup counts as temporary when its document is not the active one.
                var isTempDocument = documentModel != this._revuContext.ActiveDocumentContextModel?.DocumentModel;

                // Checked after hyperlinks, so a markup implementing both interfaces would already
                // have been handled by the hyperlink branch.
                var notes = markups.OfType<IAnnotationNoteModel>();
                if (notes.Count() == markups.Count)
                {
                    // The fourth argument turns off toolchest entitlement for every multi-note
                    // selection. The last argument is true only when the selection belongs to the
                    // active document.
                    return new NoteAnnotationDynamicPropertiesToolbar(new NoteMultiSelectViewModel(notes, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel), this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, false, !isTempDocument);
                }

                // All of the group selections should use the count toolbar if they are all count markups.
                var groups = markups.OfType<IAnnotationGroupModel>();
                // A group with no leaf markup children passes IsGroupMarkupACount, because All is
                // true on an empty sequence.
                if (groups.Count() == markups.Count && groups.All(IsGroupMarkupACount))
                {
                    // The selected groups are flattened into one sequence of their leaf count
                    // markups. For example, two groups with three counts each give the view model
                    // six counts. The Cast cannot fail here, because every leaf was just checked
                    // to be a count.
                    return new CountAnnotationDynamicPropertiesToolbar(new CountMultiSelectViewModel(groups.SelectMany(group => group.ChildrenLeafNodesMarkupOnly.Cast<IAnnotationMeasureCountModel>()), this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel), this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, false, !isTempDocument);
                }

                // The catch-all for mixed selections. The same list is passed as both of the first
                // two arguments.
                return new MultiSelectAnnotationDynamicPropertiesToolbar(markups, markups, this._textStyleModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals);
            }
        }

        // Next check other workspaces, like web documents.
        if (BuildWorkspaceActiveTabToolbar(activeObject) is { } workspaceToolbar)
        {
            // Reached for non-markup objects, for interactions without a toolbar, and for a single
            // markup that produced no toolbar.
            return workspaceToolbar;
        }

        return new DefaultDynamicPropertiesToolbar();
    }

    /// <summary>
    /// Checks non-grouped workspaces for active toolbars like web or studio
    /// </summary>
    private IDynamicPropertiesToolbar BuildWorkspaceActiveTabToolbar(object activeObject)
    {
        // The checks run in order, so an object that matches more than one context type gets the
        // first matching toolbar.
        if (activeObject is IWebContextModel activeContext)
        {
            return new WebDynamicPropertiesToolbar(activeContext);
        }
        else if (activeObject is IProjectDashboardContext documentContext)
        {
            return new StudioProjectDashboardDynamicPropertiesToolbar(documentContext.ViewModel);
        }
        else if (activeObject is IDocumentContextModel docContext)
        {
            // Session and project documents get their Studio toolbars. Any other document model,
            // including a null one, falls to the PDF toolbar.
            return docContext.DocumentModel switch
            {
                IStudioSessionDocumentModel session => new StudioSessionDocumentDynamicPropertiesToolbar(session),
                IStudioProjectDocumentModel project => new StudioProjectDocumentDynamicPropertiesToolbar(project, this._revuContext),
                _ => new LocalOrNetworkPDFDynamicPropertiesToolbar(docContext.DocumentModel, this._revuContext)
            };
        }

        // Null lets Create finish with the default toolbar.
        return null;
    }

    /// <summary>
    /// Builds the toolbar for one selected markup by switching on its AnnotationType. It returns
    /// null when the markup's document cannot be found or the type has no case. Each case casts
    /// with as, so the cast yields null if the type value and the model's interface disagree.
    /// </summary>
    private IDynamicPropertiesToolbar BuildSingleAnnotationToolbar(IAnnotationModel annotation)
    {
        IDocumentModel documentModel = this._documentLocator.Find(annotation);
        if (documentModel is null)
        {
            return null;
        }

        // True whenever the owning document is not the active one. With no active document
        // context, the ?. gives null, so a found document counts as hyperlinked.
        bool isHyperlinkedFile = documentModel != this._revuContext.ActiveDocumentContextModel?.DocumentModel;
        // The markup's own entitlement is only asked for when it lives in the active document;
        // markups in other documents are never offered to the toolchest.
        bool isEntitledToToolchest = !isHyperlinkedFile && annotation.IsEntitledToAddToToolchest();
        return annotation.AnnotationType switch
        {
            AnnotationTypeEnum.Angle => new AngleMeasurementAnnotationDynamicPropertiesToolbar(annotation as IAnnotationMeasureAngleModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Arc => new ArcAnnotationDynamicPropertiesToolbar(annotation as IAnnotationArcModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Area => new AreaMeasurementAnnotationDynamicPropertiesToolbar(annotation as IAnnotationMeasureAreaModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Arrow => new ArrowAnnotationDynamicPropertiesToolbar(annotation as IAnnotationArrowModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Attachment => new AttachmentAnnotationDynamicPropertiesToolbar(annotation as IAnnotationFileAttachmentModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Callout => new CalloutAnnotationDynamicPropertiesToolbar(annotation as IAnnotationCalloutModel, this._textStyleModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Circle => new CircleAnnotationDynamicPropertiesToolbar(annotation as IAnnotationCircleModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Cloud => new CloudAnnotationDynamicPropertiesToolbar(annotation as IAnnotationCloudModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Count => new CountAnnotationDynamicPropertiesToolbar(new[] { annotation as IAnnotationMeasureCountModel }, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Diameter => new DiameterMeasurementAnnotationDynamicPropertiesToolbar(annotation as IAnnotationMeasureDiameterModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Dimension => new DimensionAnnotationDynamicPropertiesToolbar(annotation as IAnnotationDimensionModel, this._textStyleModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Hyperlink => new HyperlinkAnnotationDynamicPropertiesToolbar(annotation as IAnnotationHyperlinkModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, !isHyperlinkedFile),
            AnnotationTypeEnum.Image => new ImageAnnotationDynamicPropertiesToolbar(annotation as IAnnotationBBImageModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Ink => new InkAnnotationDynamicPropertiesToolbar(annotation as IAnnotationInkModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Legend => new LegendAnnotationDynamicPropertisToolbar(annotation as IAnnotationLegendModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Length => new LengthMeasurementAnnotationDynamicPropertiesToolbar(annotation as IAnnotationMeasureLengthModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Line => new LineAnnotationDynamicPropertiesToolbar(annotation as IAnnotationLineModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Note => new NoteAnnotationDynamicPropertiesToolbar(annotation as IAnnotationNoteModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Perimeter => new PerimeterMeasurementAnnotationDynamicPropertiesToolbar(annotation as IAnnotationMeasurePerimeterModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Polygon => new PolygonAnnotationDynamicPropertiesToolbar(annotation as IAnnotationPolygonModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Polylength => new PolylengthMeasurementAnnotationDynamicPropertiesToolbar(annotation as IAnnotationMeasurePolylengthModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Polyline => new PolylineAnnotationDynamicPropertiesToolbar(annotation as IAnnotationPolylineModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Radius => new RadiusMeasurementAnnotationDynamicPropertiesToolbar(annotation as IAnnotationMeasureRadiusModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Rectangle => new SquareAnnotationDynamicPropertiesToolbar(annotation as IAnnotationSquareModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.SketchToScaleEllipse => new EllipseSketchAnnotationDynamicPropertiesToolbar(annotation as IAnnotationSketchEllipseModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.SketchToScalePolygon => new PolygonSketchAnnotationDynamicPropertiesToolbar(annotation as IAnnotationSketchPolygonModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.SketchToScalePolyline => new PolylineSketchAnnotationDynamicPropertiesToolbar(annotation as IAnnotationSketchPolylineModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.SketchToScaleRectangle => new RectangleSketchAnnotationDynamicPropertiesToolbar(annotation as IAnnotationSketchRectangleModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Snapshot => new SnapshotAnnotationDynamicPropertiesToolbar(annotation as IAnnotationSnapshotModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Group => BuildGroupAnnotationToolbar(annotation as IAnnotationGroupModel, documentModel, isHyperlinkedFile),
            AnnotationTypeEnum.Stamp => new StampAnnotationDynamicPropertiesToolbar(annotation as IAnnotationStampModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.TextBox => new TextBoxAnnotationDynamicPropertiesToolbar(annotation as IAnnotationTextBoxModel, this._textStyleModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.TextHighlight => new HighlightTextDynamicPropertiesToolbar(annotation as IAnnotationHighlightModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Typewriter => new TypeWriterAnnotationDynamicPropertiesToolbar(annotation as IAnnotationTypeWriterModel, this._textStyleModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Volume => new VolumeMeasurementAnnotationDynamicPropertiesToolbar(annotation as IAnnotationMeasureVolumeModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isHyperlinkedFile),
            AnnotationTypeEnum.Flag => new FlagAnnotationDynamicPropertiesToolbar(annotation as IAnnotationFlagModel, this._textStyleModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, documentModel.TransactionManager, isEntitledToToolchest, !isHyperlinkedFile),
            _ => null,
        };
    }

    /// <summary>
    /// Create the appropriate toolbar based on a group annotation's markup children.
    /// </summary>
    /// <param name="groupAnnotation">The group annotation model to build toolbar from</param>
    /// <param name="sourceDocument">source document from the group annotation</param>
    /// <param name="isTempDocument">Identifies if it is a hyberlinked document or not</param>
    /// <returns>Returns a toolbar object if successfully built, otherwise returns null</returns>
    private IDynamicPropertiesToolbar BuildGroupAnnotationToolbar(IAnnotationGroupModel groupAnnotation, IDocumentModel sourceDocument, bool isTempDocument)
    {
        // The group's leaf markups are copied into a list because the count and cloud-plus helpers
        // take an IList.
        var childrenMarkups = groupAnnotation.ChildrenLeafNodesMarkupOnly.OfType<IAnnotationModel>().ToList();

        // A group whose leaves are all counts, with exactly one group parent among them, is shown
        // with the count toolbar rather than the group toolbar.
        if (BuildCountDynamicPropertiesToolbar(childrenMarkups, out CountAnnotationDynamicPropertiesToolbar countToolbar))
        {
            return countToolbar;
        }

        // A group whose two leaves form a cloud-plus callout and polygon pair gets the combined
        // cloud-plus toolbar.
        if (BuildCloudPlusDynamicPropertiesToolbar(childrenMarkups, out CloudPlusDynamicPropertiesToolbar cloudToolbar))
        {
            return cloudToolbar;
        }

        // Every leaf must be entitled. An empty group passes All, so its entitlement depends only
        // on whether the group is in the active document.
        var isEntitledToToolchest = !isTempDocument && childrenMarkups.All(c => c.IsEntitledToAddToToolchest());
        return new GroupAnnotationDynamicPropertiesToolbar(groupAnnotation, this._textStyleModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, sourceDocument, this._measurementTotals, isEntitledToToolchest, !isTempDocument);
    }

    /// <summary>
    /// Tests the group children to see if they are all belong to the Count class
    /// </summary>
    /// <param name="group">The group annotation that is being tested</param>
    /// <returns>True if all group children are counts class</returns>
    private bool IsGroupMarkupACount(IAnnotationGroupModel group)
    {
        // Compares only the leaf markup children's types. A group with no such children returns
        // true.
        return group.ChildrenLeafNodesMarkupOnly.All(x => x.AnnotationType == AnnotationTypeEnum.Count);
    }

    /// <summary>
    /// Returns true and sets the toolbar only when every markup is a count and exactly one of them
    /// is a group parent. An empty list fails the second test, because zero parents is not one.
    /// </summary>
    private bool BuildCountDynamicPropertiesToolbar(IList<IAnnotationModel> markups, out CountAnnotationDynamicPropertiesToolbar toolbar)
    {
        toolbar = null;

        // If any of the markups are not counts don't create this toolbar.
        if (markups.Any(markup => markup.AnnotationType != AnnotationTypeEnum.Count))
        {
            return false;
        }

        var countMarkups = markups.Cast<IAnnotationMeasureCountModel>();
        // For example, three counts with one group parent pass. Three counts with no parent, or
        // with two parents, return false.
        if (countMarkups.Count(x => x.IsGroupParent) != 1)
        {
            return false;
        }

        // The first count decides the source document for the whole set.
        var documentModel = this._documentLocator.Find(countMarkups.First());
        // Unlike the single-markup path, a document that cannot be found is treated as not
        // temporary, and the null document is passed on to the toolbar.
        var isTempDocument = documentModel != this._revuContext.ActiveDocumentContextModel.DocumentModel && documentModel != null;
        var isEntitledToToolchest = !isTempDocument && markups.All(c => c.IsEntitledToAddToToolchest());
        toolbar = new CountAnnotationDynamicPropertiesToolbar(countMarkups, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, this._measurementTotals, isEntitledToToolchest, !isTempDocument);
        return true;
    }

    /// <summary>
    /// Returns true only for a two-markup selection made of one cloud-plus callout and one
    /// cloud-plus polygon.
    /// </summary>
    private bool BuildCloudPlusDynamicPropertiesToolbar(IList<IAnnotationModel> markups, out CloudPlusDynamicPropertiesToolbar toolbar)
    {
        toolbar = null;

        // Any other size is rejected before the type searches, so three markups, even if they
        // include a valid pair, never get this toolbar.
        if (markups.Count != 2)
        {
            return false;
        }

        IAnnotationCloudPlusCalloutModel callout = markups.FirstOrDefault(x => x is IAnnotationCloudPlusCalloutModel) as IAnnotationCloudPlusCalloutModel;
        IAnnotationCloudPlusPolygonModel cloud = markups.FirstOrDefault(x => x is IAnnotationCloudPlusPolygonModel) as IAnnotationCloudPlusPolygonModel;
        // Two callouts or two polygons leave one of these null and fail here.
        if (callout is null || cloud is null)
        {
            return false;
        }

        // Callout can have no partner and cloud may have no partner
        // However if they are partnered, it should be partener eachother
        if (!(callout.Partner == cloud || callout.Partner is null && cloud.Partner is null))
        {
            return false;
        }

        // The callout's document stands for both markups. As in the count helper, a null document
        // is treated as not temporary.
        var documentModel = this._documentLocator.Find(callout);
        var isTempDocument = documentModel != this._revuContext.ActiveDocumentContextModel.DocumentModel && documentModel != null;
        var isEntitledToToolchest = !isTempDocument && markups.All(c => c.IsEntitledToAddToToolchest());
        // Both toolchest entitlement and the editable flag require the pair to be in the active
        // document, and entitlement also requires both markups to be entitled.
        toolbar = new CloudPlusDynamicPropertiesToolbar(callout, cloud, this._textStyleModel, this._revuContext.ActiveDocumentContextModel.DocumentModel, this._batchManager, documentModel, isEntitledToToolchest, !isTempDocument);
        return true;
    }

    /// <summary>
    /// Needs to take an interaction and return the appropriate toolbar
    /// </summary>
    private IDynamicPropertiesToolbar BuildInteractionToolbar(IInteraction interaction)
    {
        // The static string.Equals is an ordinal, case-sensitive comparison, and it accepts a null
        // key without throwing. The polygon and ellipse cutout interactions share one toolbar,
        // which is built over the interaction manager.
        if (string.Equals(interaction.Key, InteractionKeys.MeasurePolygonCutout) || string.Equals(interaction.Key, InteractionKeys.MeasureEllipseCutout))
        {
            return new CutoutDynamicPropertiesToolbar(this._interactionManager);
        }

        if (string.Equals(interaction.Key, InteractionKeys.EraseInk))
        {
            // The erase-ink interaction gets its own toolbar, which is built with no dependencies.
            return new EraserDynamicPropertiesToolbar();
        }

        // Null tells Create to continue with the selection and workspace checks for this object.
        return null;
    }
}
