/*
 * Maps each named icon slot of the image interface to one bitmap from the assembly's generated
 * resources class, choosing the light-theme resources and mostly the 2x-suffixed ones. Each member
 * is a read-only property whose getter reads a Properties.Resources member, or in one case asks
 * the resource manager by key, so the class has no fields and keeps no cache. Callers read a
 * property on any instance, with no setup and no required order of calls. Several slots share one
 * resource, and a few read 4x-suffixed or theme-less resources, as the notes on those members
 * record.
 */
namespace Mirilix.Windows.UI.Themes
{
    /// <summary>
    /// With no constructor, fields or state, the compiler-supplied parameterless constructor is the
    /// only way to create this class, and every instance gives the same results. C# resolves the
    /// interface name by namespace lookup from Mirilix.Windows.UI.Themes outward. The public
    /// instance properties implement the interface members implicitly by name and type. If a
    /// property is renamed while the interface still declares the old name, the class stops
    /// compiling. Adding a slot therefore means adding the member to the interface and to every
    /// class that implements it.
    /// </summary>
    public class LightImagesHighRes : Themes.Interfaces.IImages
    {
        public System.Drawing.Bitmap Columns
        {
            // This getter, like every fully qualified one below, reads the generated property on
            // each access, and nothing is kept in this class. A resource replaced in a rebuilt
            // assembly shows up here without any edit, and there is no first-call cost to plan
            // around.
            get { return Mirilix.Windows.UI.Properties.Resources.markups_list_columns_light_2x; }
        }

        /// <summary>
        /// The resource read here has no light part in its name, unlike most resources this class
        /// reads. Whatever image sits under that name is what this light set shows.
        /// </summary>
        public System.Drawing.Bitmap Transparent
        {
            get { return Mirilix.Windows.UI.Properties.Resources.transparent_2x; }
        }

        public System.Drawing.Bitmap Actions
        {
            get { return Mirilix.Windows.UI.Properties.Resources.action_light_2x; }
        }

        /// <summary>
        /// Reads the same checkmark resource as the Checkmark property near the end of the class.
        /// C# identifiers are case-sensitive, so CheckMark and Checkmark are two distinct members
        /// that can sit side by side. Replacing the image data of that one resource changes both
        /// slots, while pointing one getter at another resource leaves the other alone.
        /// </summary>
        public System.Drawing.Bitmap CheckMark
        {
            get { return Mirilix.Windows.UI.Properties.Resources.checkmark_light_2x; }
        }

        public System.Drawing.Bitmap Dot
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dot_light_2x; }
        }

        /// <summary>
        /// The chevron-down resource read here is also what the Chevron property returns, so the
        /// two slots look the same until one getter is pointed elsewhere.
        /// </summary>
        public System.Drawing.Bitmap DownArrow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.chevron_down_light_2x; }
        }

        public System.Drawing.Bitmap UpArrow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.chevron_up_light_2x; }
        }

        public System.Drawing.Bitmap LeftArrow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.chevron_left_light_2x; }
        }

        public System.Drawing.Bitmap RightArrow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.chevron_right_light_2x; }
        }

        /// <summary>
        /// The two numeric arrows read the small chevron resources, not the ones behind UpArrow and
        /// DownArrow. The spin-button arrows can therefore be restyled without touching the general
        /// arrows.
        /// </summary>
        public System.Drawing.Bitmap NumericUpArrow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.chevron_small_up_light_2x; }
        }

        public System.Drawing.Bitmap NumericDownArrow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.chevron_small_down_light_2x; }
        }

        /// <summary>
        /// Delete and CloseWindow both read the delete_close_cancel resource, so editing that image
        /// changes the delete action and the window close button together.
        /// </summary>
        public System.Drawing.Bitmap Delete
        {
            get { return Mirilix.Windows.UI.Properties.Resources.delete_close_cancel_light_2x; }
        }

        /// <summary>
        /// Trash and DiscardChanges read the same trash resource. Giving the discard action its own
        /// icon means changing only the DiscardChanges getter.
        /// </summary>
        public System.Drawing.Bitmap Trash
        {
            get { return Mirilix.Windows.UI.Properties.Resources.trash_light_2x; }
        }

        public System.Drawing.Bitmap Settings
        {
            get { return Mirilix.Windows.UI.Properties.Resources.settings_light_2x; }
        }

        public System.Drawing.Bitmap Preferences
        {
            get { return Mirilix.Windows.UI.Properties.Resources.preferences_light_2x; }
        }

        public System.Drawing.Bitmap Add
        {
            get { return Mirilix.Windows.UI.Properties.Resources.add_light_2x; }
        }

        public System.Drawing.Bitmap AddFolder
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pdf_package_add_folder_light_2x; }
        }

        /// <summary>
        /// Pin, Pinned and Unpin each read a separate file_access resource, so each pin state can
        /// change on its own.
        /// </summary>
        public System.Drawing.Bitmap Pin
        {
            get { return Mirilix.Windows.UI.Properties.Resources.file_access_pin_light_2x; }
        }

        public System.Drawing.Bitmap Pinned
        {
            get { return Mirilix.Windows.UI.Properties.Resources.file_access_pinned_light_2x; }
        }

        public System.Drawing.Bitmap Expand
        {
            get { return Mirilix.Windows.UI.Properties.Resources.expand_light_2x; }
        }

        public System.Drawing.Bitmap Collapse
        {
            get { return Mirilix.Windows.UI.Properties.Resources.collapse_light_2x; }
        }

        /// <summary>
        /// Among the four window-caption slots, MinimizeWindow reads a resource named with a minus
        /// prefix, and CloseWindow shares its image with Delete rather than having a
        /// window-specific file.
        /// </summary>
        public System.Drawing.Bitmap MaximizeWindow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.maximize_light_2x; }
        }

        public System.Drawing.Bitmap RestoreWindow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.restore_light_2x; }
        }

        public System.Drawing.Bitmap MinimizeWindow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.minus_minimize_light_2x; }
        }

        public System.Drawing.Bitmap CloseWindow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.delete_close_cancel_light_2x; }
        }

        public System.Drawing.Bitmap ExtendPanelLeft
        {
            get { return Mirilix.Windows.UI.Properties.Resources.extend_panel_left_light_2x; }
        }

        public System.Drawing.Bitmap ExtendPanelRight
        {
            get { return Mirilix.Windows.UI.Properties.Resources.extend_panel_right_light_2x; }
        }

        public System.Drawing.Bitmap Hyperlink
        {
            get { return Mirilix.Windows.UI.Properties.Resources.hyperlink_light_2x; }
        }

        /// <summary>
        /// The resource names put the base word first and the action after it, as in hyperlink_add
        /// for AddHyperLink. The property names run the other way, so a search for the property
        /// name will not find the resource.
        /// </summary>
        public System.Drawing.Bitmap AddHyperLink
        {
            get { return Mirilix.Windows.UI.Properties.Resources.hyperlink_add_light_2x; }
        }

        public System.Drawing.Bitmap AddPlaces
        {
            get { return Mirilix.Windows.UI.Properties.Resources.place_add_light_2x; }
        }

        public System.Drawing.Bitmap Filter
        {
            get { return Mirilix.Windows.UI.Properties.Resources.filter_light_2x; }
        }

        /// <summary>
        /// Reads a resource with the 4x suffix and leading capitals, while its neighbours read
        /// lower-case 2x resources. A maintainer swapping it for a 2x file must use the exact
        /// generated property name, because names in the resources class keep the casing of the
        /// resource.
        /// </summary>
        public System.Drawing.Bitmap FilterSettings
        {
            get { return Mirilix.Windows.UI.Properties.Resources.FilterSettings_light_4x; }
        }

        /// <summary>
        /// The multiple-markups image lives under the studio_chat prefix, not the markups_list
        /// prefix used by MarkupGroup and MarkupSummary, so the markups_list group in the resources
        /// does not include it.
        /// </summary>
        public System.Drawing.Bitmap MultipleMarkups
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_chat_multiple_markups_light_2x; }
        }

        public System.Drawing.Bitmap MarkupGroup
        {
            get { return Mirilix.Windows.UI.Properties.Resources.markups_list_markups_group_light_2x; }
        }

        public System.Drawing.Bitmap Snapshot
        {
            get { return Mirilix.Windows.UI.Properties.Resources.snapshot_light_2x; }
        }

        public System.Drawing.Bitmap SnapshotContent
        {
            get { return Mirilix.Windows.UI.Properties.Resources.snapshot_content_light_2x; }
        }

        public System.Drawing.Bitmap MeasureArea
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_area_light_2x; }
        }

        public System.Drawing.Bitmap HideMarkups
        {
            get { return Mirilix.Windows.UI.Properties.Resources.hide_markups_light_2x; }
        }

        public System.Drawing.Bitmap SelectText
        {
            get { return Mirilix.Windows.UI.Properties.Resources.select_text_light_2x; }
        }

        /// <summary>
        /// Four flag slots read four distinct resources: Flag here, FlagLink from flag_hyperlink,
        /// and AddFlag and DeleteFlag from flag_add and flag_delete. In the resource names the verb
        /// always comes after flag.
        /// </summary>
        public System.Drawing.Bitmap Flag
        {
            get { return Mirilix.Windows.UI.Properties.Resources.flag_light_2x; }
        }

        /// <summary>
        /// The shape-alignment slots read align_* resources, while the text-alignment slots further
        /// down read text_align_* resources. AlignBottom and TextVAlignBottom therefore show
        /// different images, even though both names end in bottom.
        /// </summary>
        public System.Drawing.Bitmap AlignBottom
        {
            get { return Mirilix.Windows.UI.Properties.Resources.align_bottom_light_2x; }
        }

        public System.Drawing.Bitmap FlipHorizontally
        {
            get { return Mirilix.Windows.UI.Properties.Resources.flip_horizontally_light_2x; }
        }

        public System.Drawing.Bitmap AlignLeft
        {
            get { return Mirilix.Windows.UI.Properties.Resources.align_left_light_2x; }
        }

        public System.Drawing.Bitmap AlignCenter
        {
            get { return Mirilix.Windows.UI.Properties.Resources.align_center_light_2x; }
        }

        public System.Drawing.Bitmap AlignRight
        {
            get { return Mirilix.Windows.UI.Properties.Resources.align_right_light_2x; }
        }

        public System.Drawing.Bitmap AlignTop
        {
            get { return Mirilix.Windows.UI.Properties.Resources.align_top_light_2x; }
        }

        public System.Drawing.Bitmap AlignMiddle
        {
            get { return Mirilix.Windows.UI.Properties.Resources.align_middle_light_2x; }
        }

        public System.Drawing.Bitmap AlignWidth
        {
            get { return Mirilix.Windows.UI.Properties.Resources.align_width_light_2x; }
        }

        public System.Drawing.Bitmap AlignHeight
        {
            get { return Mirilix.Windows.UI.Properties.Resources.align_height_light_2x; }
        }

        public System.Drawing.Bitmap AlignSize
        {
            get { return Mirilix.Windows.UI.Properties.Resources.align_size_light_2x; }
        }

        /// <summary>
        /// AlignCenterMarkup reads the align_center_in_document resource, not align_center. It
        /// stays separate from the AlignCenter image just above.
        /// </summary>
        public System.Drawing.Bitmap AlignCenterMarkup
        {
            get { return Mirilix.Windows.UI.Properties.Resources.align_center_in_document_light_2x; }
        }

        public System.Drawing.Bitmap DistributeHorizontally
        {
            get { return Mirilix.Windows.UI.Properties.Resources.distribute_horizontally_light_2x; }
        }

        public System.Drawing.Bitmap DistribuateVertically
        {
            get { return Mirilix.Windows.UI.Properties.Resources.distribute_vertically_light_2x; }
        }

        public System.Drawing.Bitmap FlipVertically
        {
            get { return Mirilix.Windows.UI.Properties.Resources.flip_vertically_light_2x; }
        }

        /// <summary>
        /// The three point-editing slots read resources under the control_point_ prefix. That
        /// prefix, not the word Point, is what to search for among the resources.
        /// </summary>
        public System.Drawing.Bitmap PointAdd
        {
            get { return Mirilix.Windows.UI.Properties.Resources.control_point_add_light_2x; }
        }

        public System.Drawing.Bitmap PointSubtract
        {
            get { return Mirilix.Windows.UI.Properties.Resources.control_point_subtract_light_2x; }
        }

        public System.Drawing.Bitmap PointConvert
        {
            get { return Mirilix.Windows.UI.Properties.Resources.control_point_convert_light_2x; }
        }

        public System.Drawing.Bitmap Arc
        {
            get { return Mirilix.Windows.UI.Properties.Resources.arc_light_2x; }
        }

        /// <summary>
        /// CropImage and Crop read different resources, crop_image and crop. Changing the crop icon
        /// means deciding which slot or slots it applies to.
        /// </summary>
        public System.Drawing.Bitmap CropImage
        {
            get { return Mirilix.Windows.UI.Properties.Resources.crop_image_light_2x; }
        }

        public System.Drawing.Bitmap Eraser
        {
            get { return Mirilix.Windows.UI.Properties.Resources.eraser_light_2x; }
        }

        public System.Drawing.Bitmap LeaderAdd
        {
            get { return Mirilix.Windows.UI.Properties.Resources.leader_add_light_2x; }
        }

        public System.Drawing.Bitmap LeaderDelete
        {
            get { return Mirilix.Windows.UI.Properties.Resources.leader_delete_light_2x; }
        }

        public System.Drawing.Bitmap BringToFront
        {
            get { return Mirilix.Windows.UI.Properties.Resources.arrange_bring_to_front_light_2x; }
        }

        public System.Drawing.Bitmap BringForward
        {
            get { return Mirilix.Windows.UI.Properties.Resources.arrange_bring_forward_light_2x; }
        }

        public System.Drawing.Bitmap SendToBack
        {
            get { return Mirilix.Windows.UI.Properties.Resources.arrange_send_to_back_light_2x; }
        }

        public System.Drawing.Bitmap SendBackward
        {
            get { return Mirilix.Windows.UI.Properties.Resources.arrange_send_backward_light_2x; }
        }

        public System.Drawing.Bitmap Callout
        {
            get { return Mirilix.Windows.UI.Properties.Resources.callout_light_2x; }
        }

        public System.Drawing.Bitmap Cloud
        {
            get { return Mirilix.Windows.UI.Properties.Resources.cloud_light_2x; }
        }

        public System.Drawing.Bitmap CloudPlus
        {
            get { return Mirilix.Windows.UI.Properties.Resources.cloud_plus_light_2x; }
        }

        public System.Drawing.Bitmap FlagLink
        {
            get { return Mirilix.Windows.UI.Properties.Resources.flag_hyperlink_light_2x; }
        }

        public System.Drawing.Bitmap Ellipse
        {
            get { return Mirilix.Windows.UI.Properties.Resources.ellipse_light_2x; }
        }

        public System.Drawing.Bitmap Flatten
        {
            get { return Mirilix.Windows.UI.Properties.Resources.flatten_light_2x; }
        }

        public System.Drawing.Bitmap Unflatten
        {
            get { return Mirilix.Windows.UI.Properties.Resources.unflatten_light_2x; }
        }

        public System.Drawing.Bitmap FormatPainter
        {
            get { return Mirilix.Windows.UI.Properties.Resources.format_painter_light_2x; }
        }

        /// <summary>
        /// Four highlight-related slots each read their own resource: Highlight from highlighter,
        /// MakeHighlight from make_highlight, TextHighlight from search_text_highlight and
        /// SpacesHighlight from spaces_highlight. None of them shares an image with another.
        /// </summary>
        public System.Drawing.Bitmap Highlight
        {
            get { return Mirilix.Windows.UI.Properties.Resources.highlighter_light_2x; }
        }

        /// <summary>
        /// AnnotationImage reads the plain image resource, which has no annotation part in its
        /// name.
        /// </summary>
        public System.Drawing.Bitmap AnnotationImage
        {
            get { return Mirilix.Windows.UI.Properties.Resources.image_light_2x; }
        }

        public System.Drawing.Bitmap Line
        {
            get { return Mirilix.Windows.UI.Properties.Resources.line_light_2x; }
        }

        public System.Drawing.Bitmap Note
        {
            get { return Mirilix.Windows.UI.Properties.Resources.note_light_2x; }
        }

        public System.Drawing.Bitmap Pen
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pen_light_2x; }
        }

        public System.Drawing.Bitmap Polygon
        {
            get { return Mirilix.Windows.UI.Properties.Resources.polygon_light_2x; }
        }

        /// <summary>
        /// The four sketch-to-scale slots read resources named with sketch_scale and no to. Each is
        /// kept apart from the plain Rectangle, Ellipse, Polyline and Polygon images.
        /// </summary>
        public System.Drawing.Bitmap RectangleSketchToScale
        {
            get { return Mirilix.Windows.UI.Properties.Resources.rectangle_sketch_scale_light_2x; }
        }

        public System.Drawing.Bitmap EllipseSketchToScale
        {
            get { return Mirilix.Windows.UI.Properties.Resources.ellipse_sketch_scale_light_2x; }
        }

        public System.Drawing.Bitmap PolylineSketchToScale
        {
            get { return Mirilix.Windows.UI.Properties.Resources.polyline_sketch_scale_light_2x; }
        }

        public System.Drawing.Bitmap PolygonSketchToScale
        {
            get { return Mirilix.Windows.UI.Properties.Resources.polygon_sketch_scale_light_2x; }
        }

        public System.Drawing.Bitmap Polyline
        {
            get { return Mirilix.Windows.UI.Properties.Resources.polyline_light_2x; }
        }

        public System.Drawing.Bitmap Rectangle
        {
            get { return Mirilix.Windows.UI.Properties.Resources.rectangle_light_2x; }
        }

        /// <summary>
        /// ReviewText reads from the advanced_text_ group, the same prefix as the underline,
        /// squiggly, strikethrough and insert slots further down.
        /// </summary>
        public System.Drawing.Bitmap ReviewText
        {
            get { return Mirilix.Windows.UI.Properties.Resources.advanced_text_review_text_light_2x; }
        }

        public System.Drawing.Bitmap Stamp
        {
            get { return Mirilix.Windows.UI.Properties.Resources.stamp_light_2x; }
        }

        public System.Drawing.Bitmap Typewriter
        {
            get { return Mirilix.Windows.UI.Properties.Resources.typewriter_light_2x; }
        }

        /// <summary>
        /// Measure reads measure_tool, and MeasurementsTab reads measurements. The tab icon and the
        /// tool icon are two separate files.
        /// </summary>
        public System.Drawing.Bitmap Measure
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_tool_light_2x; }
        }

        public System.Drawing.Bitmap Calibrate
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_calibrate_light_2x; }
        }

        public System.Drawing.Bitmap MeasureLength
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_length_light_2x; }
        }

        public System.Drawing.Bitmap MeasurePerimeter
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_perimeter_light_2x; }
        }

        public System.Drawing.Bitmap MeasurePolylength
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_polylength_light_2x; }
        }

        public System.Drawing.Bitmap MeasureDiameter
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_diameter_light_2x; }
        }

        public System.Drawing.Bitmap MeasureAngle
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_angle_light_2x; }
        }

        /// <summary>
        /// MeasureRadius and MeasureCenterRadius both read measure_center_radius, while
        /// Measure3PointRadius has its own resource. Replacing the center-radius image changes two
        /// slots.
        /// </summary>
        public System.Drawing.Bitmap MeasureRadius
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_center_radius_light_2x; }
        }

        public System.Drawing.Bitmap Measure3PointRadius
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_3_point_radius_light_2x; }
        }

        public System.Drawing.Bitmap MeasureCenterRadius
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_center_radius_light_2x; }
        }

        public System.Drawing.Bitmap MeasureVolume
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_volume_light_2x; }
        }

        public System.Drawing.Bitmap MeasureCount
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_count_light_2x; }
        }

        /// <summary>
        /// Both cutout slots read resources under the measure_cutout_ prefix, so they sit with the
        /// measurement images in the resources, not with the plain polygon and ellipse ones.
        /// </summary>
        public System.Drawing.Bitmap CutoutPolygon
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_cutout_polygon_light_2x; }
        }

        public System.Drawing.Bitmap CutoutEllipse
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measure_cutout_ellipse_light_2x; }
        }

        /// <summary>
        /// LineDimension reads a resource named only dimension.
        /// </summary>
        public System.Drawing.Bitmap LineDimension
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dimension_light_2x; }
        }

        public System.Drawing.Bitmap Capture
        {
            get { return Mirilix.Windows.UI.Properties.Resources.capture_light_2x; }
        }

        public System.Drawing.Bitmap TextBox
        {
            get { return Mirilix.Windows.UI.Properties.Resources.text_box_light_2x; }
        }

        public System.Drawing.Bitmap Arrow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.arrow_light_2x; }
        }

        public System.Drawing.Bitmap Bold
        {
            get { return Mirilix.Windows.UI.Properties.Resources.bold_light_2x; }
        }

        public System.Drawing.Bitmap Italic
        {
            get { return Mirilix.Windows.UI.Properties.Resources.italic_light_2x; }
        }

        public System.Drawing.Bitmap Play
        {
            get { return Mirilix.Windows.UI.Properties.Resources.play_light_2x; }
        }

        public System.Drawing.Bitmap Pause
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pause_light_2x; }
        }

        /// <summary>
        /// A C# identifier cannot begin with a digit, so the generated resources class puts an
        /// underscore before resource names that start with 3d, and the 3D slots below start with
        /// an underscore for the same reason. DefaultView reads the _3d_views resource.
        /// </summary>
        public System.Drawing.Bitmap DefaultView
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_views_light_2x; }
        }

        public System.Drawing.Bitmap _3DRotate
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_rotate_light_2x; }
        }

        public System.Drawing.Bitmap _3DSpin
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_spin_light_2x; }
        }

        public System.Drawing.Bitmap _3DPan
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_pan_light_2x; }
        }

        public System.Drawing.Bitmap _3DZoom
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_zoom_light_2x; }
        }

        public System.Drawing.Bitmap _3DCamera
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_camera_light_2x; }
        }

        public System.Drawing.Bitmap _3DSelect
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_select_light_2x; }
        }

        public System.Drawing.Bitmap _3DPerspective
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_perspective_light_2x; }
        }

        /// <summary>
        /// _3DOrthographic reads the _3d_isometric resource, so a search for orthographic among the
        /// resources finds nothing.
        /// </summary>
        public System.Drawing.Bitmap _3DOrthographic
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_isometric_light_2x; }
        }

        public System.Drawing.Bitmap _3DRenderMode
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_render_mode_light_2x; }
        }

        public System.Drawing.Bitmap _3DLighting
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_lighting_light_2x; }
        }

        public System.Drawing.Bitmap _3DCrossSectionOn
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_cross_section_on_light_2x; }
        }

        public System.Drawing.Bitmap _3DCrossSectionOff
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_cross_section_off_light_2x; }
        }

        /// <summary>
        /// Both section-box slots read resources spelled _3d_selection_box_on and
        /// _3d_selection_box_off. Those are the exact generated names the getters must use.
        /// </summary>
        public System.Drawing.Bitmap _3DSectionBoxOn
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_selection_box_on_light_2x; }
        }

        public System.Drawing.Bitmap _3DSectionBoxOff
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_selection_box_off_light_2x; }
        }

        public System.Drawing.Bitmap _3DTransformerOn
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_transformer_on_light_2x; }
        }

        public System.Drawing.Bitmap _3DTransformerOff
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_transformer_off_light_2x; }
        }

        /// <summary>
        /// The five eraser variants each read their own eraser_* resource, separate from the plain
        /// Eraser image.
        /// </summary>
        public System.Drawing.Bitmap EraserSmall
        {
            get { return Mirilix.Windows.UI.Properties.Resources.eraser_small_light_2x; }
        }

        public System.Drawing.Bitmap EraserMedium
        {
            get { return Mirilix.Windows.UI.Properties.Resources.eraser_medium_light_2x; }
        }

        public System.Drawing.Bitmap EraserLarge
        {
            get { return Mirilix.Windows.UI.Properties.Resources.eraser_large_light_2x; }
        }

        public System.Drawing.Bitmap EraserSpecial
        {
            get { return Mirilix.Windows.UI.Properties.Resources.eraser_special_light_2x; }
        }

        public System.Drawing.Bitmap EraserDelete
        {
            get { return Mirilix.Windows.UI.Properties.Resources.eraser_delete_light_2x; }
        }

        /// <summary>
        /// SpacesLogo and Spaces read the same spaces resource, so editing that image changes both
        /// the logo slot and the general slot.
        /// </summary>
        public System.Drawing.Bitmap SpacesLogo
        {
            get { return Mirilix.Windows.UI.Properties.Resources.spaces_light_2x; }
        }

        public System.Drawing.Bitmap SpacesAdd
        {
            get { return Mirilix.Windows.UI.Properties.Resources.spaces_add_light_2x; }
        }

        public System.Drawing.Bitmap SpacesEdit
        {
            get { return Mirilix.Windows.UI.Properties.Resources.spaces_edit_light_2x; }
        }

        public System.Drawing.Bitmap SpacesHighlight
        {
            get { return Mirilix.Windows.UI.Properties.Resources.spaces_highlight_light_2x; }
        }

        public System.Drawing.Bitmap BookmarksAdd
        {
            get { return Mirilix.Windows.UI.Properties.Resources.bookmarks_add_light_2x; }
        }

        public System.Drawing.Bitmap BookmarksAudit
        {
            get { return Mirilix.Windows.UI.Properties.Resources.bookmarks_audit_light_2x; }
        }

        public System.Drawing.Bitmap BookmarksCreate
        {
            get { return Mirilix.Windows.UI.Properties.Resources.bookmarks_create_light_2x; }
        }

        public System.Drawing.Bitmap BookmarksExport
        {
            get { return Mirilix.Windows.UI.Properties.Resources.bookmarks_export_light_2x; }
        }

        public System.Drawing.Bitmap BookmarksRemove
        {
            get { return Mirilix.Windows.UI.Properties.Resources.bookmarks_remove_light_2x; }
        }

        public System.Drawing.Bitmap BookmarksSave
        {
            get { return Mirilix.Windows.UI.Properties.Resources.bookmarks_save_light_2x; }
        }

        public System.Drawing.Bitmap ThumbnailsShowPage
        {
            get { return Mirilix.Windows.UI.Properties.Resources.thumbnails_show_page_label_light_2x; }
        }

        /// <summary>
        /// ThumbnailsCreatePage and ThumbnailsCreatePageLabels both read
        /// thumbnails_create_page_label, so the two slots show one image.
        /// </summary>
        public System.Drawing.Bitmap ThumbnailsCreatePage
        {
            get { return Mirilix.Windows.UI.Properties.Resources.thumbnails_create_page_label_light_2x; }
        }

        /// <summary>
        /// The two thumbnail size slots read decrease_size and increase_size, with no thumbnails
        /// prefix, so any other slot pointed at those resources would share them.
        /// </summary>
        public System.Drawing.Bitmap ThumbnailsDecSize
        {
            get { return Mirilix.Windows.UI.Properties.Resources.decrease_size_light_2x; }
        }

        public System.Drawing.Bitmap ThumbnailsIncrSize
        {
            get { return Mirilix.Windows.UI.Properties.Resources.increase_size_light_2x; }
        }

        public System.Drawing.Bitmap SearchCheck
        {
            get { return Mirilix.Windows.UI.Properties.Resources.search_check_light_2x; }
        }

        public System.Drawing.Bitmap SearchUncheck
        {
            get { return Mirilix.Windows.UI.Properties.Resources.search_uncheck_light_2x; }
        }

        public System.Drawing.Bitmap SearchAndReplace
        {
            get { return Mirilix.Windows.UI.Properties.Resources.search_and_replace_light_2x; }
        }

        public System.Drawing.Bitmap SearchVisual
        {
            get { return Mirilix.Windows.UI.Properties.Resources.search_visual_light_2x; }
        }

        public System.Drawing.Bitmap SearchText
        {
            get { return Mirilix.Windows.UI.Properties.Resources.search_text_light_2x; }
        }

        public System.Drawing.Bitmap LayeredPDF
        {
            get { return Mirilix.Windows.UI.Properties.Resources.layered_pdf_light_2x; }
        }

        public System.Drawing.Bitmap LayersSaveConfig
        {
            get { return Mirilix.Windows.UI.Properties.Resources.layers_save_light_2x; }
        }

        public System.Drawing.Bitmap LayersAddConfig
        {
            get { return Mirilix.Windows.UI.Properties.Resources.layers_add_config_light_2x; }
        }

        public System.Drawing.Bitmap LayersDeleteConfig
        {
            get { return Mirilix.Windows.UI.Properties.Resources.layers_delete_config_light_2x; }
        }

        public System.Drawing.Bitmap LayersAdd
        {
            get { return Mirilix.Windows.UI.Properties.Resources.layers_add_light_2x; }
        }

        public System.Drawing.Bitmap LayersCreate
        {
            get { return Mirilix.Windows.UI.Properties.Resources.layers_create_light_2x; }
        }

        public System.Drawing.Bitmap LayersDelete
        {
            get { return Mirilix.Windows.UI.Properties.Resources.layers_delete_light_2x; }
        }

        /// <summary>
        /// LayerLock and Lock both read the lock resource. LockBlue and LockRed read their own
        /// coloured variants.
        /// </summary>
        public System.Drawing.Bitmap LayerLock
        {
            get { return Mirilix.Windows.UI.Properties.Resources.lock_light_2x; }
        }

        public System.Drawing.Bitmap LayerShow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.show_light_2x; }
        }

        public System.Drawing.Bitmap LayerMarkup
        {
            get { return Mirilix.Windows.UI.Properties.Resources.layers_markup_layer_light_2x; }
        }

        /// <summary>
        /// LayerShowGray reads the show_50_opacity resource, a different file from the plain show
        /// resource behind LayerShow.
        /// </summary>
        public System.Drawing.Bitmap LayerShowGray
        {
            get { return Mirilix.Windows.UI.Properties.Resources.show_50_opacity_light_2x; }
        }

        public System.Drawing.Bitmap Pointer
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pointer_light_2x; }
        }

        /// <summary>
        /// DisableLineWidths reads a resource named for line weight, in the singular.
        /// </summary>
        public System.Drawing.Bitmap DisableLineWidths
        {
            get { return Mirilix.Windows.UI.Properties.Resources.disable_line_weight_light_2x; }
        }

        public System.Drawing.Bitmap Crop
        {
            get { return Mirilix.Windows.UI.Properties.Resources.crop_light_2x; }
        }

        public System.Drawing.Bitmap Edit
        {
            get { return Mirilix.Windows.UI.Properties.Resources.edit_light_2x; }
        }

        public System.Drawing.Bitmap Cut
        {
            get { return Mirilix.Windows.UI.Properties.Resources.cut_light_2x; }
        }

        public System.Drawing.Bitmap Copy
        {
            get { return Mirilix.Windows.UI.Properties.Resources.copy_light_2x; }
        }

        public System.Drawing.Bitmap Paste
        {
            get { return Mirilix.Windows.UI.Properties.Resources.paste_light_2x; }
        }

        /// <summary>
        /// The Offset resource name starts with a capital letter, so the generated member to call
        /// is Offset_light_2x exactly. A lower-case spelling would not compile.
        /// </summary>
        public System.Drawing.Bitmap Offset
        {
            get { return Mirilix.Windows.UI.Properties.Resources.Offset_light_2x; }
        }

        public System.Drawing.Bitmap PasteInPlace
        {
            get { return Mirilix.Windows.UI.Properties.Resources.paste_in_place_light_2x; }
        }

        public System.Drawing.Bitmap Redo
        {
            get { return Mirilix.Windows.UI.Properties.Resources.redo_light_2x; }
        }

        public System.Drawing.Bitmap Undo
        {
            get { return Mirilix.Windows.UI.Properties.Resources.undo_light_2x; }
        }

        public System.Drawing.Bitmap EditText
        {
            get { return Mirilix.Windows.UI.Properties.Resources.edit_text_light_2x; }
        }

        public System.Drawing.Bitmap EraseContent
        {
            get { return Mirilix.Windows.UI.Properties.Resources.erase_content_light_2x; }
        }

        public System.Drawing.Bitmap CutContent
        {
            get { return Mirilix.Windows.UI.Properties.Resources.cut_content_light_2x; }
        }

        public System.Drawing.Bitmap Lasso
        {
            get { return Mirilix.Windows.UI.Properties.Resources.lasso_light_2x; }
        }

        /// <summary>
        /// Spelling reads spell_check, and the redaction slots below read redaction_apply and
        /// redaction_mark. In each of these resource names the subject comes before the action.
        /// </summary>
        public System.Drawing.Bitmap Spelling
        {
            get { return Mirilix.Windows.UI.Properties.Resources.spell_check_light_2x; }
        }

        public System.Drawing.Bitmap ApplyRedaction
        {
            get { return Mirilix.Windows.UI.Properties.Resources.redaction_apply_light_2x; }
        }

        public System.Drawing.Bitmap Redact
        {
            get { return Mirilix.Windows.UI.Properties.Resources.redaction_mark_light_2x; }
        }

        /// <summary>
        /// RoomExtraction reads the same dynamic_fill resource as the DynamicFill property near the
        /// end, so the two slots show one image.
        /// </summary>
        public System.Drawing.Bitmap RoomExtraction
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dynamic_fill_light_2x; }
        }

        public System.Drawing.Bitmap CompareDocuments
        {
            get { return Mirilix.Windows.UI.Properties.Resources.compare_documents_light_2x; }
        }

        public System.Drawing.Bitmap HeadersFooters
        {
            get { return Mirilix.Windows.UI.Properties.Resources.headers_and_footers_light_2x; }
        }

        public System.Drawing.Bitmap OverlayPages
        {
            get { return Mirilix.Windows.UI.Properties.Resources.overlay_pages_light_2x; }
        }

        /// <summary>
        /// The page-editing slots read resources under the pages_ prefix. The two rotate-direction
        /// slots further down read rotate_ccw and rotate_cw, which have no such prefix.
        /// </summary>
        public System.Drawing.Bitmap RotatePages
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pages_rotate_pages_light_2x; }
        }

        public System.Drawing.Bitmap Lock
        {
            get { return Mirilix.Windows.UI.Properties.Resources.lock_light_2x; }
        }

        public System.Drawing.Bitmap LockBlue
        {
            get { return Mirilix.Windows.UI.Properties.Resources.lock_blue_light_2x; }
        }

        public System.Drawing.Bitmap ColorProcessing
        {
            get { return Mirilix.Windows.UI.Properties.Resources.color_processing_light_2x; }
        }

        public System.Drawing.Bitmap DeletePages
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pages_delete_pages_light_2x; }
        }

        public System.Drawing.Bitmap Deskew
        {
            get { return Mirilix.Windows.UI.Properties.Resources.deskew_light_2x; }
        }

        public System.Drawing.Bitmap DMSCheckIn
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dms_check_in_light_2x; }
        }

        public System.Drawing.Bitmap DMSCheckOut
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dms_check_out_light_2x; }
        }

        public System.Drawing.Bitmap DMSCheckOutUndo
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dms_check_out_undo_light_2x; }
        }

        public System.Drawing.Bitmap DMSUpdateServerCopy
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dms_update_server_copy_light_2x; }
        }

        public System.Drawing.Bitmap DMSOpen
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dms_open_light_2x; }
        }

        public System.Drawing.Bitmap DMSSave
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dms_save_light_2x; }
        }

        public System.Drawing.Bitmap ExtractPages
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pages_extract_pages_light_2x; }
        }

        public System.Drawing.Bitmap InsertBlankPage
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pages_insert_blank_page_light_2x; }
        }

        public System.Drawing.Bitmap InsertPages
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pages_insert_pages_light_2x; }
        }

        /// <summary>
        /// NewFile reads the blank_pdf resource.
        /// </summary>
        public System.Drawing.Bitmap NewFile
        {
            get { return Mirilix.Windows.UI.Properties.Resources.blank_pdf_light_2x; }
        }

        public System.Drawing.Bitmap NumberPages
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pages_number_pages_light_2x; }
        }

        public System.Drawing.Bitmap PageSetup
        {
            get { return Mirilix.Windows.UI.Properties.Resources.page_setup_light_2x; }
        }

        public System.Drawing.Bitmap DocumentProperties
        {
            get { return Mirilix.Windows.UI.Properties.Resources.document_properties_light_2x; }
        }

        public System.Drawing.Bitmap ReplacePages
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pages_replace_pages_light_2x; }
        }

        /// <summary>
        /// RotateCounterClockwise maps to the ccw resource and RotateClockwise to the cw one.
        /// Swapping these two getters flips the arrows shown to the user.
        /// </summary>
        public System.Drawing.Bitmap RotateCounterClockwise
        {
            get { return Mirilix.Windows.UI.Properties.Resources.rotate_ccw_light_2x; }
        }

        public System.Drawing.Bitmap RotateClockwise
        {
            get { return Mirilix.Windows.UI.Properties.Resources.rotate_cw_light_2x; }
        }

        public System.Drawing.Bitmap Template
        {
            get { return Mirilix.Windows.UI.Properties.Resources.template_light_2x; }
        }

        public System.Drawing.Bitmap TemplateSave
        {
            get { return Mirilix.Windows.UI.Properties.Resources.template_save_light_2x; }
        }

        public System.Drawing.Bitmap TemplateDelete
        {
            get { return Mirilix.Windows.UI.Properties.Resources.template_delete_light_2x; }
        }

        public System.Drawing.Bitmap TranslateMarkups
        {
            get { return Mirilix.Windows.UI.Properties.Resources.translate_markups_light_2x; }
        }

        /// <summary>
        /// Returns the same resource as ThumbnailsCreatePage, so these two members always show one
        /// image while both getters stay as written.
        /// </summary>
        public System.Drawing.Bitmap ThumbnailsCreatePageLabels
        {
            get { return Mirilix.Windows.UI.Properties.Resources.thumbnails_create_page_label_light_2x; }
        }

        public System.Drawing.Bitmap WebTab
        {
            get { return Mirilix.Windows.UI.Properties.Resources.webtab_light_2x; }
        }

        /// <summary>
        /// WebTabRefresh and the general Refresh slot near the end both read webtab_refresh, so the
        /// general refresh icon follows any change to the web tab image.
        /// </summary>
        public System.Drawing.Bitmap WebTabRefresh
        {
            get { return Mirilix.Windows.UI.Properties.Resources.webtab_refresh_light_2x; }
        }

        public System.Drawing.Bitmap WebTabAddToFavorites
        {
            get { return Mirilix.Windows.UI.Properties.Resources.webtab_favorites_light_2x; }
        }

        public System.Drawing.Bitmap OCR
        {
            get { return Mirilix.Windows.UI.Properties.Resources.ocr_light_2x; }
        }

        public System.Drawing.Bitmap BatchOCR
        {
            get { return Mirilix.Windows.UI.Properties.Resources.ocr_batch_light_2x; }
        }

        public System.Drawing.Bitmap Javascript
        {
            get { return Mirilix.Windows.UI.Properties.Resources.javascript_light_2x; }
        }

        public System.Drawing.Bitmap Thumbnails
        {
            get { return Mirilix.Windows.UI.Properties.Resources.thumbnails_light_2x; }
        }

        public System.Drawing.Bitmap Spaces
        {
            get { return Mirilix.Windows.UI.Properties.Resources.spaces_light_2x; }
        }

        public System.Drawing.Bitmap Pan
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pan_light_2x; }
        }

        /// <summary>
        /// The navigation slots map NavBegin and NavEnd to the first_page and last_page resources,
        /// and NavNext and NavPrevious to the next_page and previous_page ones. The view-history
        /// pair reads the *_view resources.
        /// </summary>
        public System.Drawing.Bitmap NavBegin
        {
            get { return Mirilix.Windows.UI.Properties.Resources.nav_first_page_light_2x; }
        }

        public System.Drawing.Bitmap NavEnd
        {
            get { return Mirilix.Windows.UI.Properties.Resources.nav_last_page_light_2x; }
        }

        public System.Drawing.Bitmap NavNext
        {
            get { return Mirilix.Windows.UI.Properties.Resources.nav_next_page_light_2x; }
        }

        public System.Drawing.Bitmap NavPrevious
        {
            get { return Mirilix.Windows.UI.Properties.Resources.nav_previous_page_light_2x; }
        }

        public System.Drawing.Bitmap NavNextView
        {
            get { return Mirilix.Windows.UI.Properties.Resources.nav_next_view_light_2x; }
        }

        public System.Drawing.Bitmap NavPreviousView
        {
            get { return Mirilix.Windows.UI.Properties.Resources.nav_previous_view_light_2x; }
        }

        /// <summary>
        /// ViewSideBySide reads the side_by_side_mode resource, a different file from the
        /// continuous side-by-side one behind ViewScrollingPagesSideBySide.
        /// </summary>
        public System.Drawing.Bitmap ViewSideBySide
        {
            get { return Mirilix.Windows.UI.Properties.Resources.view_side_by_side_mode_light_2x; }
        }

        public System.Drawing.Bitmap Zoom
        {
            get { return Mirilix.Windows.UI.Properties.Resources.zoom_light_2x; }
        }

        public System.Drawing.Bitmap ZoomIn
        {
            get { return Mirilix.Windows.UI.Properties.Resources.zoom_in_light_2x; }
        }

        public System.Drawing.Bitmap ZoomOut
        {
            get { return Mirilix.Windows.UI.Properties.Resources.zoom_out_light_2x; }
        }

        public System.Drawing.Bitmap ShowGrid
        {
            get { return Mirilix.Windows.UI.Properties.Resources.show_grid_light_2x; }
        }

        public System.Drawing.Bitmap SnapToGrid
        {
            get { return Mirilix.Windows.UI.Properties.Resources.snap_to_grid_light_2x; }
        }

        public System.Drawing.Bitmap SnapToContent
        {
            get { return Mirilix.Windows.UI.Properties.Resources.snap_to_content_light_2x; }
        }

        public System.Drawing.Bitmap SnapToMarkup
        {
            get { return Mirilix.Windows.UI.Properties.Resources.snap_to_markup_light_2x; }
        }

        public System.Drawing.Bitmap ViewFullPage
        {
            get { return Mirilix.Windows.UI.Properties.Resources.view_full_page_light_2x; }
        }

        /// <summary>
        /// ViewScrollingPages reads view_continuous_mode, while ViewScrollingPagesFitWidth reads
        /// view_continuous with no mode suffix. The two names differ only by that suffix and are
        /// easy to swap by mistake.
        /// </summary>
        public System.Drawing.Bitmap ViewScrollingPages
        {
            get { return Mirilix.Windows.UI.Properties.Resources.view_continuous_mode_light_2x; }
        }

        public System.Drawing.Bitmap ViewScrollingPagesFitWidth
        {
            get { return Mirilix.Windows.UI.Properties.Resources.view_continuous_light_2x; }
        }

        public System.Drawing.Bitmap ViewScrollingPagesSideBySide
        {
            get { return Mirilix.Windows.UI.Properties.Resources.view_continuous_side_by_side_mode_light_2x; }
        }

        public System.Drawing.Bitmap ViewActual
        {
            get { return Mirilix.Windows.UI.Properties.Resources.view_actual_size_light_2x; }
        }

        public System.Drawing.Bitmap ViewFitToPage
        {
            get { return Mirilix.Windows.UI.Properties.Resources.view_fit_page_light_2x; }
        }

        public System.Drawing.Bitmap ViewFitWidth
        {
            get { return Mirilix.Windows.UI.Properties.Resources.view_fit_width_light_2x; }
        }

        public System.Drawing.Bitmap ViewSingle
        {
            get { return Mirilix.Windows.UI.Properties.Resources.view_single_page_mode_light_2x; }
        }

        public System.Drawing.Bitmap PresentationMode
        {
            get { return Mirilix.Windows.UI.Properties.Resources.view_presentation_light_2x; }
        }

        public System.Drawing.Bitmap FullScreen
        {
            get { return Mirilix.Windows.UI.Properties.Resources.view_full_screen_light_2x; }
        }

        public System.Drawing.Bitmap SynchronizeViews
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sync_views_light_2x; }
        }

        public System.Drawing.Bitmap SplitVertical
        {
            get { return Mirilix.Windows.UI.Properties.Resources.split_vertically_light_2x; }
        }

        public System.Drawing.Bitmap SplitHorizontal
        {
            get { return Mirilix.Windows.UI.Properties.Resources.split_horizontally_light_2x; }
        }

        /// <summary>
        /// Unsplit reads split_delete, a sibling of the split_vertically and split_horizontally
        /// resources used just above.
        /// </summary>
        public System.Drawing.Bitmap Unsplit
        {
            get { return Mirilix.Windows.UI.Properties.Resources.split_delete_light_2x; }
        }

        public System.Drawing.Bitmap ViewToggleRuler
        {
            get { return Mirilix.Windows.UI.Properties.Resources.rulers_light_2x; }
        }

        public System.Drawing.Bitmap SetsAddFiles
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_add_files_light_2x; }
        }

        public System.Drawing.Bitmap SetsClose
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_close_light_2x; }
        }

        /// <summary>
        /// SetsModifySingular reads plain sets_modify.
        /// </summary>
        public System.Drawing.Bitmap SetsModifySingular
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_modify_light_2x; }
        }

        public System.Drawing.Bitmap SetsNew
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_new_light_2x; }
        }

        public System.Drawing.Bitmap SetsOpen
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_open_light_2x; }
        }

        public System.Drawing.Bitmap SetsPrint
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_print_light_2x; }
        }

        public System.Drawing.Bitmap SetsPublish
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_publish_light_2x; }
        }

        public System.Drawing.Bitmap SetsSave
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_save_light_2x; }
        }

        /// <summary>
        /// SetsSaveAs reads sets_publish, the same resource as SetsPublish, while SetsSave has its
        /// own file. Editing the publish image therefore changes the save-as slot too.
        /// </summary>
        public System.Drawing.Bitmap SetsSaveAs
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_publish_light_2x; }
        }

        public System.Drawing.Bitmap SetsToggleView
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_toggle_view_light_2x; }
        }

        public System.Drawing.Bitmap EditTags
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tags_light_2x; }
        }

        public System.Drawing.Bitmap DigitalSignatureValid
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_valid_light_2x; }
        }

        public System.Drawing.Bitmap DigitalSignatureAdd
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_add_light_2x; }
        }

        public System.Drawing.Bitmap Export
        {
            get { return Mirilix.Windows.UI.Properties.Resources.export_light_2x; }
        }

        public System.Drawing.Bitmap FileAttachment
        {
            get { return Mirilix.Windows.UI.Properties.Resources.attachment_light_2x; }
        }

        /// <summary>
        /// _3DPlus reads _3d_add and carries the leading underscore that digit-first names need.
        /// </summary>
        public System.Drawing.Bitmap _3DPlus
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_add_light_2x; }
        }

        /// <summary>
        /// ImportMarkups and the general Import slot both read the import resource, so both slots
        /// show one image.
        /// </summary>
        public System.Drawing.Bitmap ImportMarkups
        {
            get { return Mirilix.Windows.UI.Properties.Resources.import_light_2x; }
        }

        public System.Drawing.Bitmap MarkupReply
        {
            get { return Mirilix.Windows.UI.Properties.Resources.markups_list_reply_light_2x; }
        }

        public System.Drawing.Bitmap TextHighlight
        {
            get { return Mirilix.Windows.UI.Properties.Resources.search_text_highlight_light_2x; }
        }

        public System.Drawing.Bitmap TextInsert
        {
            get { return Mirilix.Windows.UI.Properties.Resources.advanced_text_insert_light_2x; }
        }

        public System.Drawing.Bitmap TextUnderline
        {
            get { return Mirilix.Windows.UI.Properties.Resources.advanced_text_underline_light_2x; }
        }

        public System.Drawing.Bitmap TextSquiggly
        {
            get { return Mirilix.Windows.UI.Properties.Resources.advanced_text_squiggly_light_2x; }
        }

        /// <summary>
        /// TextStrikeout reads a resource named with strikethrough.
        /// </summary>
        public System.Drawing.Bitmap TextStrikeout
        {
            get { return Mirilix.Windows.UI.Properties.Resources.advanced_text_strikethrough_light_2x; }
        }

        public System.Drawing.Bitmap TextColor
        {
            get { return Mirilix.Windows.UI.Properties.Resources.text_color_light_2x; }
        }

        /// <summary>
        /// Superscript and subscript read resources with no text_ prefix, unlike the text-alignment
        /// slots that follow.
        /// </summary>
        public System.Drawing.Bitmap TextSuperscript
        {
            get { return Mirilix.Windows.UI.Properties.Resources.superscript_light_2x; }
        }

        public System.Drawing.Bitmap TextSubscript
        {
            get { return Mirilix.Windows.UI.Properties.Resources.subscript_light_2x; }
        }

        public System.Drawing.Bitmap TextAlignLeft
        {
            get { return Mirilix.Windows.UI.Properties.Resources.text_align_left_light_2x; }
        }

        public System.Drawing.Bitmap TextAlignCenter
        {
            get { return Mirilix.Windows.UI.Properties.Resources.text_align_center_light_2x; }
        }

        public System.Drawing.Bitmap TextAlignRight
        {
            get { return Mirilix.Windows.UI.Properties.Resources.text_align_right_light_2x; }
        }

        /// <summary>
        /// The vertical text-alignment slots read text_align_top, text_align_middle and
        /// text_align_bottom, with no v in the names. They sit in the same text_align_ group as the
        /// horizontal ones, told apart only by the last word.
        /// </summary>
        public System.Drawing.Bitmap TextVAlignTop
        {
            get { return Mirilix.Windows.UI.Properties.Resources.text_align_top_light_2x; }
        }

        public System.Drawing.Bitmap TextVAlignMiddle
        {
            get { return Mirilix.Windows.UI.Properties.Resources.text_align_middle_light_2x; }
        }

        public System.Drawing.Bitmap TextVAlignBottom
        {
            get { return Mirilix.Windows.UI.Properties.Resources.text_align_bottom_light_2x; }
        }

        public System.Drawing.Bitmap Print
        {
            get { return Mirilix.Windows.UI.Properties.Resources.print_light_2x; }
        }

        public System.Drawing.Bitmap ReduceFileSize
        {
            get { return Mirilix.Windows.UI.Properties.Resources.reduce_file_size_light_2x; }
        }

        /// <summary>
        /// BatchSummary and Summary both read the summary resource, so the batch and single actions
        /// look the same.
        /// </summary>
        public System.Drawing.Bitmap BatchSummary
        {
            get { return Mirilix.Windows.UI.Properties.Resources.summary_light_2x; }
        }

        public System.Drawing.Bitmap Summary
        {
            get { return Mirilix.Windows.UI.Properties.Resources.summary_light_2x; }
        }

        /// <summary>
        /// RevisionHistory reads studio_versions, and OpenProjectCopy reads studio_project_open.
        /// Both live under the studio_ prefix, not under names that match these properties.
        /// </summary>
        public System.Drawing.Bitmap RevisionHistory
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_versions_light_2x; }
        }

        public System.Drawing.Bitmap OpenProjectCopy
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_project_open_light_2x; }
        }

        /// <summary>
        /// EditOffline and StudioWorkOffline both read studio_go_offline, so editing that image
        /// changes both slots.
        /// </summary>
        public System.Drawing.Bitmap EditOffline
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_go_offline_light_2x; }
        }

        /// <summary>
        /// DiscardChanges shows the same trash image as Trash.
        /// </summary>
        public System.Drawing.Bitmap DiscardChanges
        {
            get { return Mirilix.Windows.UI.Properties.Resources.trash_light_2x; }
        }

        public System.Drawing.Bitmap Import
        {
            get { return Mirilix.Windows.UI.Properties.Resources.import_light_2x; }
        }

        public System.Drawing.Bitmap Email
        {
            get { return Mirilix.Windows.UI.Properties.Resources.email_light_2x; }
        }

        public System.Drawing.Bitmap PDFPackage
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pdf_package_light_2x; }
        }

        public System.Drawing.Bitmap PDFA
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pdfa_light_2x; }
        }

        public System.Drawing.Bitmap PDFAWarning
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pdfa_warning_light_2x; }
        }

        public System.Drawing.Bitmap PDF
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pdf_file_light_2x; }
        }

        public System.Drawing.Bitmap Save
        {
            get { return Mirilix.Windows.UI.Properties.Resources.save_light_2x; }
        }

        public System.Drawing.Bitmap SaveAll
        {
            get { return Mirilix.Windows.UI.Properties.Resources.save_all_light_2x; }
        }

        public System.Drawing.Bitmap SaveAs
        {
            get { return Mirilix.Windows.UI.Properties.Resources.save_as_light_2x; }
        }

        /// <summary>
        /// SaveProfile reads profile_save, with the words in the opposite order to the property
        /// name.
        /// </summary>
        public System.Drawing.Bitmap SaveProfile
        {
            get { return Mirilix.Windows.UI.Properties.Resources.profile_save_light_2x; }
        }

        public System.Drawing.Bitmap Open
        {
            get { return Mirilix.Windows.UI.Properties.Resources.open_light_2x; }
        }

        public System.Drawing.Bitmap DigitalSignatureSign
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_sign_light_2x; }
        }

        public System.Drawing.Bitmap DigitalSignatureCertify
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_certify_light_2x; }
        }

        public System.Drawing.Bitmap DigitalSignatureValidChanged
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_valid_changed_light_2x; }
        }

        /// <summary>
        /// Three unknown-state signature slots read resources told apart only by a trailing digit:
        /// this one reads unknown3, DigitalSignatureUnknown reads unknown2 and
        /// DigitalSignatureUnknownWithChanges reads unknown1. Only these getters tie each state to
        /// its digit, so keep the mapping when editing any of them.
        /// </summary>
        public System.Drawing.Bitmap DigitalSignatureNotYetVerified
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_unknown3_light_2x; }
        }

        public System.Drawing.Bitmap DigitalSignatureUnknown
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_unknown2_light_2x; }
        }

        public System.Drawing.Bitmap DigitalSignatureUnknownWithChanges
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_unknown1_light_2x; }
        }

        public System.Drawing.Bitmap DigitalSignatureInvalid
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_invalid_light_2x; }
        }

        public System.Drawing.Bitmap DigitalSignatureValidate
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_validate_light_2x; }
        }

        public System.Drawing.Bitmap Administrator
        {
            get { return Mirilix.Windows.UI.Properties.Resources.mirilix_administrator_light_2x; }
        }

        public System.Drawing.Bitmap Search
        {
            get { return Mirilix.Windows.UI.Properties.Resources.search_light_2x; }
        }

        /// <summary>
        /// The search-result arrows read search_next_result and search_previous_result, not the
        /// chevron resources used by the general arrows.
        /// </summary>
        public System.Drawing.Bitmap SearchNext
        {
            get { return Mirilix.Windows.UI.Properties.Resources.search_next_result_light_2x; }
        }

        public System.Drawing.Bitmap SearchPrevious
        {
            get { return Mirilix.Windows.UI.Properties.Resources.search_previous_result_light_2x; }
        }

        public System.Drawing.Bitmap SetsSearch
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_search_light_2x; }
        }

        public System.Drawing.Bitmap BFX
        {
            get { return Mirilix.Windows.UI.Properties.Resources.file_access_bfx_light_2x; }
        }

        /// <summary>
        /// Esc and Shift read resources under the tablet_ prefix.
        /// </summary>
        public System.Drawing.Bitmap Esc
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tablet_esc_light_2x; }
        }

        public System.Drawing.Bitmap Shift
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tablet_shift_light_2x; }
        }

        public System.Drawing.Bitmap ReuseMarkupTools
        {
            get { return Mirilix.Windows.UI.Properties.Resources.reuse_light_2x; }
        }

        public System.Drawing.Bitmap Crosshair
        {
            get { return Mirilix.Windows.UI.Properties.Resources.crosshair_light_2x; }
        }

        public System.Drawing.Bitmap Disconnected
        {
            get { return Mirilix.Windows.UI.Properties.Resources.disconnected_light_2x; }
        }

        public System.Drawing.Bitmap Connected
        {
            get { return Mirilix.Windows.UI.Properties.Resources.connected_light_2x; }
        }

        public System.Drawing.Bitmap Create
        {
            get { return Mirilix.Windows.UI.Properties.Resources.create_light_2x; }
        }

        public System.Drawing.Bitmap CreateMultiple
        {
            get { return Mirilix.Windows.UI.Properties.Resources.create_multiple_light_2x; }
        }

        /// <summary>
        /// Binder reads the combine resource, and Scan reads scanner.
        /// </summary>
        public System.Drawing.Bitmap Binder
        {
            get { return Mirilix.Windows.UI.Properties.Resources.combine_light_2x; }
        }

        public System.Drawing.Bitmap Scan
        {
            get { return Mirilix.Windows.UI.Properties.Resources.scanner_light_2x; }
        }

        public System.Drawing.Bitmap Revu
        {
            get { return Mirilix.Windows.UI.Properties.Resources.revu_light_2x; }
        }

        /// <summary>
        /// Script reads the scripting resource, which is separate from the javascript one behind
        /// Javascript.
        /// </summary>
        public System.Drawing.Bitmap Script
        {
            get { return Mirilix.Windows.UI.Properties.Resources.scripting_light_2x; }
        }

        public System.Drawing.Bitmap Forms
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_light_2x; }
        }

        public System.Drawing.Bitmap FormsButton
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_button_light_2x; }
        }

        public System.Drawing.Bitmap FormsTextField
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_text_field_light_2x; }
        }

        public System.Drawing.Bitmap FormsListBox
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_list_box_light_2x; }
        }

        public System.Drawing.Bitmap FormsComboBox
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_combo_box_light_2x; }
        }

        public System.Drawing.Bitmap FormsCheckBox
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_check_box_light_2x; }
        }

        public System.Drawing.Bitmap FormsRadioButton
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_radio_button_light_2x; }
        }

        public System.Drawing.Bitmap FormsDigitalSignature
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_digital_signature_light_2x; }
        }

        /// <summary>
        /// FormsAutomator reads forms_automatic_detection.
        /// </summary>
        public System.Drawing.Bitmap FormsAutomator
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_automatic_detection_light_2x; }
        }

        public System.Drawing.Bitmap FormsAppearance
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_appearance_light_2x; }
        }

        public System.Drawing.Bitmap FormsCalculation
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_calculation_light_2x; }
        }

        public System.Drawing.Bitmap FormsPage
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_page_light_2x; }
        }

        public System.Drawing.Bitmap FormsRadioGroup
        {
            get { return Mirilix.Windows.UI.Properties.Resources.forms_radio_group_light_2x; }
        }

        public System.Drawing.Bitmap Bookmarks
        {
            get { return Mirilix.Windows.UI.Properties.Resources.bookmarks_light_2x; }
        }

        public System.Drawing.Bitmap Layers
        {
            get { return Mirilix.Windows.UI.Properties.Resources.layers_light_2x; }
        }

        public System.Drawing.Bitmap MarkupsList
        {
            get { return Mirilix.Windows.UI.Properties.Resources.markups_list_light_2x; }
        }

        public System.Drawing.Bitmap MarkupSummary
        {
            get { return Mirilix.Windows.UI.Properties.Resources.markups_list_summary_light_2x; }
        }

        /// <summary>
        /// _3DModelTree reads the bare _3d resource, the shortest name in the 3D group, while
        /// DefaultView reads _3d_views.
        /// </summary>
        public System.Drawing.Bitmap _3DModelTree
        {
            get { return Mirilix.Windows.UI.Properties.Resources._3d_light_2x; }
        }

        /// <summary>
        /// Signatures reads the digital_signatures resource, the base name of every
        /// digital_signatures_* variant used above.
        /// </summary>
        public System.Drawing.Bitmap Signatures
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_light_2x; }
        }

        public System.Drawing.Bitmap Sets
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sets_light_2x; }
        }

        public System.Drawing.Bitmap MeasurementsTab
        {
            get { return Mirilix.Windows.UI.Properties.Resources.measurements_light_2x; }
        }

        public System.Drawing.Bitmap ToolChest
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tool_chest_light_2x; }
        }

        public System.Drawing.Bitmap FileAccess
        {
            get { return Mirilix.Windows.UI.Properties.Resources.file_access_light_2x; }
        }

        public System.Drawing.Bitmap Studio
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_light_2x; }
        }

        public System.Drawing.Bitmap Links
        {
            get { return Mirilix.Windows.UI.Properties.Resources.links_light_2x; }
        }

        public System.Drawing.Bitmap Legends
        {
            get { return Mirilix.Windows.UI.Properties.Resources.legends_light_2x; }
        }

        public System.Drawing.Bitmap Profile
        {
            get { return Mirilix.Windows.UI.Properties.Resources.profile_light_2x; }
        }

        public System.Drawing.Bitmap DimmerOn
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dimmer_on_light_2x; }
        }

        public System.Drawing.Bitmap DimmerOff
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dimmer_off_light_2x; }
        }

        /// <summary>
        /// Status reads from the markups_list_ group, alongside Columns, MarkupGroup, MarkupReply
        /// and MarkupSummary.
        /// </summary>
        public System.Drawing.Bitmap Status
        {
            get { return Mirilix.Windows.UI.Properties.Resources.markups_list_status_light_2x; }
        }

        /// <summary>
        /// ColorLine and ColorFill read line_color and fill_color, with the words in the opposite
        /// order to the property names.
        /// </summary>
        public System.Drawing.Bitmap ColorLine
        {
            get { return Mirilix.Windows.UI.Properties.Resources.line_color_light_2x; }
        }

        public System.Drawing.Bitmap ColorFill
        {
            get { return Mirilix.Windows.UI.Properties.Resources.fill_color_light_2x; }
        }

        public System.Drawing.Bitmap HatchPattern
        {
            get { return Mirilix.Windows.UI.Properties.Resources.hatch_light_2x; }
        }

        public System.Drawing.Bitmap Opacity
        {
            get { return Mirilix.Windows.UI.Properties.Resources.opacity_light_2x; }
        }

        public System.Drawing.Bitmap LineStart
        {
            get { return Mirilix.Windows.UI.Properties.Resources.line_start_light_2x; }
        }

        public System.Drawing.Bitmap LineEnd
        {
            get { return Mirilix.Windows.UI.Properties.Resources.line_end_light_2x; }
        }

        public System.Drawing.Bitmap LineStyle
        {
            get { return Mirilix.Windows.UI.Properties.Resources.line_style_light_2x; }
        }

        public System.Drawing.Bitmap LineWidth
        {
            get { return Mirilix.Windows.UI.Properties.Resources.line_width_light_2x; }
        }

        public System.Drawing.Bitmap MakeHighlight
        {
            get { return Mirilix.Windows.UI.Properties.Resources.make_highlight_light_2x; }
        }

        public System.Drawing.Bitmap LockRed
        {
            get { return Mirilix.Windows.UI.Properties.Resources.lock_red_light_2x; }
        }

        /// <summary>
        /// The sort slots read resources named for their picture, not their action: calendar for
        /// SortDate, history for SortHistory and sort_alpha for SortAlphabetical.
        /// </summary>
        public System.Drawing.Bitmap SortDate
        {
            get { return Mirilix.Windows.UI.Properties.Resources.calendar_light_2x; }
        }

        public System.Drawing.Bitmap Folder
        {
            get { return Mirilix.Windows.UI.Properties.Resources.folder_light_2x; }
        }

        public System.Drawing.Bitmap Frequency
        {
            get { return Mirilix.Windows.UI.Properties.Resources.frequency_light_2x; }
        }

        public System.Drawing.Bitmap SortHistory
        {
            get { return Mirilix.Windows.UI.Properties.Resources.history_light_2x; }
        }

        public System.Drawing.Bitmap SortAlphabetical
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sort_alpha_light_2x; }
        }

        public System.Drawing.Bitmap StudioRogue
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_rogue_light_2x; }
        }

        public System.Drawing.Bitmap StudioUserCheckedOut
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_user_checked_out_light_2x; }
        }

        public System.Drawing.Bitmap StudioSessionCreate
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_session_create_light_2x; }
        }

        public System.Drawing.Bitmap StudioProjectCreate
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_project_create_light_2x; }
        }

        public System.Drawing.Bitmap StudioJoin
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_join_light_2x; }
        }

        public System.Drawing.Bitmap StudioLeave
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_leave_light_2x; }
        }

        public System.Drawing.Bitmap StudioSessionFinalize
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_session_finalize_light_2x; }
        }

        public System.Drawing.Bitmap StudioSync
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_sync_light_2x; }
        }

        public System.Drawing.Bitmap StudioSessionSettings
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_session_settings_light_2x; }
        }

        public System.Drawing.Bitmap StudioProjectSettings
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_project_settings_light_2x; }
        }

        public System.Drawing.Bitmap StudioHome
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_home_light_2x; }
        }

        public System.Drawing.Bitmap StudioUploadFile
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_upload_file_light_2x; }
        }

        /// <summary>
        /// StudioSessions and StudioSession both read studio_session. The orange, red and inactive
        /// variants each read their own resource.
        /// </summary>
        public System.Drawing.Bitmap StudioSessions
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_session_light_2x; }
        }

        public System.Drawing.Bitmap StudioProjects
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_project_light_2x; }
        }

        public System.Drawing.Bitmap StudioWorkOffline
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_go_offline_light_2x; }
        }

        public System.Drawing.Bitmap StudioWorkOnline
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_go_online_light_2x; }
        }

        public System.Drawing.Bitmap StudioSession
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_session_light_2x; }
        }

        public System.Drawing.Bitmap StudioSessionOrange
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_session_orange_light_2x; }
        }

        public System.Drawing.Bitmap StudioSessionRed
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_session_red_light_2x; }
        }

        public System.Drawing.Bitmap StudioSessionInactive
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_session_inactive_light_2x; }
        }

        public System.Drawing.Bitmap StudioSessionInactiveOrange
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_session_inactive_orange_light_2x; }
        }

        public System.Drawing.Bitmap StudioSessionInactiveRed
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_session_inactive_red_light_2x; }
        }

        public System.Drawing.Bitmap StudioAttendee
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_attendee_light_2x; }
        }

        public System.Drawing.Bitmap StudioAttendeeFollow
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_attendee_follow_light_2x; }
        }

        public System.Drawing.Bitmap StudioAttendeeFilter
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_attendee_filter_light_2x; }
        }

        public System.Drawing.Bitmap StudioAttendeeAccess
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_attendee_access_light_2x; }
        }

        public System.Drawing.Bitmap StudioNotification
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_notification_light_2x; }
        }

        /// <summary>
        /// StudioGroup reads studio_groups, in the plural.
        /// </summary>
        public System.Drawing.Bitmap StudioGroup
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_groups_light_2x; }
        }

        public System.Drawing.Bitmap StudioDrawings
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_drawings_light_2x; }
        }

        /// <summary>
        /// Chat reads studio_chat, the same prefix as the multiple-markups resource near the top.
        /// </summary>
        public System.Drawing.Bitmap Chat
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_chat_light_2x; }
        }

        /// <summary>
        /// ToolChestSymbol reads tool_chest_mode_symbol. The other tool chest slots read
        /// tool_chest_* names without mode.
        /// </summary>
        public System.Drawing.Bitmap ToolChestSymbol
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tool_chest_mode_symbol_light_2x; }
        }

        public System.Drawing.Bitmap ToolChestDetail
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tool_chest_detail_light_2x; }
        }

        public System.Drawing.Bitmap ToolChestScale
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tool_chest_scale_light_2x; }
        }

        public System.Drawing.Bitmap MyTools
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tool_chest_my_tools_light_2x; }
        }

        public System.Drawing.Bitmap RecentTools
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tool_chest_recent_tools_light_2x; }
        }

        public System.Drawing.Bitmap ToolSet
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tool_chest_tool_set_light_2x; }
        }

        public System.Drawing.Bitmap ToolsAdd
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tool_chest_add_tool_light_2x; }
        }

        public System.Drawing.Bitmap TabClose
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tab_close_light_2x; }
        }

        public System.Drawing.Bitmap TabCloseHover
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tab_close_hover_light_2x; }
        }

        /// <summary>
        /// Differs from CheckMark only in letter case and reads the same resource, so the two slots
        /// are separate members that show one image.
        /// </summary>
        public System.Drawing.Bitmap Checkmark
        {
            get { return Mirilix.Windows.UI.Properties.Resources.checkmark_light_2x; }
        }

        public System.Drawing.Bitmap Triangle
        {
            get { return Mirilix.Windows.UI.Properties.Resources.triangle_light_2x; }
        }

        public System.Drawing.Bitmap Square
        {
            get { return Mirilix.Windows.UI.Properties.Resources.square_light_2x; }
        }

        public System.Drawing.Bitmap Diamond
        {
            get { return Mirilix.Windows.UI.Properties.Resources.diamond_light_2x; }
        }

        public System.Drawing.Bitmap Circle
        {
            get { return Mirilix.Windows.UI.Properties.Resources.circle_light_2x; }
        }

        /// <summary>
        /// CapturePause and CapturePlay read the same pause and play resources as Pause and Play,
        /// so the capture controls change whenever those general images do.
        /// </summary>
        public System.Drawing.Bitmap CapturePause
        {
            get { return Mirilix.Windows.UI.Properties.Resources.pause_light_2x; }
        }

        public System.Drawing.Bitmap CapturePlay
        {
            get { return Mirilix.Windows.UI.Properties.Resources.play_light_2x; }
        }

        /// <summary>
        /// Within the capture group the suffix varies by member: video, shutter, image, record and
        /// settings read 4x resources, while camera flip, both microphone slots and take picture
        /// read 2x ones. Moving one slot to the other size means changing its generated resource
        /// name.
        /// </summary>
        public System.Drawing.Bitmap CaptureVideo
        {
            get { return Mirilix.Windows.UI.Properties.Resources.capture_video_light_4x; }
        }

        public System.Drawing.Bitmap CaptureShutter
        {
            get { return Mirilix.Windows.UI.Properties.Resources.capture_shutter_light_4x; }
        }

        public System.Drawing.Bitmap CaptureImage
        {
            get { return Mirilix.Windows.UI.Properties.Resources.capture_image_light_4x; }
        }

        public System.Drawing.Bitmap CaptureCameraFlip
        {
            get { return Mirilix.Windows.UI.Properties.Resources.capture_camera_flip_light_2x; }
        }

        public System.Drawing.Bitmap CaptureRecord
        {
            get { return Mirilix.Windows.UI.Properties.Resources.capture_record_light_4x; }
        }

        public System.Drawing.Bitmap CaptureSettings
        {
            get { return Mirilix.Windows.UI.Properties.Resources.capture_settings_light_4x; }
        }

        public System.Drawing.Bitmap CaptureMic
        {
            get { return Mirilix.Windows.UI.Properties.Resources.capture_mic_light_2x; }
        }

        public System.Drawing.Bitmap CaptureMicOff
        {
            get { return Mirilix.Windows.UI.Properties.Resources.capture_mic_off_light_2x; }
        }

        public System.Drawing.Bitmap Chevron
        {
            get { return Mirilix.Windows.UI.Properties.Resources.chevron_down_light_2x; }
        }

        public System.Drawing.Bitmap EmailTemplates
        {
            get { return Mirilix.Windows.UI.Properties.Resources.template_email_light_2x; }
        }

        public System.Drawing.Bitmap Unlock
        {
            get { return Mirilix.Windows.UI.Properties.Resources.unlock_light_2x; }
        }

        public System.Drawing.Bitmap RevuModeView
        {
            get { return Mirilix.Windows.UI.Properties.Resources.revu_mode_view_light_2x; }
        }

        public System.Drawing.Bitmap RevuModeMarkup
        {
            get { return Mirilix.Windows.UI.Properties.Resources.revu_mode_markup_light_2x; }
        }

        public System.Drawing.Bitmap AddFlag
        {
            get { return Mirilix.Windows.UI.Properties.Resources.flag_add_light_2x; }
        }

        public System.Drawing.Bitmap DeleteFlag
        {
            get { return Mirilix.Windows.UI.Properties.Resources.flag_delete_light_2x; }
        }

        /// <summary>
        /// The file-access slots read resources under the file_access_ prefix. RecentFiles maps to
        /// recents and FileExplorer to local.
        /// </summary>
        public System.Drawing.Bitmap RecentFiles
        {
            get { return Mirilix.Windows.UI.Properties.Resources.file_access_recents_light_2x; }
        }

        public System.Drawing.Bitmap FileExplorer
        {
            get { return Mirilix.Windows.UI.Properties.Resources.file_access_local_light_2x; }
        }

        public System.Drawing.Bitmap Reopen
        {
            get { return Mirilix.Windows.UI.Properties.Resources.file_access_reopen_light_2x; }
        }

        public System.Drawing.Bitmap Sort
        {
            get { return Mirilix.Windows.UI.Properties.Resources.sort_light_2x; }
        }

        public System.Drawing.Bitmap UpOneLevel
        {
            get { return Mirilix.Windows.UI.Properties.Resources.file_access_folder_level_up_light_2x; }
        }

        public System.Drawing.Bitmap CreateNewFolder
        {
            get { return Mirilix.Windows.UI.Properties.Resources.file_access_new_folder_light_2x; }
        }

        public System.Drawing.Bitmap Unpin
        {
            get { return Mirilix.Windows.UI.Properties.Resources.file_access_unpin_light_2x; }
        }

        /// <summary>
        /// The three dynamic fill slots read dynamic_fill_boundary, dynamic_fill_fill and
        /// dynamic_fill. The last is shared with RoomExtraction.
        /// </summary>
        public System.Drawing.Bitmap DynamicFillBoundary
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dynamic_fill_boundary_light_2x; }
        }

        public System.Drawing.Bitmap DynamicFillFill
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dynamic_fill_fill_light_2x; }
        }

        public System.Drawing.Bitmap DynamicFill
        {
            get { return Mirilix.Windows.UI.Properties.Resources.dynamic_fill_light_2x; }
        }

        public System.Drawing.Bitmap RevuBlue
        {
            get { return Mirilix.Windows.UI.Properties.Resources.revu_blue_2x; }
        }

        public System.Drawing.Bitmap Help
        {
            get { return Mirilix.Windows.UI.Properties.Resources.help_light_2x; }
        }

        public System.Drawing.Bitmap CaptureTakePicture
        {
            get { return Mirilix.Windows.UI.Properties.Resources.capture_take_picture_light_2x; }
        }

        /// <summary>
        /// The three locked signature states read separate digital_signatures_*_locked resources,
        /// apart from the unlocked valid, invalid and unknown images above.
        /// </summary>
        public System.Drawing.Bitmap InvalidLockedSignature
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_invalid_locked_light_2x; }
        }

        public System.Drawing.Bitmap ValidLockedSignature
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_valid_locked_light_2x; }
        }

        public System.Drawing.Bitmap UnknownLockedSignature
        {
            get { return Mirilix.Windows.UI.Properties.Resources.digital_signatures_unknown_locked_light_2x; }
        }

        public System.Drawing.Bitmap Warning
        {
            get { return Mirilix.Windows.UI.Properties.Resources.warning_light_2x; }
        }

        /// <summary>
        /// Shares webtab_refresh with WebTabRefresh, so there is no refresh image separate from the
        /// web tab one.
        /// </summary>
        public System.Drawing.Bitmap Refresh
        {
            get { return Mirilix.Windows.UI.Properties.Resources.webtab_refresh_light_2x; }
        }

        public System.Drawing.Bitmap StudioDefaultPermissions
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_default_permissions_light_2x; }
        }

        public System.Drawing.Bitmap StudioUser
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_user_light_2x; }
        }

        public System.Drawing.Bitmap StudioInviteUser
        {
            get { return Mirilix.Windows.UI.Properties.Resources.studio_invite_user_light_2x; }
        }

        /// <summary>
        /// The resource read here has no light part in its name, unlike its tool chest neighbours.
        /// </summary>
        public System.Drawing.Bitmap ToolChestUploadError
        {
            get { return Mirilix.Windows.UI.Properties.Resources.tool_chest_upload_error_2x; }
        }

        /// <summary>
        /// The generated names for the two alert resources keep their capitals, Alert_Pre_Light_2x
        /// and Alert_Post_Light_2x, so these getters must use that casing to compile.
        /// </summary>
        public System.Drawing.Bitmap AlertPreWarning
        {
            get { return Mirilix.Windows.UI.Properties.Resources.Alert_Pre_Light_2x; }
        }

        public System.Drawing.Bitmap AlertPostWarning
        {
            get { return Mirilix.Windows.UI.Properties.Resources.Alert_Post_Light_2x; }
        }
        // IImages members read from the resources of the same names (pencil has only 2x/4x images;
        // no threat-detection image stands in the resources, so that one is read by its name from the resource manager).
        public System.Drawing.Bitmap Pencil => Properties.Resources.pencil_light_4x;
        /// <summary>
        /// This expression-bodied getter works the same as the block getters above. The short
        /// Properties.Resources name reaches Mirilix.Windows.UI.Properties.Resources by lookup
        /// outward from the enclosing namespace, as long as nothing named Properties is declared
        /// inside Mirilix.Windows.UI.Themes.
        /// </summary>
        public System.Drawing.Bitmap Invert => Properties.Resources.invert_light_2x;
        public System.Drawing.Bitmap Matchline => Properties.Resources.matchline_light_2x;
        public System.Drawing.Bitmap Map => Properties.Resources.map_light_2x;
        /// <summary>
        /// The key string is checked only at run time, so a misspelled key still compiles.
        /// ResourceManager.GetObject returns null for a name the resources lack, and casting null
        /// gives null, so callers get a null bitmap and no exception. A resource of another type
        /// under this key throws InvalidCastException from the getter. Resources.Culture is passed
        /// through, and when it is null the lookup uses the current UI culture.
        /// </summary>
        public System.Drawing.Bitmap StudioThreatDetection => (System.Drawing.Bitmap)Properties.Resources.ResourceManager.GetObject("studio_threat_detection_light_2x", Properties.Resources.Culture);
    }
}
