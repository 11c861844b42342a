/*
 * Supplies the dark-theme icon set through IImages: every member is a read-only getter that
 * returns one bitmap from the assembly's resources, so code holding an IImages can draw icons
 * without knowing resource names. The getters are expression-bodied, so each read runs its
 * resource accessor again; the class keeps no fields and no constructor, and the getters can be
 * called in any order. The image comes from the resource name on the right-hand side, not from the
 * property name. Several getters share one resource, so editing that image changes every getter
 * that reads it. All but StudioThreatDetection use compile-time resource accessors; that one is
 * looked up by a string at run time.
 */
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Properties;
using System.Drawing;

namespace Mirilix.Windows.UI.Themes
{
    /// <summary>
    /// Provides image resources for the dark theme.
    /// </summary>
    public class DarkImages : IImages
    {
        /// <summary>
        /// Nothing here caches or reuses a Bitmap between reads, and nothing in this class promises
        /// that two reads return the same object. A caller that needs one image across several
        /// paints or comparisons should keep the reference it got rather than reading the property
        /// again.
        /// </summary>
        public Bitmap Transparent => Resources.transparent;
        /// <summary>
        /// From here on the property name and the resource name often differ, as here where Columns
        /// reads markups_list_columns_dark. To find which image a getter shows, search for the
        /// resource name on the right, not for the property.
        /// </summary>
        public Bitmap Columns => Resources.markups_list_columns_dark;
        public Bitmap Actions => Resources.action_dark;
        /// <summary>
        /// CheckMark (capital M) reads checkmark_dark, as does Checkmark further down. C#
        /// identifiers are case-sensitive, so the two getters are separate members that happen to
        /// return the same resource.
        /// </summary>
        public Bitmap CheckMark => Resources.checkmark_dark;
        public Bitmap Dot => Resources.dot_dark;
        /// <summary>
        /// DownArrow and Chevron both read chevron_down_dark, so a new image under that resource
        /// name changes both.
        /// </summary>
        public Bitmap DownArrow => Resources.chevron_down_dark;
        public Bitmap UpArrow => Resources.chevron_up_dark;
        public Bitmap LeftArrow => Resources.chevron_left_dark;
        public Bitmap RightArrow => Resources.chevron_right_dark;
        /// <summary>
        /// The numeric spinner arrows read the chevron_small resources, which are separate entries
        /// from the chevron resources used by UpArrow and DownArrow. Changing the plain chevrons
        /// leaves these untouched, and the reverse.
        /// </summary>
        public Bitmap NumericUpArrow => Resources.chevron_small_up_dark;
        public Bitmap NumericDownArrow => Resources.chevron_small_down_dark;
        /// <summary>
        /// Delete and CloseWindow both read delete_close_cancel_dark. Giving the window close
        /// button its own image means pointing CloseWindow at a new resource, because editing this
        /// resource also changes Delete.
        /// </summary>
        public Bitmap Delete => Resources.delete_close_cancel_dark;
        /// <summary>
        /// Trash and DiscardChanges both read trash_dark.
        /// </summary>
        public Bitmap Trash => Resources.trash_dark;
        public Bitmap Settings => Resources.settings_dark;
        public Bitmap Preferences => Resources.preferences_dark;
        public Bitmap Add => Resources.add_dark;
        /// <summary>
        /// AddFolder reads a resource with a pdf_package prefix, while Add just above reads
        /// add_dark. The two are separate resources.
        /// </summary>
        public Bitmap AddFolder => Resources.pdf_package_add_folder_dark;
        /// <summary>
        /// Pin and Pinned read separate file_access resources. Unpin, near the end, reads a third,
        /// so all three states can differ.
        /// </summary>
        public Bitmap Pin => Resources.file_access_pin_dark;
        public Bitmap Pinned => Resources.file_access_pinned_dark;
        public Bitmap Expand => Resources.expand_dark;
        public Bitmap Collapse => Resources.collapse_dark;
        /// <summary>
        /// The window caption getters read maximize_dark, restore_dark and minus_minimize_dark.
        /// CloseWindow reuses the delete resource, as noted above.
        /// </summary>
        public Bitmap MaximizeWindow => Resources.maximize_dark;
        public Bitmap RestoreWindow => Resources.restore_dark;
        public Bitmap MinimizeWindow => Resources.minus_minimize_dark;
        public Bitmap CloseWindow => Resources.delete_close_cancel_dark;
        public Bitmap ExtendPanelLeft => Resources.extend_panel_left_dark;
        public Bitmap ExtendPanelRight => Resources.extend_panel_right_dark;
        public Bitmap Hyperlink => Resources.hyperlink_dark;
        public Bitmap AddHyperLink => Resources.hyperlink_add_dark;
        public Bitmap AddPlaces => Resources.place_add_dark;
        public Bitmap Filter => Resources.filter_dark;
        /// <summary>
        /// FilterSettings reads a resource whose name ends in _2x, with a capital F, unlike its
        /// neighbours. A generated resource accessor must be written exactly as declared, suffix
        /// and capitals included, or the build fails.
        /// </summary>
        public Bitmap FilterSettings => Resources.FilterSettings_dark_2x;
        public Bitmap MultipleMarkups => Resources.studio_chat_multiple_markups_dark;
        public Bitmap MarkupGroup => Resources.markups_list_markups_group_dark;
        public Bitmap Snapshot => Resources.snapshot_dark;
        public Bitmap SnapshotContent => Resources.snapshot_content_dark;
        public Bitmap MeasureArea => Resources.measure_area_dark;
        public Bitmap HideMarkups => Resources.hide_markups_dark;
        public Bitmap SelectText => Resources.select_text_dark;
        /// <summary>
        /// Flag reads flag_dark. FlagLink reads flag_hyperlink_dark, and AddFlag and DeleteFlag
        /// near the end read flag_add_dark and flag_delete_dark, so each flag state has its own
        /// resource.
        /// </summary>
        public Bitmap Flag => Resources.flag_dark;
        /// <summary>
        /// The align and distribute getters each read their own align_ or distribute_ resource,
        /// with no sharing in this run. FlipHorizontally sits among them but reads
        /// flip_horizontally_dark.
        /// </summary>
        public Bitmap AlignBottom => Resources.align_bottom_dark;
        public Bitmap FlipHorizontally => Resources.flip_horizontally_dark;
        public Bitmap AlignLeft => Resources.align_left_dark;
        public Bitmap AlignCenter => Resources.align_center_dark;
        public Bitmap AlignRight => Resources.align_right_dark;
        public Bitmap AlignTop => Resources.align_top_dark;
        public Bitmap AlignMiddle => Resources.align_middle_dark;
        public Bitmap AlignWidth => Resources.align_width_dark;
        public Bitmap AlignHeight => Resources.align_height_dark;
        public Bitmap AlignSize => Resources.align_size_dark;
        /// <summary>
        /// AlignCenterMarkup reads align_center_in_document_dark, a separate resource from
        /// align_center_dark used by AlignCenter two lines above.
        /// </summary>
        public Bitmap AlignCenterMarkup => Resources.align_center_in_document_dark;
        public Bitmap DistributeHorizontally => Resources.distribute_horizontally_dark;
        public Bitmap DistribuateVertically => Resources.distribute_vertically_dark;
        public Bitmap FlipVertically => Resources.flip_vertically_dark;
        /// <summary>
        /// The three control-point getters read control_point_add, control_point_subtract and
        /// control_point_convert resources, one for each.
        /// </summary>
        public Bitmap PointAdd => Resources.control_point_add_dark;
        public Bitmap PointSubtract => Resources.control_point_subtract_dark;
        public Bitmap PointConvert => Resources.control_point_convert_dark;
        public Bitmap Arc => Resources.arc_dark;
        public Bitmap CropImage => Resources.crop_image_dark;
        public Bitmap Eraser => Resources.eraser_dark;
        public Bitmap LeaderAdd => Resources.leader_add_dark;
        public Bitmap LeaderDelete => Resources.leader_delete_dark;
        public Bitmap BringToFront => Resources.arrange_bring_to_front_dark;
        public Bitmap BringForward => Resources.arrange_bring_forward_dark;
        public Bitmap SendToBack => Resources.arrange_send_to_back_dark;
        public Bitmap SendBackward => Resources.arrange_send_backward_dark;
        public Bitmap Callout => Resources.callout_dark;
        public Bitmap Cloud => Resources.cloud_dark;
        public Bitmap CloudPlus => Resources.cloud_plus_dark;
        public Bitmap FlagLink => Resources.flag_hyperlink_dark;
        public Bitmap Ellipse => Resources.ellipse_dark;
        public Bitmap Flatten => Resources.flatten_dark;
        public Bitmap Unflatten => Resources.unflatten_dark;
        public Bitmap FormatPainter => Resources.format_painter_dark;
        /// <summary>
        /// Highlight reads highlighter_dark. TextHighlight, further down, reads
        /// search_text_highlight_dark, and MakeHighlight reads make_highlight_dark. These are three
        /// distinct resources.
        /// </summary>
        public Bitmap Highlight => Resources.highlighter_dark;
        /// <summary>
        /// AnnotationImage reads the plain image_dark resource.
        /// </summary>
        public Bitmap AnnotationImage => Resources.image_dark;
        public Bitmap Line => Resources.line_dark;
        public Bitmap Note => Resources.note_dark;
        public Bitmap Pen => Resources.pen_dark;
        public Bitmap Polygon => Resources.polygon_dark;
        /// <summary>
        /// The four sketch-to-scale getters read their own sketch_scale resources, separate from
        /// the plain Rectangle, Ellipse, Polyline and Polygon getters. Changing one shape image
        /// does not change its scaled twin.
        /// </summary>
        public Bitmap RectangleSketchToScale => Resources.rectangle_sketch_scale_dark;
        public Bitmap EllipseSketchToScale => Resources.ellipse_sketch_scale_dark;
        public Bitmap PolylineSketchToScale => Resources.polyline_sketch_scale_dark;
        public Bitmap PolygonSketchToScale => Resources.polygon_sketch_scale_dark;
        public Bitmap Polyline => Resources.polyline_dark;
        public Bitmap Rectangle => Resources.rectangle_dark;
        public Bitmap ReviewText => Resources.advanced_text_review_text_dark;
        public Bitmap Stamp => Resources.stamp_dark;
        public Bitmap Typewriter => Resources.typewriter_dark;
        /// <summary>
        /// Measure reads measure_tool_dark and Calibrate reads measure_calibrate_dark. Most of the
        /// measurement getters that follow read a resource named measure_ plus the tool.
        /// </summary>
        public Bitmap Measure => Resources.measure_tool_dark;
        public Bitmap Calibrate => Resources.measure_calibrate_dark;
        public Bitmap MeasureLength => Resources.measure_length_dark;
        public Bitmap MeasurePerimeter => Resources.measure_perimeter_dark;
        public Bitmap MeasurePolylength => Resources.measure_polylength_dark;
        public Bitmap MeasureDiameter => Resources.measure_diameter_dark;
        public Bitmap MeasureAngle => Resources.measure_angle_dark;
        /// <summary>
        /// MeasureRadius and MeasureCenterRadius both read measure_center_radius_dark.
        /// Measure3PointRadius reads its own resource in between.
        /// </summary>
        public Bitmap MeasureRadius => Resources.measure_center_radius_dark;
        public Bitmap Measure3PointRadius => Resources.measure_3_point_radius_dark;
        public Bitmap MeasureCenterRadius => Resources.measure_center_radius_dark;
        public Bitmap MeasureVolume => Resources.measure_volume_dark;
        public Bitmap MeasureCount => Resources.measure_count_dark;
        /// <summary>
        /// The cutout getters read measure_cutout resources, though their property names lack the
        /// Measure prefix.
        /// </summary>
        public Bitmap CutoutPolygon => Resources.measure_cutout_polygon_dark;
        public Bitmap CutoutEllipse => Resources.measure_cutout_ellipse_dark;
        /// <summary>
        /// LineDimension reads dimension_dark.
        /// </summary>
        public Bitmap LineDimension => Resources.dimension_dark;
        public Bitmap Capture => Resources.capture_dark;
        public Bitmap TextBox => Resources.text_box_dark;
        public Bitmap Arrow => Resources.arrow_dark;
        public Bitmap Bold => Resources.bold_dark;
        public Bitmap Italic => Resources.italic_dark;
        /// <summary>
        /// Play and Pause are also returned by CapturePlay and CapturePause near the end, which
        /// read the same play_dark and pause_dark resources.
        /// </summary>
        public Bitmap Play => Resources.play_dark;
        public Bitmap Pause => Resources.pause_dark;
        /// <summary>
        /// Generated resource accessors whose names would start with a digit carry a leading
        /// underscore, because a C# identifier cannot begin with a digit. So a resource named
        /// 3d_views_dark is reached as _3d_views_dark. The _3D properties use the same device for
        /// their own names.
        /// </summary>
        public Bitmap DefaultView => Resources._3d_views_dark;
        public Bitmap _3DRotate => Resources._3d_rotate_dark;
        public Bitmap _3DSpin => Resources._3d_spin_dark;
        public Bitmap _3DPan => Resources._3d_pan_dark;
        public Bitmap _3DZoom => Resources._3d_zoom_dark;
        public Bitmap _3DCamera => Resources._3d_camera_dark;
        public Bitmap _3DSelect => Resources._3d_select_dark;
        public Bitmap _3DPerspective => Resources._3d_perspective_dark;
        /// <summary>
        /// _3DOrthographic reads the _3d_isometric_dark resource; no resource named orthographic is
        /// used.
        /// </summary>
        public Bitmap _3DOrthographic => Resources._3d_isometric_dark;
        public Bitmap _3DRenderMode => Resources._3d_render_mode_dark;
        public Bitmap _3DLighting => Resources._3d_lighting_dark;
        public Bitmap _3DCrossSectionOn => Resources._3d_cross_section_on_dark;
        public Bitmap _3DCrossSectionOff => Resources._3d_cross_section_off_dark;
        /// <summary>
        /// The section-box getters read resources named selection_box, so a search for
        /// "section_box" will not find them.
        /// </summary>
        public Bitmap _3DSectionBoxOn => Resources._3d_selection_box_on_dark;
        public Bitmap _3DSectionBoxOff => Resources._3d_selection_box_off_dark;
        public Bitmap _3DTransformerOn => Resources._3d_transformer_on_dark;
        public Bitmap _3DTransformerOff => Resources._3d_transformer_off_dark;
        /// <summary>
        /// The five eraser size and mode getters each read their own eraser_ resource, separate
        /// from Eraser above.
        /// </summary>
        public Bitmap EraserSmall => Resources.eraser_small_dark;
        public Bitmap EraserMedium => Resources.eraser_medium_dark;
        public Bitmap EraserLarge => Resources.eraser_large_dark;
        public Bitmap EraserSpecial => Resources.eraser_special_dark;
        public Bitmap EraserDelete => Resources.eraser_delete_dark;
        /// <summary>
        /// SpacesLogo and Spaces both read spaces_dark.
        /// </summary>
        public Bitmap SpacesLogo => Resources.spaces_dark;
        public Bitmap SpacesAdd => Resources.spaces_add_dark;
        public Bitmap SpacesEdit => Resources.spaces_edit_dark;
        public Bitmap SpacesHighlight => Resources.spaces_highlight_dark;
        public Bitmap BookmarksAdd => Resources.bookmarks_add_dark;
        public Bitmap BookmarksAudit => Resources.bookmarks_audit_dark;
        public Bitmap BookmarksCreate => Resources.bookmarks_create_dark;
        public Bitmap BookmarksExport => Resources.bookmarks_export_dark;
        public Bitmap BookmarksRemove => Resources.bookmarks_remove_dark;
        public Bitmap BookmarksSave => Resources.bookmarks_save_dark;
        /// <summary>
        /// ThumbnailsShowPage and ThumbnailsCreatePage read different page_label resources.
        /// ThumbnailsCreatePageLabels, further down, reads the same resource as
        /// ThumbnailsCreatePage.
        /// </summary>
        public Bitmap ThumbnailsShowPage => Resources.thumbnails_show_page_label_dark;
        public Bitmap ThumbnailsCreatePage => Resources.thumbnails_create_page_label_dark;
        /// <summary>
        /// The thumbnail size getters read decrease_size_dark and increase_size_dark, which have no
        /// thumbnails prefix.
        /// </summary>
        public Bitmap ThumbnailsDecSize => Resources.decrease_size_dark;
        public Bitmap ThumbnailsIncrSize => Resources.increase_size_dark;
        public Bitmap SearchCheck => Resources.search_check_dark;
        public Bitmap SearchUncheck => Resources.search_uncheck_dark;
        public Bitmap SearchAndReplace => Resources.search_and_replace_dark;
        public Bitmap SearchVisual => Resources.search_visual_dark;
        public Bitmap SearchText => Resources.search_text_dark;
        public Bitmap LayeredPDF => Resources.layered_pdf_dark;
        public Bitmap LayersSaveConfig => Resources.layers_save_dark;
        public Bitmap LayersAddConfig => Resources.layers_add_config_dark;
        public Bitmap LayersDeleteConfig => Resources.layers_delete_config_dark;
        public Bitmap LayersAdd => Resources.layers_add_dark;
        public Bitmap LayersCreate => Resources.layers_create_dark;
        public Bitmap LayersDelete => Resources.layers_delete_dark;
        /// <summary>
        /// LayerLock and Lock both read lock_dark. LockBlue and LockRed read their own coloured
        /// lock resources, and Unlock reads unlock_dark.
        /// </summary>
        public Bitmap LayerLock => Resources.lock_dark;
        public Bitmap LayerShow => Resources.show_dark;
        public Bitmap LayerMarkup => Resources.layers_markup_layer_dark;
        /// <summary>
        /// LayerShowGray reads its own show_50_opacity_dark resource, so it does not depend on
        /// LayerShow's image.
        /// </summary>
        public Bitmap LayerShowGray => Resources.show_50_opacity_dark;
        public Bitmap Pointer => Resources.pointer_dark;
        public Bitmap DisableLineWidths => Resources.disable_line_weight_dark;
        public Bitmap Crop => Resources.crop_dark;
        public Bitmap Edit => Resources.edit_dark;
        public Bitmap Cut => Resources.cut_dark;
        public Bitmap Copy => Resources.copy_dark;
        public Bitmap Paste => Resources.paste_dark;
        /// <summary>
        /// The resource accessor here is Offset_dark, with a capital O. Generated accessors are
        /// case-sensitive, so it must stay written that way.
        /// </summary>
        public Bitmap Offset => Resources.Offset_dark;
        public Bitmap PasteInPlace => Resources.paste_in_place_dark;
        public Bitmap Redo => Resources.redo_dark;
        public Bitmap Undo => Resources.undo_dark;
        public Bitmap EditText => Resources.edit_text_dark;
        public Bitmap EraseContent => Resources.erase_content_dark;
        public Bitmap CutContent => Resources.cut_content_dark;
        public Bitmap Lasso => Resources.lasso_dark;
        public Bitmap Spelling => Resources.spell_check_dark;
        /// <summary>
        /// ApplyRedaction and Redact read redaction_apply_dark and redaction_mark_dark
        /// respectively.
        /// </summary>
        public Bitmap ApplyRedaction => Resources.redaction_apply_dark;
        public Bitmap Redact => Resources.redaction_mark_dark;
        /// <summary>
        /// RoomExtraction and DynamicFill both read dynamic_fill_dark.
        /// </summary>
        public Bitmap RoomExtraction => Resources.dynamic_fill_dark;
        public Bitmap CompareDocuments => Resources.compare_documents_dark;
        public Bitmap HeadersFooters => Resources.headers_and_footers_dark;
        public Bitmap OverlayPages => Resources.overlay_pages_dark;
        public Bitmap RotatePages => Resources.pages_rotate_pages_dark;
        public Bitmap Lock => Resources.lock_dark;
        public Bitmap LockBlue => Resources.lock_blue_dark;
        public Bitmap ColorProcessing => Resources.color_processing_dark;
        public Bitmap DeletePages => Resources.pages_delete_pages_dark;
        public Bitmap Deskew => Resources.deskew_dark;
        /// <summary>
        /// The DMS getters each read their own dms_ resource. None of them shares with the plain
        /// Open and Save getters further down.
        /// </summary>
        public Bitmap DMSCheckIn => Resources.dms_check_in_dark;
        public Bitmap DMSCheckOut => Resources.dms_check_out_dark;
        public Bitmap DMSCheckOutUndo => Resources.dms_check_out_undo_dark;
        public Bitmap DMSUpdateServerCopy => Resources.dms_update_server_copy_dark;
        public Bitmap DMSOpen => Resources.dms_open_dark;
        public Bitmap DMSSave => Resources.dms_save_dark;
        public Bitmap ExtractPages => Resources.pages_extract_pages_dark;
        public Bitmap InsertBlankPage => Resources.pages_insert_blank_page_dark;
        public Bitmap InsertPages => Resources.pages_insert_pages_dark;
        /// <summary>
        /// NewFile reads blank_pdf_dark.
        /// </summary>
        public Bitmap NewFile => Resources.blank_pdf_dark;
        public Bitmap NumberPages => Resources.pages_number_pages_dark;
        public Bitmap PageSetup => Resources.page_setup_dark;
        public Bitmap DocumentProperties => Resources.document_properties_dark;
        public Bitmap ReplacePages => Resources.pages_replace_pages_dark;
        public Bitmap RotateCounterClockwise => Resources.rotate_ccw_dark;
        public Bitmap RotateClockwise => Resources.rotate_cw_dark;
        public Bitmap Template => Resources.template_dark;
        public Bitmap TemplateSave => Resources.template_save_dark;
        public Bitmap TemplateDelete => Resources.template_delete_dark;
        public Bitmap TranslateMarkups => Resources.translate_markups_dark;
        public Bitmap ThumbnailsCreatePageLabels => Resources.thumbnails_create_page_label_dark;
        public Bitmap WebTab => Resources.webtab_dark;
        public Bitmap WebTabRefresh => Resources.webtab_refresh_dark;
        /// <summary>
        /// WebTabAddToFavorites reads webtab_favorites_dark.
        /// </summary>
        public Bitmap WebTabAddToFavorites => Resources.webtab_favorites_dark;
        public Bitmap OCR => Resources.ocr_dark;
        public Bitmap BatchOCR => Resources.ocr_batch_dark;
        public Bitmap Javascript => Resources.javascript_dark;
        public Bitmap Thumbnails => Resources.thumbnails_dark;
        public Bitmap Spaces => Resources.spaces_dark;
        public Bitmap Pan => Resources.pan_dark;
        public Bitmap NavBegin => Resources.nav_first_page_dark;
        public Bitmap NavEnd => Resources.nav_last_page_dark;
        public Bitmap NavNext => Resources.nav_next_page_dark;
        public Bitmap NavPrevious => Resources.nav_previous_page_dark;
        public Bitmap NavNextView => Resources.nav_next_view_dark;
        public Bitmap NavPreviousView => Resources.nav_previous_view_dark;
        public Bitmap ViewSideBySide => Resources.view_side_by_side_mode_dark;
        public Bitmap Zoom => Resources.zoom_dark;
        public Bitmap ZoomIn => Resources.zoom_in_dark;
        public Bitmap ZoomOut => Resources.zoom_out_dark;
        public Bitmap ShowGrid => Resources.show_grid_dark;
        public Bitmap SnapToGrid => Resources.snap_to_grid_dark;
        public Bitmap SnapToContent => Resources.snap_to_content_dark;
        public Bitmap SnapToMarkup => Resources.snap_to_markup_dark;
        public Bitmap ViewFullPage => Resources.view_full_page_dark;
        /// <summary>
        /// ViewScrollingPages reads view_continuous_mode_dark, while ViewScrollingPagesFitWidth
        /// reads view_continuous_dark. These names are easy to swap: the fit-width getter is the
        /// one without "mode".
        /// </summary>
        public Bitmap ViewScrollingPages => Resources.view_continuous_mode_dark;
        public Bitmap ViewScrollingPagesFitWidth => Resources.view_continuous_dark;
        public Bitmap ViewScrollingPagesSideBySide => Resources.view_continuous_side_by_side_mode_dark;
        public Bitmap ViewActual => Resources.view_actual_size_dark;
        public Bitmap ViewFitToPage => Resources.view_fit_page_dark;
        public Bitmap ViewFitWidth => Resources.view_fit_width_dark;
        public Bitmap ViewSingle => Resources.view_single_page_mode_dark;
        public Bitmap PresentationMode => Resources.view_presentation_dark;
        public Bitmap FullScreen => Resources.view_full_screen_dark;
        public Bitmap SynchronizeViews => Resources.sync_views_dark;
        public Bitmap SplitVertical => Resources.split_vertically_dark;
        public Bitmap SplitHorizontal => Resources.split_horizontally_dark;
        /// <summary>
        /// Unsplit reads split_delete_dark.
        /// </summary>
        public Bitmap Unsplit => Resources.split_delete_dark;
        public Bitmap ViewToggleRuler => Resources.rulers_dark;
        public Bitmap SetsAddFiles => Resources.sets_add_files_dark;
        public Bitmap SetsClose => Resources.sets_close_dark;
        /// <summary>
        /// SetsModifySingular reads sets_modify_dark.
        /// </summary>
        public Bitmap SetsModifySingular => Resources.sets_modify_dark;
        public Bitmap SetsNew => Resources.sets_new_dark;
        public Bitmap SetsOpen => Resources.sets_open_dark;
        public Bitmap SetsPrint => Resources.sets_print_dark;
        /// <summary>
        /// SetsPublish and SetsSaveAs both read sets_publish_dark, while SetsSave reads its own
        /// sets_save_dark.
        /// </summary>
        public Bitmap SetsPublish => Resources.sets_publish_dark;
        public Bitmap SetsSave => Resources.sets_save_dark;
        public Bitmap SetsSaveAs => Resources.sets_publish_dark;
        public Bitmap SetsToggleView => Resources.sets_toggle_view_dark;
        public Bitmap EditTags => Resources.tags_dark;
        public Bitmap DigitalSignatureValid => Resources.digital_signatures_valid_dark;
        public Bitmap DigitalSignatureAdd => Resources.digital_signatures_add_dark;
        public Bitmap Export => Resources.export_dark;
        public Bitmap FileAttachment => Resources.attachment_dark;
        /// <summary>
        /// _3DPlus reads _3d_add_dark.
        /// </summary>
        public Bitmap _3DPlus => Resources._3d_add_dark;
        /// <summary>
        /// ImportMarkups and Import both read import_dark.
        /// </summary>
        public Bitmap ImportMarkups => Resources.import_dark;
        public Bitmap MarkupReply => Resources.markups_list_reply_dark;
        public Bitmap TextHighlight => Resources.search_text_highlight_dark;
        public Bitmap TextInsert => Resources.advanced_text_insert_dark;
        public Bitmap TextUnderline => Resources.advanced_text_underline_dark;
        public Bitmap TextSquiggly => Resources.advanced_text_squiggly_dark;
        /// <summary>
        /// TextStrikeout reads advanced_text_strikethrough_dark. Several text-markup getters read
        /// advanced_text resources, while TextHighlight reads a search_text resource.
        /// </summary>
        public Bitmap TextStrikeout => Resources.advanced_text_strikethrough_dark;
        public Bitmap TextColor => Resources.text_color_dark;
        public Bitmap TextSuperscript => Resources.superscript_dark;
        public Bitmap TextSubscript => Resources.subscript_dark;
        public Bitmap TextAlignLeft => Resources.text_align_left_dark;
        public Bitmap TextAlignCenter => Resources.text_align_center_dark;
        public Bitmap TextAlignRight => Resources.text_align_right_dark;
        /// <summary>
        /// The vertical text-alignment getters carry VAlign in their names but read text_align_top,
        /// text_align_middle and text_align_bottom.
        /// </summary>
        public Bitmap TextVAlignTop => Resources.text_align_top_dark;
        public Bitmap TextVAlignMiddle => Resources.text_align_middle_dark;
        public Bitmap TextVAlignBottom => Resources.text_align_bottom_dark;
        public Bitmap Print => Resources.print_dark;
        public Bitmap ReduceFileSize => Resources.reduce_file_size_dark;
        /// <summary>
        /// BatchSummary and Summary both read summary_dark.
        /// </summary>
        public Bitmap BatchSummary => Resources.summary_dark;
        public Bitmap Summary => Resources.summary_dark;
        public Bitmap RevisionHistory => Resources.studio_versions_dark;
        public Bitmap OpenProjectCopy => Resources.studio_project_open_dark;
        /// <summary>
        /// EditOffline and StudioWorkOffline both read studio_go_offline_dark.
        /// </summary>
        public Bitmap EditOffline => Resources.studio_go_offline_dark;
        public Bitmap DiscardChanges => Resources.trash_dark;
        public Bitmap Import => Resources.import_dark;
        public Bitmap Email => Resources.email_dark;
        public Bitmap PDFPackage => Resources.pdf_package_dark;
        public Bitmap PDFA => Resources.pdfa_dark;
        public Bitmap PDFAWarning => Resources.pdfa_warning_dark;
        public Bitmap PDF => Resources.pdf_file_dark;
        public Bitmap Save => Resources.save_dark;
        public Bitmap SaveAll => Resources.save_all_dark;
        public Bitmap SaveAs => Resources.save_as_dark;
        public Bitmap SaveProfile => Resources.profile_save_dark;
        public Bitmap Open => Resources.open_dark;
        public Bitmap DigitalSignatureSign => Resources.digital_signatures_sign_dark;
        public Bitmap DigitalSignatureCertify => Resources.digital_signatures_certify_dark;
        public Bitmap DigitalSignatureValidChanged => Resources.digital_signatures_valid_changed_dark;
        /// <summary>
        /// The numbered unknown-signature resources do not follow the order of the getters.
        /// NotYetVerified reads unknown3, Unknown reads unknown2 and UnknownWithChanges reads
        /// unknown1. A change keyed on position or digit will pick the wrong image.
        /// </summary>
        public Bitmap DigitalSignatureNotYetVerified => Resources.digital_signatures_unknown3_dark;
        public Bitmap DigitalSignatureUnknown => Resources.digital_signatures_unknown2_dark;
        public Bitmap DigitalSignatureUnknownWithChanges => Resources.digital_signatures_unknown1_dark;
        public Bitmap DigitalSignatureInvalid => Resources.digital_signatures_invalid_dark;
        public Bitmap DigitalSignatureValidate => Resources.digital_signatures_validate_dark;
        public Bitmap Administrator => Resources.mirilix_administrator_dark;
        public Bitmap Search => Resources.search_dark;
        public Bitmap SearchNext => Resources.search_next_result_dark;
        public Bitmap SearchPrevious => Resources.search_previous_result_dark;
        public Bitmap SetsSearch => Resources.sets_search_dark;
        public Bitmap BFX => Resources.file_access_bfx_dark;
        public Bitmap Esc => Resources.tablet_esc_dark;
        public Bitmap Shift => Resources.tablet_shift_dark;
        public Bitmap ReuseMarkupTools => Resources.reuse_dark;
        public Bitmap Crosshair => Resources.crosshair_dark;
        public Bitmap Disconnected => Resources.disconnected_dark;
        public Bitmap Connected => Resources.connected_dark;
        public Bitmap Create => Resources.create_dark;
        public Bitmap CreateMultiple => Resources.create_multiple_dark;
        /// <summary>
        /// Binder reads combine_dark and Scan reads scanner_dark.
        /// </summary>
        public Bitmap Binder => Resources.combine_dark;
        public Bitmap Scan => Resources.scanner_dark;
        public Bitmap Revu => Resources.revu_dark;
        public Bitmap Script => Resources.scripting_dark;
        public Bitmap Forms => Resources.forms_dark;
        public Bitmap FormsButton => Resources.forms_button_dark;
        public Bitmap FormsTextField => Resources.forms_text_field_dark;
        public Bitmap FormsListBox => Resources.forms_list_box_dark;
        public Bitmap FormsComboBox => Resources.forms_combo_box_dark;
        public Bitmap FormsCheckBox => Resources.forms_check_box_dark;
        public Bitmap FormsRadioButton => Resources.forms_radio_button_dark;
        public Bitmap FormsDigitalSignature => Resources.forms_digital_signature_dark;
        public Bitmap FormsAutomator => Resources.forms_automatic_detection_dark;
        public Bitmap FormsAppearance => Resources.forms_appearance_dark;
        public Bitmap FormsCalculation => Resources.forms_calculation_dark;
        public Bitmap FormsPage => Resources.forms_page_dark;
        public Bitmap FormsRadioGroup => Resources.forms_radio_group_dark;
        public Bitmap Bookmarks => Resources.bookmarks_dark;
        public Bitmap Layers => Resources.layers_dark;
        public Bitmap MarkupsList => Resources.markups_list_dark;
        public Bitmap MarkupSummary => Resources.markups_list_summary_dark;
        /// <summary>
        /// _3DModelTree reads the bare _3d_dark resource.
        /// </summary>
        public Bitmap _3DModelTree => Resources._3d_dark;
        public Bitmap Signatures => Resources.digital_signatures_dark;
        public Bitmap Sets => Resources.sets_dark;
        public Bitmap MeasurementsTab => Resources.measurements_dark;
        public Bitmap ToolChest => Resources.tool_chest_dark;
        public Bitmap FileAccess => Resources.file_access_dark;
        public Bitmap Studio => Resources.studio_dark;
        public Bitmap Links => Resources.links_dark;
        public Bitmap Legends => Resources.legends_dark;
        public Bitmap Profile => Resources.profile_dark;
        public Bitmap DimmerOn => Resources.dimmer_on_dark;
        public Bitmap DimmerOff => Resources.dimmer_off_dark;
        /// <summary>
        /// Status reads markups_list_status_dark.
        /// </summary>
        public Bitmap Status => Resources.markups_list_status_dark;
        public Bitmap ColorLine => Resources.line_color_dark;
        public Bitmap ColorFill => Resources.fill_color_dark;
        public Bitmap HatchPattern => Resources.hatch_dark;
        public Bitmap Opacity => Resources.opacity_dark;
        public Bitmap LineStart => Resources.line_start_dark;
        public Bitmap LineEnd => Resources.line_end_dark;
        public Bitmap LineStyle => Resources.line_style_dark;
        public Bitmap LineWidth => Resources.line_width_dark;
        public Bitmap MakeHighlight => Resources.make_highlight_dark;
        public Bitmap LockRed => Resources.lock_red_dark;
        /// <summary>
        /// SortDate reads calendar_dark and SortHistory reads history_dark, while SortAlphabetical
        /// and Sort read sort_ resources.
        /// </summary>
        public Bitmap SortDate => Resources.calendar_dark;
        public Bitmap Folder => Resources.folder_dark;
        public Bitmap Frequency => Resources.frequency_dark;
        public Bitmap SortHistory => Resources.history_dark;
        public Bitmap SortAlphabetical => Resources.sort_alpha_dark;
        public Bitmap StudioRogue => Resources.studio_rogue_dark;
        public Bitmap StudioUserCheckedOut => Resources.studio_user_checked_out_dark;
        public Bitmap StudioSessionCreate => Resources.studio_session_create_dark;
        public Bitmap StudioProjectCreate => Resources.studio_project_create_dark;
        public Bitmap StudioJoin => Resources.studio_join_dark;
        public Bitmap StudioLeave => Resources.studio_leave_dark;
        public Bitmap StudioSessionFinalize => Resources.studio_session_finalize_dark;
        public Bitmap StudioSync => Resources.studio_sync_dark;
        public Bitmap StudioSessionSettings => Resources.studio_session_settings_dark;
        public Bitmap StudioProjectSettings => Resources.studio_project_settings_dark;
        public Bitmap StudioHome => Resources.studio_home_dark;
        public Bitmap StudioUploadFile => Resources.studio_upload_file_dark;
        /// <summary>
        /// StudioSessions and StudioSession both read studio_session_dark.
        /// </summary>
        public Bitmap StudioSessions => Resources.studio_session_dark;
        public Bitmap StudioProjects => Resources.studio_project_dark;
        public Bitmap StudioWorkOffline => Resources.studio_go_offline_dark;
        public Bitmap StudioWorkOnline => Resources.studio_go_online_dark;
        public Bitmap StudioSession => Resources.studio_session_dark;
        /// <summary>
        /// The session state getters read separate coloured and inactive resources, six in all
        /// counting StudioSession. Each colour and inactive combination has its own image rather
        /// than a tint applied here.
        /// </summary>
        public Bitmap StudioSessionOrange => Resources.studio_session_orange_dark;
        public Bitmap StudioSessionRed => Resources.studio_session_red_dark;
        public Bitmap StudioSessionInactive => Resources.studio_session_inactive_dark;
        public Bitmap StudioSessionInactiveOrange => Resources.studio_session_inactive_orange_dark;
        public Bitmap StudioSessionInactiveRed => Resources.studio_session_inactive_red_dark;
        public Bitmap StudioAttendee => Resources.studio_attendee_dark;
        public Bitmap StudioAttendeeFollow => Resources.studio_attendee_follow_dark;
        public Bitmap StudioAttendeeFilter => Resources.studio_attendee_filter_dark;
        public Bitmap StudioAttendeeAccess => Resources.studio_attendee_access_dark;
        public Bitmap StudioNotification => Resources.studio_notification_dark;
        public Bitmap StudioGroup => Resources.studio_groups_dark;
        public Bitmap StudioDrawings => Resources.studio_drawings_dark;
        public Bitmap Chat => Resources.studio_chat_dark;
        public Bitmap ToolChestSymbol => Resources.tool_chest_mode_symbol_dark;
        public Bitmap ToolChestDetail => Resources.tool_chest_detail_dark;
        public Bitmap ToolChestScale => Resources.tool_chest_scale_dark;
        public Bitmap MyTools => Resources.tool_chest_my_tools_dark;
        public Bitmap RecentTools => Resources.tool_chest_recent_tools_dark;
        public Bitmap ToolSet => Resources.tool_chest_tool_set_dark;
        public Bitmap ToolsAdd => Resources.tool_chest_add_tool_dark;
        public Bitmap TabClose => Resources.tab_close_dark;
        public Bitmap TabCloseHover => Resources.tab_close_hover_dark;
        /// <summary>
        /// Checkmark reads the same checkmark_dark as CheckMark near the top. Only the case of one
        /// letter tells the two members apart.
        /// </summary>
        public Bitmap Checkmark => Resources.checkmark_dark;
        public Bitmap Triangle => Resources.triangle_dark;
        public Bitmap Square => Resources.square_dark;
        public Bitmap Diamond => Resources.diamond_dark;
        public Bitmap Circle => Resources.circle_dark;
        public Bitmap CapturePause => Resources.pause_dark;
        public Bitmap CapturePlay => Resources.play_dark;
        /// <summary>
        /// The capture getters mix plain resources with resources ending in _2x. Each accessor must
        /// keep its suffix exactly as declared.
        /// </summary>
        public Bitmap CaptureVideo => Resources.capture_video_dark_2x;
        public Bitmap CaptureShutter => Resources.capture_shutter_dark_2x;
        public Bitmap CaptureImage => Resources.capture_image_dark_2x;
        public Bitmap CaptureCameraFlip => Resources.capture_camera_flip_dark;
        public Bitmap CaptureRecord => Resources.capture_record_dark_2x;
        public Bitmap CaptureSettings => Resources.capture_settings_dark_2x;
        public Bitmap CaptureMic => Resources.capture_mic_dark;
        public Bitmap CaptureMicOff => Resources.capture_mic_off_dark;
        /// <summary>
        /// Chevron returns the same chevron_down_dark resource as DownArrow.
        /// </summary>
        public Bitmap Chevron => Resources.chevron_down_dark;
        public Bitmap EmailTemplates => Resources.template_email_dark;
        public Bitmap Unlock => Resources.unlock_dark;
        public Bitmap RevuModeView => Resources.revu_mode_view_dark;
        public Bitmap RevuModeMarkup => Resources.revu_mode_markup_dark;
        public Bitmap AddFlag => Resources.flag_add_dark;
        public Bitmap DeleteFlag => Resources.flag_delete_dark;
        public Bitmap RecentFiles => Resources.file_access_recents_dark;
        public Bitmap FileExplorer => Resources.file_access_local_dark;
        public Bitmap Reopen => Resources.file_access_reopen_dark;
        public Bitmap Sort => Resources.sort_dark;
        public Bitmap UpOneLevel => Resources.file_access_folder_level_up_dark;
        public Bitmap CreateNewFolder => Resources.file_access_new_folder_dark;
        public Bitmap Unpin => Resources.file_access_unpin_dark;
        public Bitmap DynamicFillBoundary => Resources.dynamic_fill_boundary_dark;
        public Bitmap DynamicFillFill => Resources.dynamic_fill_fill_dark;
        public Bitmap DynamicFill => Resources.dynamic_fill_dark;
        public Bitmap RevuBlue => Resources.revu_blue;
        public Bitmap Help => Resources.help_dark;
        public Bitmap CaptureTakePicture => Resources.capture_take_picture_dark;
        /// <summary>
        /// The locked signature getters read digital_signatures_*_locked resources, separate from
        /// the unlocked valid, invalid and unknown images above.
        /// </summary>
        public Bitmap InvalidLockedSignature => Resources.digital_signatures_invalid_locked_dark;
        public Bitmap ValidLockedSignature => Resources.digital_signatures_valid_locked_dark;
        public Bitmap UnknownLockedSignature => Resources.digital_signatures_unknown_locked_dark;
        public Bitmap Warning => Resources.warning_dark;
        public Bitmap Refresh => Resources.refresh_dark;
        public Bitmap StudioDefaultPermissions => Resources.studio_default_permissions_dark;
        public Bitmap StudioUser => Resources.studio_user_dark;
        public Bitmap StudioInviteUser => Resources.studio_invite_user_dark;
        public Bitmap ToolChestUploadError => Resources.tool_chest_upload_error;
        /// <summary>
        /// The alert resources are written with capital letters and a _2x suffix. Because generated
        /// accessors are case-sensitive, writing them in lower case would not compile.
        /// </summary>
        public Bitmap AlertPreWarning => Resources.Alert_Pre_Dark_2x;
        public Bitmap AlertPostWarning => Resources.Alert_Post_Dark_2x;
        // IImages members read from the resources of the same names (pencil has only 2x/4x images;
        // no threat-detection image stands in the resources, so that one is read by its name from the resource manager).
        public Bitmap Pencil => Properties.Resources.pencil_dark_2x;
        /// <summary>
        /// These accessors are written with the Properties qualifier rather than through the using
        /// directive. Each one is still a compile-time member, so a missing or renamed resource
        /// fails the build instead of returning null.
        /// </summary>
        public Bitmap Invert => Properties.Resources.invert_dark;
        public Bitmap Matchline => Properties.Resources.matchline_dark;
        public Bitmap Map => Properties.Resources.map_dark;
        /// <summary>
        /// Unlike every getter above, this one looks the image up by string on each read, so a
        /// wrong name compiles. ResourceManager.GetObject returns null when no resource of that
        /// name is found, and the cast then yields null rather than throwing. A resource that
        /// exists but is not a Bitmap makes the cast throw InvalidCastException. Resources.Culture
        /// is passed along; when it is null, ResourceManager falls back to the current UI culture.
        /// </summary>
        public Bitmap StudioThreatDetection => (Bitmap)Properties.Resources.ResourceManager.GetObject("studio_threat_detection_dark", Properties.Resources.Culture);
    }
}
