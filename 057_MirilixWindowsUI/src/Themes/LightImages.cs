namespace Mirilix.Windows.UI.Themes
{
    using System;
    using System.Drawing;
    using global::Mirilix.Windows.UI.Themes.Interfaces;

    /// <summary>
    ///   Represents all the image resources used by Revu during a Light theme.
    /// </summary>
    [Serializable]
    public class LightImages : IImages
    {
        #region IImages Members

        /// <summary>
        ///    A column heading icon.
        /// </summary>
        public Bitmap Columns
        {
            get
            {
                // Each getter reads from the strongly typed resource class rather than caching, so
                // every access goes back to the embedded resources. With the usual ResX accessor,
                // each read hands back a new Bitmap, so callers should keep the result instead of
                // calling the getter on every paint.
                return Properties.Resources.markups_list_columns_light;
            }
        }

        /// <summary>
        ///   An empty transparent space.
        /// </summary>
        public Bitmap Transparent
        {
            get
            {
                // This resource name has no _light suffix, unlike most of the others in this
                // class.
                return Properties.Resources.transparent;
            }
        }

        /// <summary>
        ///   An Action icon.
        /// </summary>
        public Bitmap Actions
        {
            get
            {
                return Properties.Resources.action_light;
            }
        }

        /// <summary>
        ///   A checkmark icon.
        /// </summary>
        public Bitmap CheckMark
        {
            get
            {
                return Properties.Resources.checkmark_light;
            }
        }

        /// <summary>
        ///   A dot icon.
        /// </summary>
        public Bitmap Dot
        {
            get
            {
                return Properties.Resources.dot_light;
            }
        }

        /// <summary>
        ///   A down arrow icon.
        /// </summary>
        public Bitmap DownArrow
        {
            get
            {
                return Properties.Resources.chevron_down_light;
            }
        }

        /// <summary>
        ///   An up arrow icon.
        /// </summary>
        public Bitmap UpArrow
        {
            get
            {
                return Properties.Resources.chevron_up_light;
            }
        }

        /// <summary>
        ///   A left arrow icon.
        /// </summary>
        public Bitmap LeftArrow
        {
            get
            {
                return Properties.Resources.chevron_left_light;
            }
        }

        /// <summary>
        ///   A right arrow icon.
        /// </summary>
        public Bitmap RightArrow
        {
            get
            {
                return Properties.Resources.chevron_right_light;
            }
        }

        /// <summary>
        ///   An up arrow icon.
        /// </summary>
        public Bitmap NumericUpArrow
        {
            get
            {
                return Properties.Resources.chevron_small_up_light;
            }
        }

        /// <summary>
        ///   A down arrow icon.
        /// </summary>
        public Bitmap NumericDownArrow
        {
            get
            {
                return Properties.Resources.chevron_small_down_light;
            }
        }

        /// <summary>
        ///   A delete close cancel icon.
        /// </summary>
        public Bitmap Delete
        {
            get
            {
                // Delete and CloseWindow return the same image, so changing this resource changes
                // both buttons.
                return Properties.Resources.delete_close_cancel_light;
            }
        }

        /// <summary>
        ///   A trash can icon.
        /// </summary>
        public Bitmap Trash
        {
            get
            {
                return Properties.Resources.trash_light;
            }
        }

        /// <summary>
        ///   A gear icon.
        /// </summary>
        public Bitmap Settings
        {
            get
            {
                return Properties.Resources.settings_light;
            }
        }

        /// <summary>
        ///   A preferences icon.
        /// </summary>
        public Bitmap Preferences
        {
            get
            {
                return Properties.Resources.preferences_light;
            }
        }

        /// <summary>
        ///   An add icon.
        /// </summary>
        public Bitmap Add
        {
            get
            {
                return Properties.Resources.add_light;
            }
        }

        /// <summary>
        /// An Add Folder icon.
        /// </summary>
        public Bitmap AddFolder
        {
            get
            {
                return Properties.Resources.pdf_package_add_folder_light;
            }
        }

        /// <summary>
        ///   A pin icon.
        /// </summary>
        public Bitmap Pin
        {
            get
            {
                return Properties.Resources.file_access_pin_light;
            }
        }

        /// <summary>
        ///   A pinned icon.
        /// </summary>
        public Bitmap Pinned
        {
            get
            {
                return Properties.Resources.file_access_pinned_light;
            }
        }

        /// <summary>
        ///   An expand icon.
        /// </summary>
        public Bitmap Expand
        {
            get
            {
                return Properties.Resources.expand_light;
            }
        }

        /// <summary>
        ///   An collapse icon.
        /// </summary>
        public Bitmap Collapse
        {
            get
            {
                return Properties.Resources.collapse_light;
            }
        }

        /// <summary>
        ///   A maximize window icon.
        /// </summary>
        public Bitmap MaximizeWindow
        {
            get
            {
                return Properties.Resources.maximize_light;
            }
        }

        /// <summary>
        ///   A restore window icon.
        /// </summary>
        public Bitmap RestoreWindow
        {
            get
            {
                return Properties.Resources.restore_light;
            }
        }

        /// <summary>
        ///   A minimize window icon.
        /// </summary>
        public Bitmap MinimizeWindow
        {
            get
            {
                return Properties.Resources.minus_minimize_light;
            }
        }

        /// <summary>
        ///   A close window icon.
        /// </summary>
        public Bitmap CloseWindow
        {
            get
            {
                // CloseWindow shares its image with Delete, so a separate close glyph needs its
                // own resource.
                return Properties.Resources.delete_close_cancel_light;
            }
        }

        /// <summary>
        ///   An extend panel to the left icon.
        /// </summary>
        public Bitmap ExtendPanelLeft
        {
            get
            {
                return Properties.Resources.extend_panel_left_light;
            }
        }

        /// <summary>
        ///   An extend panel to the right icon.
        /// </summary>
        public Bitmap ExtendPanelRight
        {
            get
            {
                return Properties.Resources.extend_panel_right_light;
            }
        }

        /// <summary>
        ///   A hyperlink icon.
        /// </summary>
        public Bitmap Hyperlink
        {
            get
            {
                return Properties.Resources.hyperlink_light;
            }
        }

        /// <summary>
        ///   An add hyperlink icon.
        /// </summary>
        public Bitmap AddHyperLink
        {
            get
            {
                return Properties.Resources.hyperlink_add_light;
            }
        }

        /// <summary>
        ///   An add place icon.
        /// </summary>
        public Bitmap AddPlaces
        {
            get
            {
                return Properties.Resources.place_add_light;
            }
        }

        /// <summary>
        ///   A filter icon.
        /// </summary>
        public Bitmap Filter
        {
            get
            {
                return Properties.Resources.filter_light;
            }
        }

        /// <summary>
        ///   A filter settings icon.
        /// </summary>
        public Bitmap FilterSettings
        {
            get
            {
                // The _2x suffix in this resource name differs from the plain _light names of the
                // other filter icons.
                return Properties.Resources.FilterSettings_light_2x;
            }
        }

        /// <summary>
        ///   A multimarkup icon.
        /// </summary>
        public Bitmap MultipleMarkups
        {
            get
            {
                return Properties.Resources.studio_chat_multiple_markups_light;
            }
        }

        /// <summary>
        ///   A markup group icon.
        /// </summary>
        public Bitmap MarkupGroup
        {
            get
            {
                return Properties.Resources.markups_list_markups_group_light;
            }
        }

        /// <summary>
        ///   A snapshot icon.
        /// </summary>
        public Bitmap Snapshot
        {
            get
            {
                return Properties.Resources.snapshot_light;
            }
        }

        /// <summary>
        ///   A snapshot content icon.
        /// </summary>
        public Bitmap SnapshotContent
        {
            get
            {
                return Properties.Resources.snapshot_content_light;
            }
        }

        /// <summary>
        ///   A measure area icon.
        /// </summary>
        public Bitmap MeasureArea
        {
            get
            {
                return Properties.Resources.measure_area_light;
            }
        }

        /// <summary>
        ///   A hide markups icon.
        /// </summary>
        public Bitmap HideMarkups
        {
            get
            {
                return Properties.Resources.hide_markups_light;
            }
        }

        /// <summary>
        ///   A select text icon.
        /// </summary>
        public Bitmap SelectText
        {
            get
            {
                return Properties.Resources.select_text_light;
            }
        }

        /// <summary>
        ///   A flag icon.
        /// </summary>
        public Bitmap Flag
        {
            get
            {
                return Properties.Resources.flag_light;
            }
        }

        /// <summary>
        ///   An alignment bottom icon.
        /// </summary>
        public Bitmap AlignBottom
        {
            get
            {
                return Properties.Resources.align_bottom_light;
            }
        }

        /// <summary>
        ///   A flip horizontally icon.
        /// </summary>
        public Bitmap FlipHorizontally
        {
            get
            {
                return Properties.Resources.flip_horizontally_light;
            }
        }

        /// <summary>
        ///   An alignment left icon.
        /// </summary>
        public Bitmap AlignLeft
        {
            get
            {
                return Properties.Resources.align_left_light;
            }
        }

        /// <summary>
        ///   An alignment center icon.
        /// </summary>
        public Bitmap AlignCenter
        {
            get
            {
                return Properties.Resources.align_center_light;
            }
        }

        /// <summary>
        ///   An alignment right icon.
        /// </summary>
        public Bitmap AlignRight
        {
            get
            {
                return Properties.Resources.align_right_light;
            }
        }

        /// <summary>
        ///   An alignment top icon.
        /// </summary>
        public Bitmap AlignTop
        {
            get
            {
                return Properties.Resources.align_top_light;
            }
        }

        /// <summary>
        ///   An alignment middle icon.
        /// </summary>
        public Bitmap AlignMiddle
        {
            get
            {
                return Properties.Resources.align_middle_light;
            }
        }

        /// <summary>
        ///   An alignment width icon.
        /// </summary>
        public Bitmap AlignWidth
        {
            get
            {
                return Properties.Resources.align_width_light;
            }
        }

        /// <summary>
        ///   An alignment height icon.
        /// </summary>
        public Bitmap AlignHeight
        {
            get
            {
                return Properties.Resources.align_height_light;
            }
        }

        /// <summary>
        ///   An alignment size icon.
        /// </summary>
        public Bitmap AlignSize
        {
            get
            {
                return Properties.Resources.align_size_light;
            }
        }

        /// <summary>
        ///   An align center in document icon.
        /// </summary>
        public Bitmap AlignCenterMarkup
        {
            get
            {
                return Properties.Resources.align_center_in_document_light;
            }
        }

        /// <summary>
        ///   A distribute horizontally icon.
        /// </summary>
        public Bitmap DistributeHorizontally
        {
            get
            {
                return Properties.Resources.distribute_horizontally_light;
            }
        }

        /// <summary>
        ///   A distribute vertically icon.
        /// </summary>
        public Bitmap DistribuateVertically
        {
            get
            {
                return Properties.Resources.distribute_vertically_light;
            }
        }

        /// <summary>
        ///   A flip vertically icon.
        /// </summary>
        public Bitmap FlipVertically
        {
            get
            {
                return Properties.Resources.flip_vertically_light;
            }
        }

        /// <summary>
        ///   A point add icon.
        /// </summary>
        public Bitmap PointAdd
        {
            get
            {
                return Properties.Resources.control_point_add_light;
            }
        }

        /// <summary>
        ///   A point subtract icon.
        /// </summary>
        public Bitmap PointSubtract
        {
            get
            {
                return Properties.Resources.control_point_subtract_light;
            }
        }

        /// <summary>
        ///   A point convert icon.
        /// </summary>
        public Bitmap PointConvert
        {
            get
            {
                return Properties.Resources.control_point_convert_light;
            }
        }

        /// <summary>
        ///   An arc icon.
        /// </summary>
        public Bitmap Arc
        {
            get
            {
                return Properties.Resources.arc_light;
            }
        }

        /// <summary>
        ///   A crop image icon.
        /// </summary>
        public Bitmap CropImage
        {
            get
            {
                return Properties.Resources.crop_image_light;
            }
        }

        /// <summary>
        ///   An eraser icon.
        /// </summary>
        public Bitmap Eraser
        {
            get
            {
                return Properties.Resources.eraser_light;
            }
        }

        /// <summary>
        ///   A leader add icon.
        /// </summary>
        public Bitmap LeaderAdd
        {
            get
            {
                return Properties.Resources.leader_add_light;
            }
        }

        /// <summary>
        ///   A leader delete icon.
        /// </summary>
        public Bitmap LeaderDelete
        {
            get
            {
                return Properties.Resources.leader_delete_light;
            }
        }

        /// <summary>
        ///   A bring to front icon.
        /// </summary>
        public Bitmap BringToFront
        {
            get
            {
                return Properties.Resources.arrange_bring_to_front_light;
            }
        }

        /// <summary>
        ///   A bring forward icon.
        /// </summary>
        public Bitmap BringForward
        {
            get
            {
                return Properties.Resources.arrange_bring_forward_light;
            }
        }

        /// <summary>
        ///   A send to back icon.
        /// </summary>
        public Bitmap SendToBack
        {
            get
            {
                return Properties.Resources.arrange_send_to_back_light;
            }
        }

        /// <summary>
        ///   A send backward icon.
        /// </summary>
        public Bitmap SendBackward
        {
            get
            {
                return Properties.Resources.arrange_send_backward_light;
            }
        }

        /// <summary>
        ///   A callout icon.
        /// </summary>
        public Bitmap Callout
        {
            get
            {
                return Properties.Resources.callout_light;
            }
        }

        /// <summary>
        ///   A cloud icon.
        /// </summary>
        public Bitmap Cloud
        {
            get
            {
                return Properties.Resources.cloud_light;
            }
        }

        /// <summary>
        ///   A cloud plus icon.
        /// </summary>
        public Bitmap CloudPlus
        {
            get
            {
                return Properties.Resources.cloud_plus_light;
            }
        }

        /// <summary>
        ///   A flag link icon.
        /// </summary>
        public Bitmap FlagLink
        {
            get
            {
                return Properties.Resources.flag_hyperlink_light;
            }
        }

        /// <summary>
        ///   An ellipse icon.
        /// </summary>
        public Bitmap Ellipse
        {
            get
            {
                return Properties.Resources.ellipse_light;
            }
        }

        /// <summary>
        ///   A flatten icon.
        /// </summary>
        public Bitmap Flatten
        {
            get
            {
                return Properties.Resources.flatten_light;
            }
        }

        /// <summary>
        ///   An unflatten icon.
        /// </summary>
        public Bitmap Unflatten
        {
            get
            {
                return Properties.Resources.unflatten_light;
            }
        }

        /// <summary>
        ///   A format painter icon.
        /// </summary>
        public Bitmap FormatPainter
        {
            get
            {
                return Properties.Resources.format_painter_light;
            }
        }

        /// <summary>
        ///   A highlight icon.
        /// </summary>
        public Bitmap Highlight
        {
            get
            {
                return Properties.Resources.highlighter_light;
            }
        }

        /// <summary>
        ///   An image annotation icon.
        /// </summary>
        public Bitmap AnnotationImage
        {
            get
            {
                return Properties.Resources.image_light;
            }
        }

        /// <summary>
        ///   A line icon.
        /// </summary>
        public Bitmap Line
        {
            get
            {
                return Properties.Resources.line_light;
            }
        }

        /// <summary>
        ///   A note icon.
        /// </summary>
        public Bitmap Note
        {
            get
            {
                return Properties.Resources.note_light;
            }
        }

        /// <summary>
        ///   A pen icon.
        /// </summary>
        public Bitmap Pen
        {
            get
            {
                return Properties.Resources.pen_light;
            }
        }

        /// <summary>
        ///   A polygon icon.
        /// </summary>
        public Bitmap Polygon
        {
            get
            {
                return Properties.Resources.polygon_light;
            }
        }

        /// <summary>
        ///   A sketch to scale rectangle icon.
        /// </summary>
        public Bitmap RectangleSketchToScale
        {
            get
            {
                return Properties.Resources.rectangle_sketch_scale_light;
            }
        }

        /// <summary>
        ///   A sketch to scale ellipse icon.
        /// </summary>
        public Bitmap EllipseSketchToScale
        {
            get
            {
                return Properties.Resources.ellipse_sketch_scale_light;
            }
        }

        /// <summary>
        ///   A sketch to scale polyline icon.
        /// </summary>
        public Bitmap PolylineSketchToScale
        {
            get
            {
                return Properties.Resources.polyline_sketch_scale_light;
            }
        }

        /// <summary>
        ///   A sketch to scale polygon icon.
        /// </summary>
        public Bitmap PolygonSketchToScale
        {
            get
            {
                return Properties.Resources.polygon_sketch_scale_light;
            }
        }

        /// <summary>
        ///   A polyline icon.
        /// </summary>
        public Bitmap Polyline
        {
            get
            {
                return Properties.Resources.polyline_light;
            }
        }

        /// <summary>
        ///   A rectangle icon.
        /// </summary>
        public Bitmap Rectangle
        {
            get
            {
                return Properties.Resources.rectangle_light;
            }
        }

        /// <summary>
        ///   A review text icon.
        /// </summary>
        public Bitmap ReviewText
        {
            get
            {
                return Properties.Resources.advanced_text_review_text_light;
            }
        }

        /// <summary>
        ///   A stamp icon.
        /// </summary>
        public Bitmap Stamp
        {
            get
            {
                return Properties.Resources.stamp_light;
            }
        }

        /// <summary>
        ///   A typewriter icon.
        /// </summary>
        public Bitmap Typewriter
        {
            get
            {
                return Properties.Resources.typewriter_light;
            }
        }

        /// <summary>
        ///   A measurement icon.
        /// </summary>
        public Bitmap Measure
        {
            get
            {
                return Properties.Resources.measure_tool_light;
            }
        }

        /// <summary>
        ///   A calibrate icon.
        /// </summary>
        public Bitmap Calibrate
        {
            get
            {
                return Properties.Resources.measure_calibrate_light;
            }
        }

        /// <summary>
        ///   A measure length icon.
        /// </summary>
        public Bitmap MeasureLength
        {
            get
            {
                return Properties.Resources.measure_length_light;
            }
        }

        /// <summary>
        ///   A measure perimeter icon.
        /// </summary>
        public Bitmap MeasurePerimeter
        {
            get
            {
                return Properties.Resources.measure_perimeter_light;
            }
        }

        /// <summary>
        ///   A measure polylength icon.
        /// </summary>
        public Bitmap MeasurePolylength
        {
            get
            {
                return Properties.Resources.measure_polylength_light;
            }
        }

        /// <summary>
        ///   A measure diameter icon.
        /// </summary>
        public Bitmap MeasureDiameter
        {
            get
            {
                return Properties.Resources.measure_diameter_light;
            }
        }

        /// <summary>
        ///   A measure angle icon.
        /// </summary>
        public Bitmap MeasureAngle
        {
            get
            {
                return Properties.Resources.measure_angle_light;
            }
        }

        /// <summary>
        ///   A measure radius icon.
        /// </summary>
        public Bitmap MeasureRadius
        {
            get
            {
                // MeasureRadius and MeasureCenterRadius return the same image. Measure3PointRadius
                // is the one that uses a different resource.
                return Properties.Resources.measure_center_radius_light;
            }
        }

        /// <summary>
        ///   A measure 3-point radius icon.
        /// </summary>
        public Bitmap Measure3PointRadius
        {
            get
            {
                return Properties.Resources.measure_3_point_radius_light;
            }
        }

        /// <summary>
        ///   A measure center radius icon.
        /// </summary>
        public Bitmap MeasureCenterRadius
        {
            get
            {
                // This shares its image with MeasureRadius.
                return Properties.Resources.measure_center_radius_light;
            }
        }

        /// <summary>
        ///   A measure volume icon.
        /// </summary>
        public Bitmap MeasureVolume
        {
            get
            {
                return Properties.Resources.measure_volume_light;
            }
        }

        /// <summary>
        ///   A measure count icon.
        /// </summary>
        public Bitmap MeasureCount
        {
            get
            {
                return Properties.Resources.measure_count_light;
            }
        }

        /// <summary>
        ///   A cutout polygon icon.
        /// </summary>
        public Bitmap CutoutPolygon
        {
            get
            {
                return Properties.Resources.measure_cutout_polygon_light;
            }
        }

        /// <summary>
        ///   A cutout ellipse icon.
        /// </summary>
        public Bitmap CutoutEllipse
        {
            get
            {
                return Properties.Resources.measure_cutout_ellipse_light;
            }
        }

        /// <summary>
        ///   A line dimension icon.
        /// </summary>
        public Bitmap LineDimension
        {
            get
            {
                return Properties.Resources.dimension_light;
            }
        }

        /// <summary>
        ///   A capture icon.
        /// </summary>
        public Bitmap Capture
        {
            get
            {
                return Properties.Resources.capture_light;
            }
        }

        /// <summary>
        ///   A text box icon.
        /// </summary>
        public Bitmap TextBox
        {
            get
            {
                return Properties.Resources.text_box_light;
            }
        }

        /// <summary>
        ///   An arrow icon.
        /// </summary>
        public Bitmap Arrow
        {
            get
            {
                return Properties.Resources.arrow_light;
            }
        }

        /// <summary>
        ///   A bold icon.
        /// </summary>
        public Bitmap Bold
        {
            get
            {
                return Properties.Resources.bold_light;
            }
        }

        /// <summary>
        ///   An italic icon.
        /// </summary>
        public Bitmap Italic
        {
            get
            {
                return Properties.Resources.italic_light;
            }
        }

        /// <summary>
        ///   A play icon.
        /// </summary>
        public Bitmap Play
        {
            get
            {
                // Play and CapturePlay return the same image.
                return Properties.Resources.play_light;
            }
        }

        /// <summary>
        ///   A pause icon.
        /// </summary>
        public Bitmap Pause
        {
            get
            {
                // Pause and CapturePause return the same image.
                return Properties.Resources.pause_light;
            }
        }

        /// <summary>
        ///   A default view icon.
        /// </summary>
        public Bitmap DefaultView
        {
            get
            {
                // DefaultView uses the general 3D views image rather than one of the _3d_ tool
                // images below.
                return Properties.Resources._3d_views_light;
            }
        }

        /// <summary>
        /// A rotate icon.
        /// </summary>
        public Bitmap _3DRotate
        {
            get
            {
                return Properties.Resources._3d_rotate_light;
            }
        }

        /// <summary>
        /// A default spin icon.
        /// </summary>
        public Bitmap _3DSpin
        {
            get
            {
                return Properties.Resources._3d_spin_light;
            }
        }

        /// <summary>
        /// A default pan icon.
        /// </summary>
        public Bitmap _3DPan
        {
            get
            {
                return Properties.Resources._3d_pan_light;
            }
        }

        /// <summary>
        /// A default zoom icon.
        /// </summary>
        public Bitmap _3DZoom
        {
            get
            {
                return Properties.Resources._3d_zoom_light;
            }
        }

        /// <summary>
        /// A default camera icon.
        /// </summary>
        public Bitmap _3DCamera
        {
            get
            {
                return Properties.Resources._3d_camera_light;
            }
        }

        /// <summary>
        /// A default select icon.
        /// </summary>
        public Bitmap _3DSelect
        {
            get
            {
                return Properties.Resources._3d_select_light;
            }
        }

        /// <summary>
        /// A default perspective icon.
        /// </summary>
        public Bitmap _3DPerspective
        {
            get
            {
                return Properties.Resources._3d_perspective_light;
            }
        }

        /// <summary>
        /// A default isometric icon.
        /// </summary>
        public Bitmap _3DOrthographic
        {
            get
            {
                return Properties.Resources._3d_isometric_light;
            }
        }

        /// <summary>
        /// A default render-mode icon.
        /// </summary>
        public Bitmap _3DRenderMode
        {
            get
            {
                return Properties.Resources._3d_render_mode_light;
            }
        }

        /// <summary>
        /// A default lighting icon.
        /// </summary>
        public Bitmap _3DLighting
        {
            get
            {
                return Properties.Resources._3d_lighting_light;
            }
        }

        /// <summary>
        /// A cross-section-on icon.
        /// </summary>
        public Bitmap _3DCrossSectionOn
        {
            get
            {
                return Properties.Resources._3d_cross_section_on_light;
            }
        }

        /// <summary>
        /// A cross-section-off icon.
        /// </summary>
        public Bitmap _3DCrossSectionOff
        {
            get
            {
                return Properties.Resources._3d_cross_section_off_light;
            }
        }

        /// <summary>
        /// A section-box-on icon.
        /// </summary>
        public Bitmap _3DSectionBoxOn
        {
            get
            {
                // The resource name says selection box while the property says section box. Keep
                // that mismatch in mind when renaming either one.
                return Properties.Resources._3d_selection_box_on_light;
            }
        }

        /// <summary>
        /// A section-box-off icon.
        /// </summary>
        public Bitmap _3DSectionBoxOff
        {
            get
            {
                return Properties.Resources._3d_selection_box_off_light;
            }
        }

        /// <summary>
        /// A transformer-on icon.
        /// </summary>
        public Bitmap _3DTransformerOn
        {
            get
            {
                return Properties.Resources._3d_transformer_on_light;
            }
        }

        /// <summary>
        /// A transformer-off icon.
        /// </summary>
        public Bitmap _3DTransformerOff
        {
            get
            {
                return Properties.Resources._3d_transformer_off_light;
            }
        }

        /// <summary>
        /// A small eraser icon.
        /// </summary>
        public Bitmap EraserSmall
        {
            get
            {
                return Properties.Resources.eraser_small_light;
            }
        }

        /// <summary>
        /// A medium eraser icon.
        /// </summary>
        public Bitmap EraserMedium
        {
            get
            {
                return Properties.Resources.eraser_medium_light;
            }
        }

        /// <summary>
        /// A large eraser icon.
        /// </summary>
        public Bitmap EraserLarge
        {
            get
            {
                return Properties.Resources.eraser_large_light;
            }
        }

        /// <summary>
        /// A special eraser icon.
        /// </summary>
        public Bitmap EraserSpecial
        {
            get
            {
                return Properties.Resources.eraser_special_light;
            }
        }

        /// <summary>
        /// A delete eraser icon.
        /// </summary>
        public Bitmap EraserDelete
        {
            get
            {
                return Properties.Resources.eraser_delete_light;
            }
        }

        /// <summary>
        ///   A spaces logo.
        /// </summary>
        public Bitmap SpacesLogo
        {
            get
            {
                // SpacesLogo and Spaces return the same image.
                return Properties.Resources.spaces_light;
            }
        }

        /// <summary>
        ///   A spaces add icon.
        /// </summary>
        public Bitmap SpacesAdd
        {
            get
            {
                return Properties.Resources.spaces_add_light;
            }
        }

        /// <summary>
        ///   A spaces edit icon.
        /// </summary>
        public Bitmap SpacesEdit
        {
            get
            {
                return Properties.Resources.spaces_edit_light;
            }
        }

        /// <summary>
        ///   A spaces highlight icon.
        /// </summary>
        public Bitmap SpacesHighlight
        {
            get
            {
                return Properties.Resources.spaces_highlight_light;
            }
        }

        /// <summary>
        ///   A bookmarks add icon.
        /// </summary>
        public Bitmap BookmarksAdd
        {
            get
            {
                return Properties.Resources.bookmarks_add_light;
            }
        }

        /// <summary>
        ///  A bookmarks audit icon.
        /// </summary>
        public Bitmap BookmarksAudit
        {
            get
            {
                return Properties.Resources.bookmarks_audit_light;
            }
        }

        /// <summary>
        ///  A create bookmarks icon.
        /// </summary>
        public Bitmap BookmarksCreate
        {
            get
            {
                return Properties.Resources.bookmarks_create_light;
            }
        }

        /// <summary>
        ///  An export bookmarks icon.
        /// </summary>
        public Bitmap BookmarksExport
        {
            get
            {
                return Properties.Resources.bookmarks_export_light;
            }
        }

        /// <summary>
        ///  A remove bookmarks icon.
        /// </summary>
        public Bitmap BookmarksRemove
        {
            get
            {
                return Properties.Resources.bookmarks_remove_light;
            }
        }

        /// <summary>
        ///  A save bookmarks icon.
        /// </summary>
        public Bitmap BookmarksSave
        {
            get
            {
                return Properties.Resources.bookmarks_save_light;
            }
        }

        /// <summary>
        ///   A thumbnails show page labels icon.
        /// </summary>
        public Bitmap ThumbnailsShowPage
        {
            get
            {
                return Properties.Resources.thumbnails_show_page_label_light;
            }
        }

        /// <summary>
        ///   A thumbnails create page labels icon.
        /// </summary>
        public Bitmap ThumbnailsCreatePage
        {
            get
            {
                // ThumbnailsCreatePage and ThumbnailsCreatePageLabels return the same image.
                return Properties.Resources.thumbnails_create_page_label_light;
            }
        }

        /// <summary>
        ///   A decrease thumbnails size icon.
        /// </summary>
        public Bitmap ThumbnailsDecSize
        {
            get
            {
                return Properties.Resources.decrease_size_light;
            }
        }

        /// <summary>
        ///   An increase thumbnail size icon.
        /// </summary>
        public Bitmap ThumbnailsIncrSize
        {
            get
            {
                return Properties.Resources.increase_size_light;
            }
        }

        /// <summary>
        ///   A checked search results icon.
        /// </summary>
        public Bitmap SearchCheck
        {
            get
            {
                return Properties.Resources.search_check_light;
            }
        }

        /// <summary>
        ///   An unchecked search results icon.
        /// </summary>
        public Bitmap SearchUncheck
        {
            get
            {
                return Properties.Resources.search_uncheck_light;
            }
        }

        /// <summary>
        ///   A search and replace icon.
        /// </summary>
        public Bitmap SearchAndReplace
        {
            get
            {
                return Properties.Resources.search_and_replace_light;
            }
        }

        /// <summary>
        ///   A visual search icon.
        /// </summary>
        public Bitmap SearchVisual
        {
            get
            {
                return Properties.Resources.search_visual_light;
            }
        }

        /// <summary>
        ///   A text search icon.
        /// </summary>
        public Bitmap SearchText
        {
            get
            {
                return Properties.Resources.search_text_light;
            }
        }

        /// <summary>
        ///   A layered PDF icon.
        /// </summary>
        public Bitmap LayeredPDF
        {
            get
            {
                return Properties.Resources.layered_pdf_light;
            }
        }

        /// <summary>
        ///   A layers save config icon.
        /// </summary>
        public Bitmap LayersSaveConfig
        {
            get
            {
                return Properties.Resources.layers_save_light;
            }
        }

        /// <summary>
        ///   A layers add config icon.
        /// </summary>
        public Bitmap LayersAddConfig
        {
            get
            {
                return Properties.Resources.layers_add_config_light;
            }
        }

        /// <summary>
        ///   A layers delete config icon.
        /// </summary>
        public Bitmap LayersDeleteConfig
        {
            get
            {
                return Properties.Resources.layers_delete_config_light;
            }
        }

        /// <summary>
        ///   A layers add layer icon.
        /// </summary>
        public Bitmap LayersAdd
        {
            get
            {
                return Properties.Resources.layers_add_light;
            }
        }

        /// <summary>
        ///   A create layers icon.
        /// </summary>
        public Bitmap LayersCreate
        {
            get
            {
                return Properties.Resources.layers_create_light;
            }
        }

        /// <summary>
        ///   A delete layer icon.
        /// </summary>
        public Bitmap LayersDelete
        {
            get
            {
                return Properties.Resources.layers_delete_light;
            }
        }

        /// <summary>
        ///   A lock layer icon.
        /// </summary>
        public Bitmap LayerLock
        {
            get
            {
                // LayerLock and Lock return the same image.
                return Properties.Resources.lock_light;
            }
        }

        /// <summary>
        ///   A show layer icon.
        /// </summary>
        public Bitmap LayerShow
        {
            get
            {
                return Properties.Resources.show_light;
            }
        }

        /// <summary>
        ///   A markup layer icon.
        /// </summary>
        public Bitmap LayerMarkup
        {
            get
            {
                return Properties.Resources.layers_markup_layer_light;
            }
        }

        /// <summary>
        ///  A grayed out layer icon.
        /// </summary>
        public Bitmap LayerShowGray
        {
            get
            {
                // This is the show image's 50 percent opacity variant, which is what gives the
                // layer icon its greyed look.
                return Properties.Resources.show_50_opacity_light;
            }
        }

        /// <summary>
        ///   A pointer icon.
        /// </summary>
        public Bitmap Pointer
        {
            get
            {
                return Properties.Resources.pointer_light;
            }
        }

        /// <summary>
        ///   A disable line weight icon.
        /// </summary>
        public Bitmap DisableLineWidths
        {
            get
            {
                return Properties.Resources.disable_line_weight_light;
            }
        }

        /// <summary>
        ///   A crop icon.
        /// </summary>
        public Bitmap Crop
        {
            get
            {
                return Properties.Resources.crop_light;
            }
        }

        /// <summary>
        ///   An Edit icon.
        /// </summary>
        public Bitmap Edit
        {
            get
            {
                return Properties.Resources.edit_light;
            }
        }

        /// <summary>
        ///   A cut icon.
        /// </summary>
        public Bitmap Cut
        {
            get
            {
                return Properties.Resources.cut_light;
            }
        }

        /// <summary>
        ///   A copy icon.
        /// </summary>
        public Bitmap Copy
        {
            get
            {
                return Properties.Resources.copy_light;
            }
        }

        /// <summary>
        ///   A paste icon.
        /// </summary>
        public Bitmap Paste
        {
            get
            {
                return Properties.Resources.paste_light;
            }
        }

        /// <summary>
        ///   An offset icon.
        /// </summary>
        public Bitmap Offset
        {
            get
            {
                return Properties.Resources.Offset_light;
            }
        }

        /// <summary>
        ///   A paste in place icon.
        /// </summary>
        public Bitmap PasteInPlace
        {
            get
            {
                return Properties.Resources.paste_in_place_light;
            }
        }

        /// <summary>
        ///   A redo icon.
        /// </summary>
        public Bitmap Redo
        {
            get
            {
                return Properties.Resources.redo_light;
            }
        }

        /// <summary>
        ///   A undo icon.
        /// </summary>
        public Bitmap Undo
        {
            get
            {
                return Properties.Resources.undo_light;
            }
        }

        /// <summary>
        ///   An edit text icon.
        /// </summary>
        public Bitmap EditText
        {
            get
            {
                return Properties.Resources.edit_text_light;
            }
        }

        /// <summary>
        ///   A erase content icon.
        /// </summary>
        public Bitmap EraseContent
        {
            get
            {
                return Properties.Resources.erase_content_light;
            }
        }

        /// <summary>
        ///   A cut content icon.
        /// </summary>
        public Bitmap CutContent
        {
            get
            {
                return Properties.Resources.cut_content_light;
            }
        }

        /// <summary>
        ///   A lasso icon.
        /// </summary>
        public Bitmap Lasso
        {
            get
            {
                return Properties.Resources.lasso_light;
            }
        }

        /// <summary>
        ///   A spelling icon.
        /// </summary>
        public Bitmap Spelling
        {
            get
            {
                return Properties.Resources.spell_check_light;
            }
        }

        /// <summary>
        ///   A apply redaction icon.
        /// </summary>
        public Bitmap ApplyRedaction
        {
            get
            {
                return Properties.Resources.redaction_apply_light;
            }
        }

        /// <summary>
        ///   A redaction icon.
        /// </summary>
        public Bitmap Redact
        {
            get
            {
                return Properties.Resources.redaction_mark_light;
            }
        }

        /// <summary>
        ///   A room extraction icon.
        /// </summary>
        public Bitmap RoomExtraction
        {
            get
            {
                // RoomExtraction and DynamicFill return the same image.
                return Properties.Resources.dynamic_fill_light;
            }
        }

        /// <summary>
        ///   A compare documents icon.
        /// </summary>
        public Bitmap CompareDocuments
        {
            get
            {
                return Properties.Resources.compare_documents_light;
            }
        }

        /// <summary>
        ///   A headers and footers icon.
        /// </summary>
        public Bitmap HeadersFooters
        {
            get
            {
                return Properties.Resources.headers_and_footers_light;
            }
        }

        /// <summary>
        ///   An overlay pages icon.
        /// </summary>
        public Bitmap OverlayPages
        {
            get
            {
                return Properties.Resources.overlay_pages_light;
            }
        }

        /// <summary>
        ///   A rotate pages icon.
        /// </summary>
        public Bitmap RotatePages
        {
            get
            {
                return Properties.Resources.pages_rotate_pages_light;
            }
        }

        /// <summary>
        ///   A locked icon.
        /// </summary>
        public Bitmap Lock
        {
            get
            {
                return Properties.Resources.lock_light;
            }
        }

        /// <summary>
        ///   A blue locked icon.
        /// </summary>
        public Bitmap LockBlue
        {
            get
            {
                return Properties.Resources.lock_blue_light;
            }
        }

        /// <summary>
        ///   A color processing icon.
        /// </summary>
        public Bitmap ColorProcessing
        {
            get
            {
                return Properties.Resources.color_processing_light;
            }
        }

        /// <summary>
        ///   A delete pages icon.
        /// </summary>
        public Bitmap DeletePages
        {
            get
            {
                return Properties.Resources.pages_delete_pages_light;
            }
        }

        /// <summary>
        ///  A deskew icon.
        /// </summary>
        public Bitmap Deskew
        {
            get
            {
                return Properties.Resources.deskew_light;
            }
        }

        /// <summary>
        /// A checkin icon
        /// </summary>
        public Bitmap DMSCheckIn
        {
            get
            {
                return Properties.Resources.dms_check_in_light;
            }
        }

        /// <summary>
        /// A check out icon.
        /// </summary>
        public Bitmap DMSCheckOut
        {
            get
            {
                return Properties.Resources.dms_check_out_light;
            }
        }

        /// <summary>
        /// A check out undo icon.
        /// </summary>
        public Bitmap DMSCheckOutUndo
        {
            get
            {
                return Properties.Resources.dms_check_out_undo_light;
            }
        }

        /// <summary>
        /// An Update server copy icon.
        /// </summary>
        public Bitmap DMSUpdateServerCopy
        {
            get
            {
                return Properties.Resources.dms_update_server_copy_light;
            }
        }

        /// <summary>
        /// An open icon.
        /// </summary>
        public Bitmap DMSOpen
        {
            get
            {
                return Properties.Resources.dms_open_light;
            }
        }

        /// <summary>
        /// A save icon.
        /// </summary>
        public Bitmap DMSSave
        {
            get
            {
                return Properties.Resources.dms_save_light;
            }
        }

        /// <summary>
        ///   An extract pages icon.
        /// </summary>
        public Bitmap ExtractPages
        {
            get
            {
                return Properties.Resources.pages_extract_pages_light;
            }
        }

        /// <summary>
        ///   An insert blank page icon.
        /// </summary>
        public Bitmap InsertBlankPage
        {
            get
            {
                return Properties.Resources.pages_insert_blank_page_light;
            }
        }

        /// <summary>
        ///   An insert pages icon.
        /// </summary>
        public Bitmap InsertPages
        {
            get
            {
                return Properties.Resources.pages_insert_pages_light;
            }
        }

        /// <summary>
        ///   A new file icon.
        /// </summary>
        public Bitmap NewFile
        {
            get
            {
                // The global:: qualified path and the shorter Properties.Resources path used
                // elsewhere bind to the same resource class here. The full form just avoids lookup
                // relative to the Themes namespace.
                return global::Mirilix.Windows.UI.Properties.Resources.blank_pdf_light;
            }
        }

        /// <summary>
        ///   A number pages icon.
        /// </summary>
        public Bitmap NumberPages
        {
            get
            {
                return Properties.Resources.pages_number_pages_light;
            }
        }

        /// <summary>
        ///   A page setup icon.
        /// </summary>
        public Bitmap PageSetup
        {
            get
            {
                return Properties.Resources.page_setup_light;
            }
        }

        /// <summary>
        ///   A document properties icon.
        /// </summary>
        public Bitmap DocumentProperties
        {
            get
            {
                return Properties.Resources.document_properties_light;
            }
        }

        /// <summary>
        ///   A replace pages icon.
        /// </summary>
        public Bitmap ReplacePages
        {
            get
            {
                return Properties.Resources.pages_replace_pages_light;
            }
        }

        /// <summary>
        ///   A rotate ccw icon.
        /// </summary>
        public Bitmap RotateCounterClockwise
        {
            get
            {
                return Properties.Resources.rotate_ccw_light;
            }
        }

        /// <summary>
        ///   A rotate cw icon.
        /// </summary>
        public Bitmap RotateClockwise
        {
            get
            {
                return Properties.Resources.rotate_cw_light;
            }
        }

        /// <summary>
        ///   A template icon.
        /// </summary>
        public Bitmap Template
        {
            get
            {
                return Properties.Resources.template_light;
            }
        }

        /// <summary>
        ///   A save template icon.
        /// </summary>
        public Bitmap TemplateSave
        {
            get
            {
                return Properties.Resources.template_save_light;
            }
        }

        /// <summary>
        ///   A delete template icon.
        /// </summary>
        public Bitmap TemplateDelete
        {
            get
            {
                return Properties.Resources.template_delete_light;
            }
        }

        /// <summary>
        ///   A translate markups icon.
        /// </summary>
        public Bitmap TranslateMarkups
        {
            get
            {
                return Properties.Resources.translate_markups_light;
            }
        }

        /// <summary>
        ///   A create page labels icon.
        /// </summary>
        public Bitmap ThumbnailsCreatePageLabels
        {
            get
            {
                return Properties.Resources.thumbnails_create_page_label_light;
            }
        }

        /// <summary>
        ///   A web tab icon.
        /// </summary>
        public Bitmap WebTab
        {
            get
            {
                return Properties.Resources.webtab_light;
            }
        }

        /// <summary>
        ///   A web tab refresh icon.
        /// </summary>
        public Bitmap WebTabRefresh
        {
            get
            {
                return Properties.Resources.webtab_refresh_light;
            }
        }

        /// <summary>
        ///   A web tab add to favorites icon.
        /// </summary>
        public Bitmap WebTabAddToFavorites
        {
            get
            {
                return Properties.Resources.webtab_favorites_light;
            }
        }

        /// <summary>
        ///   An OCR icon.
        /// </summary>
        public Bitmap OCR
        {
            get
            {
                return Properties.Resources.ocr_light;
            }
        }

        /// <summary>
        ///   A batch OCR icon.
        /// </summary>
        public Bitmap BatchOCR
        {
            get
            {
                return Properties.Resources.ocr_batch_light;
            }
        }

        /// <summary>
        ///   A javascript icon.
        /// </summary>
        public Bitmap Javascript
        {
            get
            {
                return Properties.Resources.javascript_light;
            }
        }

        /// <summary>
        ///   A thumbnails icon.
        /// </summary>
        public Bitmap Thumbnails
        {
            get
            {
                return Properties.Resources.thumbnails_light;
            }
        }

        /// <summary>
        ///   A spaces icon.
        /// </summary>
        public Bitmap Spaces
        {
            get
            {
                // Spaces shares its image with SpacesLogo.
                return Properties.Resources.spaces_light;
            }
        }

        /// <summary>
        ///   A pan icon.
        /// </summary>
        public Bitmap Pan
        {
            get
            {
                return Properties.Resources.pan_light;
            }
        }

        /// <summary>
        ///   A nav begin icon.
        /// </summary>
        public Bitmap NavBegin
        {
            get
            {
                return Properties.Resources.nav_first_page_light;
            }
        }

        /// <summary>
        ///   A nav end icon.
        /// </summary>
        public Bitmap NavEnd
        {
            get
            {
                return Properties.Resources.nav_last_page_light;
            }
        }

        /// <summary>
        ///   A nav next icon.
        /// </summary>
        public Bitmap NavNext
        {
            get
            {
                return Properties.Resources.nav_next_page_light;
            }
        }

        /// <summary>
        ///   A nav previous icon.
        /// </summary>
        public Bitmap NavPrevious
        {
            get
            {
                return Properties.Resources.nav_previous_page_light;
            }
        }

        /// <summary>
        ///   A nav next view icon.
        /// </summary>
        public Bitmap NavNextView
        {
            get
            {
                return Properties.Resources.nav_next_view_light;
            }
        }

        /// <summary>
        ///   A nav previous view icon.
        /// </summary>
        public Bitmap NavPreviousView
        {
            get
            {
                return Properties.Resources.nav_previous_view_light;
            }
        }

        /// <summary>
        ///   A side by side mode icon.
        /// </summary>
        public Bitmap ViewSideBySide
        {
            get
            {
                return Properties.Resources.view_side_by_side_mode_light;
            }
        }

        /// <summary>
        ///   A zoom icon.
        /// </summary>
        public Bitmap Zoom
        {
            get
            {
                return Properties.Resources.zoom_light;
            }
        }

        /// <summary>
        ///   A zoom in icon.
        /// </summary>
        public Bitmap ZoomIn
        {
            get
            {
                return Properties.Resources.zoom_in_light;
            }
        }

        /// <summary>
        ///   A zoom out icon.
        /// </summary>
        public Bitmap ZoomOut
        {
            get
            {
                return Properties.Resources.zoom_out_light;
            }
        }

        /// <summary>
        ///   A show grid icon.
        /// </summary>
        public Bitmap ShowGrid
        {
            get
            {
                return Properties.Resources.show_grid_light;
            }
        }

        /// <summary>
        ///   A snap to grid icon.
        /// </summary>
        public Bitmap SnapToGrid
        {
            get
            {
                return Properties.Resources.snap_to_grid_light;
            }
        }

        /// <summary>
        ///   A snap to content icon.
        /// </summary>
        public Bitmap SnapToContent
        {
            get
            {
                return Properties.Resources.snap_to_content_light;
            }
        }

        /// <summary>
        ///   A snap to markup icon.
        /// </summary>
        public Bitmap SnapToMarkup
        {
            get
            {
                return Properties.Resources.snap_to_markup_light;
            }
        }

        /// <summary>
        ///   A view full page icon.
        /// </summary>
        public Bitmap ViewFullPage
        {
            get
            {
                return Properties.Resources.view_full_page_light;
            }
        }

        /// <summary>
        ///   A view scrolling pages icon.
        /// </summary>
        public Bitmap ViewScrollingPages
        {
            get
            {
                return Properties.Resources.view_continuous_mode_light;
            }
        }

        /// <summary>
        ///   A view scrolling pages fit width icon.
        /// </summary>
        public Bitmap ViewScrollingPagesFitWidth
        {
            get
            {
                return Properties.Resources.view_continuous_light;
            }
        }

        /// <summary>
        ///   A view scrolling pages side by side icon.
        /// </summary>
        public Bitmap ViewScrollingPagesSideBySide
        {
            get
            {
                return Properties.Resources.view_continuous_side_by_side_mode_light;
            }
        }

        /// <summary>
        ///   An actual size icon.
        /// </summary>
        public Bitmap ViewActual
        {
            get
            {
                return Properties.Resources.view_actual_size_light;
            }
        }

        /// <summary>
        ///   A view fit to page icon.
        /// </summary>
        public Bitmap ViewFitToPage
        {
            get
            {
                return Properties.Resources.view_fit_page_light;
            }
        }

        /// <summary>
        ///   A view fit width icon.
        /// </summary>
        public Bitmap ViewFitWidth
        {
            get
            {
                return Properties.Resources.view_fit_width_light;
            }
        }

        /// <summary>
        ///   A view single icon.
        /// </summary>
        public Bitmap ViewSingle
        {
            get
            {
                return Properties.Resources.view_single_page_mode_light;
            }
        }

        /// <summary>
        ///   A presentation mode icon.
        /// </summary>
        public Bitmap PresentationMode
        {
            get
            {
                return Properties.Resources.view_presentation_light;
            }
        }

        /// <summary>
        ///   A full screen icon.
        /// </summary>
        public Bitmap FullScreen
        {
            get
            {
                return Properties.Resources.view_full_screen_light;
            }
        }

        /// <summary>
        ///   A synchronize views icon.
        /// </summary>
        public Bitmap SynchronizeViews
        {
            get
            {
                return Properties.Resources.sync_views_light;
            }
        }

        /// <summary>
        ///   A split vertical icon.
        /// </summary>
        public Bitmap SplitVertical
        {
            get
            {
                return Properties.Resources.split_vertically_light;
            }
        }

        /// <summary>
        ///   A split horizontal icon.
        /// </summary>
        public Bitmap SplitHorizontal
        {
            get
            {
                return Properties.Resources.split_horizontally_light;
            }
        }

        /// <summary>
        ///   An unsplit icon.
        /// </summary>
        public Bitmap Unsplit
        {
            get
            {
                return Properties.Resources.split_delete_light;
            }
        }

        /// <summary>
        ///   A toggle ruler icon.
        /// </summary>
        public Bitmap ViewToggleRuler
        {
            get
            {
                return Properties.Resources.rulers_light;
            }
        }

        /// <summary>
        ///   A set add files icon.
        /// </summary>
        public Bitmap SetsAddFiles
        {
            get
            {
                return Properties.Resources.sets_add_files_light;
            }
        }

        /// <summary>
        ///   A close set icon.
        /// </summary>
        public Bitmap SetsClose
        {
            get
            {
                return Properties.Resources.sets_close_light;
            }
        }

        /// <summary>
        ///   A modify set icon.
        /// </summary>
        public Bitmap SetsModifySingular
        {
            get
            {
                return Properties.Resources.sets_modify_light;
            }
        }

        /// <summary>
        ///   A new set icon.
        /// </summary>
        public Bitmap SetsNew
        {
            get
            {
                return Properties.Resources.sets_new_light;
            }
        }

        /// <summary>
        ///   An open set icon.
        /// </summary>
        public Bitmap SetsOpen
        {
            get
            {
                return Properties.Resources.sets_open_light;
            }
        }

        /// <summary>
        ///   A set print icon.
        /// </summary>
        public Bitmap SetsPrint
        {
            get
            {
                return Properties.Resources.sets_print_light;
            }
        }

        /// <summary>
        ///   A set publish icon.
        /// </summary>
        public Bitmap SetsPublish
        {
            get
            {
                return Properties.Resources.sets_publish_light;
            }
        }

        /// <summary>
        ///   A set save icon.
        /// </summary>
        public Bitmap SetsSave
        {
            get
            {
                return Properties.Resources.sets_save_light;
            }
        }

        /// <summary>
        ///   A set save as icon.
        /// </summary>
        public Bitmap SetsSaveAs
        {
            get
            {
                // SetsSaveAs reads sets_publish_light, the same resource as SetsPublish.
                return Properties.Resources.sets_publish_light;
            }
        }

        /// <summary>
        ///   A set toggle view icon.
        /// </summary>
        public Bitmap SetsToggleView
        {
            get
            {
                return Properties.Resources.sets_toggle_view_light;
            }
        }

        /// <summary>
        ///   An edit tags icon.
        /// </summary>
        public Bitmap EditTags
        {
            get
            {
                return Properties.Resources.tags_light;
            }
        }

        /// <summary>
        ///   A digital signature valid icon.
        /// </summary>
        public Bitmap DigitalSignatureValid
        {
            get
            {
                return Properties.Resources.digital_signatures_valid_light;
            }
        }

        /// <summary>
        ///   A digital signature add icon.
        /// </summary>
        public Bitmap DigitalSignatureAdd
        {
            get
            {
                return Properties.Resources.digital_signatures_add_light;
            }
        }

        /// <summary>
        ///   An export icon.
        /// </summary>
        public Bitmap Export
        {
            get
            {
                return Properties.Resources.export_light;
            }
        }

        /// <summary>
        ///   An file attachment icon.
        /// </summary>
        public Bitmap FileAttachment
        {
            get
            {
                return Properties.Resources.attachment_light;
            }
        }

        /// <summary>
        ///   A 3D Plus icon.
        /// </summary>
        public Bitmap _3DPlus
        {
            get
            {
                return Properties.Resources._3d_add_light;
            }
        }

        /// <summary>
        ///   An import Markups icon.
        /// </summary>
        public Bitmap ImportMarkups
        {
            get
            {
                // ImportMarkups and Import return the same image.
                return global::Mirilix.Windows.UI.Properties.Resources.import_light;
            }
        }

        /// <summary>
        ///   A MarkupsList Reply icon.
        /// </summary>
        public Bitmap MarkupReply
        {
            get
            {
                return Properties.Resources.markups_list_reply_light;
            }
        }

        /// <summary>
        ///   A TextHighlight icon.
        /// </summary>
        public Bitmap TextHighlight
        {
            get
            {
                return Properties.Resources.search_text_highlight_light;
            }
        }

        /// <summary>
        ///   A TextInsert icon.
        /// </summary>
        public Bitmap TextInsert
        {
            get
            {
                return Properties.Resources.advanced_text_insert_light;
            }
        }

        /// <summary>
        ///   A TextUnderline icon.
        /// </summary>
        public Bitmap TextUnderline
        {
            get
            {
                return Properties.Resources.advanced_text_underline_light;
            }
        }

        /// <summary>
        ///   A TextSquiggly icon.
        /// </summary>
        public Bitmap TextSquiggly
        {
            get
            {
                return Properties.Resources.advanced_text_squiggly_light;
            }
        }

        /// <summary>
        ///   A TextStrikeout icon.
        /// </summary>
        public Bitmap TextStrikeout
        {
            get
            {
                return Properties.Resources.advanced_text_strikethrough_light;
            }
        }

        /// <summary>
        ///   A TextColor icon.
        /// </summary>
        public Bitmap TextColor
        {
            get
            {
                return Properties.Resources.text_color_light;
            }
        }

        /// <summary>
        ///   A TextSuperscript icon.
        /// </summary>
        public Bitmap TextSuperscript
        {
            get
            {
                return Properties.Resources.superscript_light;
            }
        }

        /// <summary>
        ///   A TextSubscript icon.
        /// </summary>
        public Bitmap TextSubscript
        {
            get
            {
                return Properties.Resources.subscript_light;
            }
        }

        /// <summary>
        ///   A TextAlignLeft icon.
        /// </summary>
        public Bitmap TextAlignLeft
        {
            get
            {
                return Properties.Resources.text_align_left_light;
            }
        }

        /// <summary>
        ///   A TextAlignCenter icon.
        /// </summary>
        public Bitmap TextAlignCenter
        {
            get
            {
                return Properties.Resources.text_align_center_light;
            }
        }

        /// <summary>
        ///   A TextAlignRight icon.
        /// </summary>
        public Bitmap TextAlignRight
        {
            get
            {
                return Properties.Resources.text_align_right_light;
            }
        }

        /// <summary>
        ///   A TextVAlignTop icon.
        /// </summary>
        public Bitmap TextVAlignTop
        {
            get
            {
                return Properties.Resources.text_align_top_light;
            }
        }

        /// <summary>
        ///   A TextVAlignMiddle icon.
        /// </summary>
        public Bitmap TextVAlignMiddle
        {
            get
            {
                return Properties.Resources.text_align_middle_light;
            }
        }

        /// <summary>
        ///   A TextVAlignBottom icon.
        /// </summary>
        public Bitmap TextVAlignBottom
        {
            get
            {
                return Properties.Resources.text_align_bottom_light;
            }
        }

        /// <summary>
        ///   A print icon.
        /// </summary>
        public Bitmap Print
        {
            get
            {
                return Properties.Resources.print_light;
            }
        }

        /// <summary>
        ///   A reduce file size icon.
        /// </summary>
        public Bitmap ReduceFileSize
        {
            get
            {
                return Properties.Resources.reduce_file_size_light;
            }
        }

        /// <summary>
        ///   A batch summary icon.
        /// </summary>
        public Bitmap BatchSummary
        {
            get
            {
                // BatchSummary and Summary return the same image.
                return Properties.Resources.summary_light;
            }
        }

        /// <summary>
        ///   A Summary tab icon.
        /// </summary>
        public Bitmap Summary
        {
            get
            {
                return Properties.Resources.summary_light;
            }
        }

        /// <summary>
        ///   A revision history icon.
        /// </summary>
        public Bitmap RevisionHistory
        {
            get
            {
                return Properties.Resources.studio_versions_light;
            }
        }

        /// <summary>
        ///   An open project copy icon.
        /// </summary>
        public Bitmap OpenProjectCopy
        {
            get
            {
                return Properties.Resources.studio_project_open_light;
            }
        }

        /// <summary>
        ///   An edit offline icon.
        /// </summary>
        public Bitmap EditOffline
        {
            get
            {
                // EditOffline and StudioWorkOffline return the same image.
                return Properties.Resources.studio_go_offline_light;
            }
        }

        /// <summary>
        ///   A discard changes icon.
        /// </summary>
        public Bitmap DiscardChanges
        {
            get
            {
                // DiscardChanges reuses the trash image that Trash also returns.
                return Properties.Resources.trash_light;
            }
        }

        /// <summary>
        ///   A import icon.
        /// </summary>
        public Bitmap Import
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.import_light;
            }
        }

        /// <summary>
        ///   An email icon.
        /// </summary>
        public Bitmap Email
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.email_light;
            }
        }

        /// <summary>
        ///   A Pdf packaging icon.
        /// </summary>
        public Bitmap PDFPackage
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.pdf_package_light;
            }
        }

        /// <summary>
        ///   A PDFA icon.
        /// </summary>
        public Bitmap PDFA
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.pdfa_light;
            }
        }

        /// <summary>
        ///   A PDFAWarning icon.
        /// </summary>
        public Bitmap PDFAWarning
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.pdfa_warning_light;
            }
        }

        /// <summary>
        ///   A PDF file icon.
        /// </summary>
        public Bitmap PDF
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.pdf_file_light;
            }
        }

        /// <summary>
        ///   A save icon.
        /// </summary>
        public Bitmap Save
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.save_light;
            }
        }

        /// <summary>
        ///   An save all icon.
        /// </summary>
        public Bitmap SaveAll
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.save_all_light;
            }
        }

        /// <summary>
        ///   A save as icon.
        /// </summary>
        public Bitmap SaveAs
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.save_as_light;
            }
        }

        /// <summary>
        ///   A save profile icon.
        /// </summary>
        public Bitmap SaveProfile
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.profile_save_light;
            }
        }

        /// <summary>
        ///   A open icon.
        /// </summary>
        public Bitmap Open
        {
            get
            {
                return Properties.Resources.open_light;
            }
        }

        /// <summary>
        ///   A DigitalSignature Sign icon.
        /// </summary>
        public Bitmap DigitalSignatureSign
        {
            get
            {
                return Properties.Resources.digital_signatures_sign_light;
            }
        }

        /// <summary>
        ///   A DigitalSignature Certify icon.
        /// </summary>
        public Bitmap DigitalSignatureCertify
        {
            get
            {
                return Properties.Resources.digital_signatures_certify_light;
            }
        }

        /// <summary>
        ///   A digital signature valid changed icon.
        /// </summary>
        public Bitmap DigitalSignatureValidChanged
        {
            get
            {
                return Properties.Resources.digital_signatures_valid_changed_light;
            }
        }

        /// <summary>
        ///   A DigitalSignature NotYetVerified icon.
        /// </summary>
        public Bitmap DigitalSignatureNotYetVerified
        {
            get
            {
                return Properties.Resources.digital_signatures_unknown3_light;
            }
        }

        /// <summary>
        ///   A DigitalSignatureUnknown icon.
        /// </summary>
        public Bitmap DigitalSignatureUnknown
        {
            get
            {
                return Properties.Resources.digital_signatures_unknown2_light;
            }
        }

        /// <summary>
        ///    A digital signature unknown with changes icon.
        /// </summary>
        public Bitmap DigitalSignatureUnknownWithChanges
        {
            get
            {
                return Properties.Resources.digital_signatures_unknown1_light;
            }
        }

        /// <summary>
        ///    A digital signature invalid icon.
        /// </summary>
        public Bitmap DigitalSignatureInvalid
        {
            get
            {
                return Properties.Resources.digital_signatures_invalid_light;
            }
        }

        /// <summary>
        ///   A DigitalSignatureValidate icon.
        /// </summary>
        public Bitmap DigitalSignatureValidate
        {
            get
            {
                return Properties.Resources.digital_signatures_validate_light;
            }
        }

        /// <summary>
        ///   A administrator icon.
        /// </summary>
        public Bitmap Administrator
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.mirilix_administrator_light;
            }
        }

        /// <summary>
        ///  A Search Icon.
        /// </summary>
        public Bitmap Search
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.search_light;
            }
        }

        /// <summary>
        ///  A Search Next Icon.
        /// </summary>
        public Bitmap SearchNext
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.search_next_result_light;
            }
        }

        /// <summary>
        ///  A Search Previous Icon.
        /// </summary>
        public Bitmap SearchPrevious
        {
            get
            {
                return global::Mirilix.Windows.UI.Properties.Resources.search_previous_result_light;
            }
        }

        /// <summary>
        ///  A Set Search Icon.
        /// </summary>
        public Bitmap SetsSearch
        {
            get
            {
                return Properties.Resources.sets_search_light;
            }
        }

        /// <summary>
        ///   A BFX icon.
        /// </summary>
        public Bitmap BFX
        {
            get
            {
                return Properties.Resources.file_access_bfx_light;
            }
        }

        /// <summary>
        ///   An Esc icon.
        /// </summary>
        public Bitmap Esc
        {
            get
            {
                return Properties.Resources.tablet_esc_light;
            }
        }

        /// <summary>
        ///   An Shift icon.
        /// </summary>
        public Bitmap Shift
        {
            get
            {
                return Properties.Resources.tablet_shift_light;
            }
        }

        /// <summary>
        ///   A reuse markup tools icon.
        /// </summary>
        public Bitmap ReuseMarkupTools
        {
            get
            {
                return Properties.Resources.reuse_light;
            }
        }

        /// <summary>
        ///   A cross hair icon.
        /// </summary>
        public Bitmap Crosshair
        {
            get
            {
                return Properties.Resources.crosshair_light;
            }
        }

        /// <summary>
        ///   A disconnected icon.
        /// </summary>
        public Bitmap Disconnected
        {
            get
            {
                return Properties.Resources.disconnected_light;
            }
        }

        /// <summary>
        ///   A connected icon.
        /// </summary>
        public Bitmap Connected
        {
            get
            {
                return Properties.Resources.connected_light;
            }
        }

        /// <summary>
        ///   A create icon.
        /// </summary>
        public Bitmap Create
        {
            get
            {
                return Properties.Resources.create_light;
            }
        }

        /// <summary>
        ///   A create multiple icon.
        /// </summary>
        public Bitmap CreateMultiple
        {
            get
            {
                return Properties.Resources.create_multiple_light;
            }
        }

        /// <summary>
        ///   A Binder icon.
        /// </summary>
        public Bitmap Binder
        {
            get
            {
                return Properties.Resources.combine_light;
            }
        }

        /// <summary>
        ///   A Scan icon.
        /// </summary>
        public Bitmap Scan
        {
            get
            {
                return Properties.Resources.scanner_light;
            }
        }

        /// <summary>
        ///   A Revu icon.
        /// </summary>
        public Bitmap Revu
        {
            get
            {
                return Properties.Resources.revu_light;
            }
        }

        /// <summary>
        ///   A script icon.
        /// </summary>
        public Bitmap Script
        {
            get
            {
                return Properties.Resources.scripting_light;
            }
        }

        /// <summary>
        ///   A forms icon.
        /// </summary>
        public Bitmap Forms
        {
            get
            {
                return Properties.Resources.forms_light;
            }
        }

        /// <summary>
        ///   A forms button icon.
        /// </summary>
        public Bitmap FormsButton
        {
            get
            {
                return Properties.Resources.forms_button_light;
            }
        }

        /// <summary>
        ///   A forms text field icon.
        /// </summary>
        public Bitmap FormsTextField
        {
            get
            {
                return Properties.Resources.forms_text_field_light;
            }
        }

        /// <summary>
        ///   A forms list box icon.
        /// </summary>
        public Bitmap FormsListBox
        {
            get
            {
                return Properties.Resources.forms_list_box_light;
            }
        }

        /// <summary>
        ///   A forms combo box icon.
        /// </summary>
        public Bitmap FormsComboBox
        {
            get
            {
                return Properties.Resources.forms_combo_box_light;
            }
        }

        /// <summary>
        ///   A forms Check box icon.
        /// </summary>
        public Bitmap FormsCheckBox
        {
            get
            {
                return Properties.Resources.forms_check_box_light;
            }
        }

        /// <summary>
        ///   A forms Radio Button icon.
        /// </summary>
        public Bitmap FormsRadioButton
        {
            get
            {
                return Properties.Resources.forms_radio_button_light;
            }
        }

        /// <summary>
        ///   A forms Digital Signature icon.
        /// </summary>
        public Bitmap FormsDigitalSignature
        {
            get
            {
                return Properties.Resources.forms_digital_signature_light;
            }
        }

        /// <summary>
        ///   A forms Automatic Detection icon.
        /// </summary>
        public Bitmap FormsAutomator
        {
            get
            {
                return Properties.Resources.forms_automatic_detection_light;
            }
        }

        /// <summary>
        ///   A forms appearance icon.
        /// </summary>
        public Bitmap FormsAppearance
        {
            get
            {
                return Properties.Resources.forms_appearance_light;
            }
        }

        /// <summary>
        ///   A forms calculation icon.
        /// </summary>
        public Bitmap FormsCalculation
        {
            get
            {
                return Properties.Resources.forms_calculation_light;
            }
        }

        /// <summary>
        ///   A forms page icon.
        /// </summary>
        public Bitmap FormsPage
        {
            get
            {
                return Properties.Resources.forms_page_light;
            }
        }

        /// <summary>
        ///   A forms radio group icon.
        /// </summary>
        public Bitmap FormsRadioGroup
        {
            get
            {
                return Properties.Resources.forms_radio_group_light;
            }
        }

        /// <summary>
        ///   A bookmarks icon.
        /// </summary>
        public Bitmap Bookmarks
        {
            get
            {
                return Properties.Resources.bookmarks_light;
            }
        }

        /// <summary>
        ///   A layers icon.
        /// </summary>
        public Bitmap Layers
        {
            get
            {
                return Properties.Resources.layers_light;
            }
        }

        /// <summary>
        ///   A markupsList icon.
        /// </summary>
        public Bitmap MarkupsList
        {
            get
            {
                return Properties.Resources.markups_list_light;
            }
        }

        /// <summary>
        ///   A markupsList summary icon.
        /// </summary>
        public Bitmap MarkupSummary
        {
            get
            {
                return Properties.Resources.markups_list_summary_light;
            }
        }

        /// <summary>
        ///   A 3D model tree icon.
        /// </summary>
        public Bitmap _3DModelTree
        {
            get
            {
                return Properties.Resources._3d_light;
            }
        }

        /// <summary>
        ///   A signatures tab icon.
        /// </summary>
        public Bitmap Signatures
        {
            get
            {
                return Properties.Resources.digital_signatures_light;
            }
        }

        /// <summary>
        ///   A sets icon.
        /// </summary>
        public Bitmap Sets
        {
            get
            {
                return Properties.Resources.sets_light;
            }
        }

        /// <summary>
        ///   A measurements icon.
        /// </summary>
        public Bitmap MeasurementsTab
        {
            get
            {
                return Properties.Resources.measurements_light;
            }
        }

        /// <summary>
        ///   A toolChest icon.
        /// </summary>
        public Bitmap ToolChest
        {
            get
            {
                return Properties.Resources.tool_chest_light;
            }
        }

        /// <summary>
        ///   A fileAccess icon.
        /// </summary>
        public Bitmap FileAccess
        {
            get
            {
                return Properties.Resources.file_access_light;
            }
        }

        /// <summary>
        ///   A studio icon.
        /// </summary>
        public Bitmap Studio
        {
            get
            {
                return Properties.Resources.studio_light;
            }
        }

        /// <summary>
        ///   A links icon.
        /// </summary>
        public Bitmap Links
        {
            get
            {
                return Properties.Resources.links_light;
            }
        }

        /// <summary>
        ///   A legends icon.
        /// </summary>
        public Bitmap Legends
        {
            get
            {
                return Properties.Resources.legends_light;
            }
        }

        /// <summary>
        ///   A profile icon.
        /// </summary>
        public Bitmap Profile
        {
            get
            {
                return Properties.Resources.profile_light;
            }
        }

        /// <summary>
        ///   A dimmer on icon.
        /// </summary>
        public Bitmap DimmerOn
        {
            get
            {
                return Properties.Resources.dimmer_on_light;
            }
        }

        /// <summary>
        ///   A dimmer off icon.
        /// </summary>
        public Bitmap DimmerOff
        {
            get
            {
                return Properties.Resources.dimmer_off_light;
            }
        }

        /// <summary>
        ///   A status icon.
        /// </summary>
        public Bitmap Status
        {
            get
            {
                return Properties.Resources.markups_list_status_light;
            }
        }

        /// <summary>
        ///   A line color icon.
        /// </summary>
        public Bitmap ColorLine
        {
            get
            {
                return Properties.Resources.line_color_light;
            }
        }

        /// <summary>
        ///   A fill color icon.
        /// </summary>
        public Bitmap ColorFill
        {
            get
            {
                return Properties.Resources.fill_color_light;
            }
        }

        /// <summary>
        ///   A hatch pattern icon.
        /// </summary>
        public Bitmap HatchPattern
        {
            get
            {
                return Properties.Resources.hatch_light;
            }
        }

        /// <summary>
        ///   A opacity icon.
        /// </summary>
        public Bitmap Opacity
        {
            get
            {
                return Properties.Resources.opacity_light;
            }
        }

        /// <summary>
        ///   A line start icon.
        /// </summary>
        public Bitmap LineStart
        {
            get
            {
                return Properties.Resources.line_start_light;
            }
        }

        /// <summary>
        ///   A line end icon.
        /// </summary>
        public Bitmap LineEnd
        {
            get
            {
                return Properties.Resources.line_end_light;
            }
        }

        /// <summary>
        ///   A line style icon.
        /// </summary>
        public Bitmap LineStyle
        {
            get
            {
                return Properties.Resources.line_style_light;
            }
        }

        /// <summary>
        ///   A line width icon.
        /// </summary>
        public Bitmap LineWidth
        {
            get
            {
                return Properties.Resources.line_width_light;
            }
        }

        /// <summary>
        ///   A make Highlight icon.
        /// </summary>
        public Bitmap MakeHighlight
        {
            get
            {
                return Properties.Resources.make_highlight_light;
            }
        }

        /// <summary>
        ///   A lock red icon.
        /// </summary>
        public Bitmap LockRed
        {
            get
            {
                return Properties.Resources.lock_red_light;
            }
        }

        /// <summary>
        ///   A Sort date icon.
        /// </summary>
        public Bitmap SortDate
        {
            get
            {
                return Properties.Resources.calendar_light;
            }
        }

        /// <summary>
        ///   A Folder icon.
        /// </summary>
        public Bitmap Folder
        {
            get
            {
                return Properties.Resources.folder_light;
            }
        }

        /// <summary>
        ///   A Frequency icon.
        /// </summary>
        public Bitmap Frequency
        {
            get
            {
                return Properties.Resources.frequency_light;
            }
        }

        /// <summary>
        ///   A Sort History icon.
        /// </summary>
        public Bitmap SortHistory
        {
            get
            {
                return Properties.Resources.history_light;
            }
        }

        /// <summary>
        ///   A Sort alphabetically icon.
        /// </summary>
        public Bitmap SortAlphabetical
        {
            get
            {
                return Properties.Resources.sort_alpha_light;
            }
        }

        /// <summary>
        ///   A studio rogue icon.
        /// </summary>
        public Bitmap StudioRogue
        {
            get
            {
                return Properties.Resources.studio_rogue_light;
            }
        }

        /// <summary>
        ///   An User Checked Out icon.
        /// </summary>
        public Bitmap StudioUserCheckedOut
        {
            get
            {
                return Properties.Resources.studio_user_checked_out_light;
            }
        }

        /// <summary>
        ///   An create session icon.
        /// </summary>
        public Bitmap StudioSessionCreate
        {
            get
            {
                return Properties.Resources.studio_session_create_light;
            }
        }

        /// <summary>
        ///   A create project icon.
        /// </summary>
        public Bitmap StudioProjectCreate
        {
            get
            {
                return Properties.Resources.studio_project_create_light;
            }
        }

        /// <summary>
        ///   A join icon.
        /// </summary>
        public Bitmap StudioJoin
        {
            get
            {
                return Properties.Resources.studio_join_light;
            }
        }

        /// <summary>
        ///   A leave icon.
        /// </summary>
        public Bitmap StudioLeave
        {
            get
            {
                return Properties.Resources.studio_leave_light;
            }
        }

        /// <summary>
        ///   A finalize session icon.
        /// </summary>
        public Bitmap StudioSessionFinalize
        {
            get
            {
                return Properties.Resources.studio_session_finalize_light;
            }
        }

        /// <summary>
        ///   A sync icon.
        /// </summary>
        public Bitmap StudioSync
        {
            get
            {
                return Properties.Resources.studio_sync_light;
            }
        }

        /// <summary>
        ///   A session settings icon.
        /// </summary>
        public Bitmap StudioSessionSettings
        {
            get
            {
                return Properties.Resources.studio_session_settings_light;
            }
        }

        /// <summary>
        ///   A project settings icon.
        /// </summary>
        public Bitmap StudioProjectSettings
        {
            get
            {
                return Properties.Resources.studio_project_settings_light;
            }
        }

        /// <summary>
        /// A studio home icon.
        /// </summary>
        public Bitmap StudioHome
        {
            get
            {
                return Properties.Resources.studio_home_light;
            }
        }

        /// <summary>
        /// A studio upload file icon.
        /// </summary>
        public Bitmap StudioUploadFile
        {
            get
            {
                return Properties.Resources.studio_upload_file_light;
            }
        }

        /// <summary>
        ///   A studio sessions icon.
        /// </summary>
        public Bitmap StudioSessions
        {
            get
            {
                // StudioSessions and StudioSession return the same image.
                return Properties.Resources.studio_session_light;
            }
        }

        /// <summary>
        ///   A studio projects icon.
        /// </summary>
        public Bitmap StudioProjects
        {
            get
            {
                return Properties.Resources.studio_project_light;
            }
        }

        /// <summary>
        ///   A studio work offline icon.
        /// </summary>
        public Bitmap StudioWorkOffline
        {
            get
            {
                return Properties.Resources.studio_go_offline_light;
            }
        }

        /// <summary>
        ///   A studio work online icon.
        /// </summary>
        public Bitmap StudioWorkOnline
        {
            get
            {
                return Properties.Resources.studio_go_online_light;
            }
        }

        /// <summary>
        ///   A studio session icon.
        /// </summary>
        public Bitmap StudioSession
        {
            get
            {
                return Properties.Resources.studio_session_light;
            }
        }

        /// <summary>
        ///   A studio session orange icon.
        /// </summary>
        public Bitmap StudioSessionOrange
        {
            get
            {
                return Properties.Resources.studio_session_orange_light;
            }
        }

        /// <summary>
        ///   A studio session red icon.
        /// </summary>
        public Bitmap StudioSessionRed
        {
            get
            {
                return Properties.Resources.studio_session_red_light;
            }
        }

        /// <summary>
        ///   A studio session inactive icon.
        /// </summary>
        public Bitmap StudioSessionInactive
        {
            get
            {
                return Properties.Resources.studio_session_inactive_light;
            }
        }

        /// <summary>
        ///   A studio session inactive orange icon.
        /// </summary>
        public Bitmap StudioSessionInactiveOrange
        {
            get
            {
                return Properties.Resources.studio_session_inactive_orange_light;
            }
        }

        /// <summary>
        ///   A studio session inactive red icon.
        /// </summary>
        public Bitmap StudioSessionInactiveRed
        {
            get
            {
                return Properties.Resources.studio_session_inactive_red_light;
            }
        }

        /// <summary>
        ///   A studio attendee icon.
        /// </summary>
        public Bitmap StudioAttendee
        {
            get
            {
                return Properties.Resources.studio_attendee_light;
            }
        }

        /// <summary>
        ///   A studio attendee follow icon.
        /// </summary>
        public Bitmap StudioAttendeeFollow
        {
            get
            {
                return Properties.Resources.studio_attendee_follow_light;
            }
        }

        /// <summary>
        ///   A studio attendee filter icon.
        /// </summary>
        public Bitmap StudioAttendeeFilter
        {
            get
            {
                return Properties.Resources.studio_attendee_filter_light;
            }
        }

        /// <summary>
        ///   A studio attendee access icon.
        /// </summary>
        public Bitmap StudioAttendeeAccess
        {
            get
            {
                return Properties.Resources.studio_attendee_access_light;
            }
        }

        /// <summary>
        ///   A studio notification icon.
        /// </summary>
        public Bitmap StudioNotification
        {
            get
            {
                return Properties.Resources.studio_notification_light;
            }
        }

        /// <summary>
        ///   A studio group icon.
        /// </summary>
        public Bitmap StudioGroup
        {
            get
            {
                return Properties.Resources.studio_groups_light;
            }
        }

        /// <summary>
        ///   A drawings tab icon.
        /// </summary>
        public Bitmap StudioDrawings
        {
            get
            {
                return Properties.Resources.studio_drawings_light;
            }
        }

        /// <summary>
        ///   A chat tab icon.
        /// </summary>
        public Bitmap Chat
        {
            get
            {
                return Properties.Resources.studio_chat_light;
            }
        }

        /// <summary>
        ///   A tool chest symbol icon.
        /// </summary>
        public Bitmap ToolChestSymbol
        {
            get
            {
                return Properties.Resources.tool_chest_mode_symbol_light;
            }
        }

        /// <summary>
        ///   A tool chest detail icon.
        /// </summary>
        public Bitmap ToolChestDetail
        {
            get
            {
                return Properties.Resources.tool_chest_detail_light;
            }
        }

        /// <summary>
        ///   A tool chest scale icon.
        /// </summary>
        public Bitmap ToolChestScale
        {
            get
            {
                return Properties.Resources.tool_chest_scale_light;
            }
        }

        /// <summary>
        ///   A my tools toolchest tab icon.
        /// </summary>
        public Bitmap MyTools
        {
            get
            {
                return Properties.Resources.tool_chest_my_tools_light;
            }
        }

        /// <summary>
        ///   A recent tools toolchest tab icon.
        /// </summary>
        public Bitmap RecentTools
        {
            get
            {
                return Properties.Resources.tool_chest_recent_tools_light;
            }
        }

        /// <summary>
        ///   A tool set icon.
        /// </summary>
        public Bitmap ToolSet
        {
            get
            {
                return Properties.Resources.tool_chest_tool_set_light;
            }
        }

        /// <summary>
        ///   A add new tool icon.
        /// </summary>
        public Bitmap ToolsAdd
        {
            get
            {
                return Properties.Resources.tool_chest_add_tool_light;
            }
        }

        /// <summary>
        ///   A tab close icon.
        /// </summary>
        public Bitmap TabClose
        {
            get
            {
                return Properties.Resources.tab_close_light;
            }
        }

        /// <summary>
        ///   A tab close hover icon.
        /// </summary>
        public Bitmap TabCloseHover
        {
            get
            {
                return Properties.Resources.tab_close_hover_light;
            }
        }

        /// <summary>
        ///   A CheckMark icon.
        /// </summary>
        public Bitmap Checkmark
        {
            get
            {
                // Checkmark and CheckMark differ only in casing and return the same image, so both
                // names have to stay in step.
                return Properties.Resources.checkmark_light;
            }
        }

        /// <summary>
        ///   A Triangle icon.
        /// </summary>
        public Bitmap Triangle
        {
            get
            {
                return Properties.Resources.triangle_light;
            }
        }

        /// <summary>
        ///   A Square icon.
        /// </summary>
        public Bitmap Square
        {
            get
            {
                return Properties.Resources.square_light;
            }
        }

        /// <summary>
        ///   A Diamond icon.
        /// </summary>
        public Bitmap Diamond
        {
            get
            {
                return Properties.Resources.diamond_light;
            }
        }

        /// <summary>
        ///   A Circle icon.
        /// </summary>
        public Bitmap Circle
        {
            get
            {
                return Properties.Resources.circle_light;
            }
        }

        /// <summary>
        ///   A Capture Pause icon.
        /// </summary>
        public Bitmap CapturePause
        {
            get
            {
                // This shares its image with Pause.
                return Properties.Resources.pause_light;
            }
        }

        /// <summary>
        ///   A Capture Play icon.
        /// </summary>
        public Bitmap CapturePlay
        {
            get
            {
                // This shares its image with Play.
                return Properties.Resources.play_light;
            }
        }

        /// <summary>
        ///   A Capture Video icon.
        /// </summary>
        public Bitmap CaptureVideo
        {
            get
            {
                // Several capture icons use _2x resources while CaptureCameraFlip, CaptureMic and
                // CaptureMicOff use plain _light names.
                return Properties.Resources.capture_video_light_2x;
            }
        }

        /// <summary>
        ///   A Shutter icon.
        /// </summary>
        public Bitmap CaptureShutter
        {
            get
            {
                return Properties.Resources.capture_shutter_light_2x;
            }
        }

        /// <summary>
        ///   A Image icon.
        /// </summary>
        public Bitmap CaptureImage
        {
            get
            {
                return Properties.Resources.capture_image_light_2x;
            }
        }

        /// <summary>
        ///   A Camera Flip icon.
        /// </summary>
        public Bitmap CaptureCameraFlip
        {
            get
            {
                return Properties.Resources.capture_camera_flip_light;
            }
        }

        /// <summary>
        ///   A Capture Record icon.
        /// </summary>
        public Bitmap CaptureRecord
        {
            get
            {
                return Properties.Resources.capture_record_light_2x;
            }
        }

        /// <summary>
        ///   A CaptureSettings icon.
        /// </summary>
        public Bitmap CaptureSettings
        {
            get
            {
                return Properties.Resources.capture_settings_light_2x;
            }
        }

        /// <summary>
        ///   A CaptureMic icon.
        /// </summary>
        public Bitmap CaptureMic
        {
            get
            {
                return Properties.Resources.capture_mic_light;
            }
        }

        /// <summary>
        ///   A CaptureMicOff icon.
        /// </summary>
        public Bitmap CaptureMicOff
        {
            get
            {
                return Properties.Resources.capture_mic_off_light;
            }
        }

        /// <summary>
        ///   A Chevron icon.
        /// </summary>
        public Bitmap Chevron
        {
            get
            {
                // Chevron and DownArrow return the same image.
                return Properties.Resources.chevron_down_light;
            }
        }

        /// <summary>
        ///   A EmailTemplates icon.
        /// </summary>
        public Bitmap EmailTemplates
        {
            get
            {
                return Properties.Resources.template_email_light;
            }
        }

        /// <summary>
        ///   A Unlock icon.
        /// </summary>
        public Bitmap Unlock
        {
            get
            {
                return Properties.Resources.unlock_light;
            }
        }

        /// <summary>
        /// A RevuModeView icon.
        /// </summary>
        public Bitmap RevuModeView
        {
            get
            {
                return Properties.Resources.revu_mode_view_light;
            }
        }

        /// <summary>
        /// A RevuModeMarkup icon.
        /// </summary>
        public Bitmap RevuModeMarkup
        {
            get
            {
                return Properties.Resources.revu_mode_markup_light;
            }
        }

        /// <summary>
        /// A add flag icon.
        /// </summary>
        public Bitmap AddFlag
        {
            get
            {
                return Properties.Resources.flag_add_light;
            }
        }

        /// <summary>
        /// A delete flag icon.
        /// </summary>
        public Bitmap DeleteFlag
        {
            get
            {
                return Properties.Resources.flag_delete_light;
            }
        }

        /// <summary>
        ///   A RecentFiles icon.
        /// </summary>
        public Bitmap RecentFiles
        {
            get
            {
                return Properties.Resources.file_access_recents_light;
            }
        }

        /// <summary>
        /// A FileExplorer icon.
        /// </summary>
        public Bitmap FileExplorer
        {
            get
            {
                return Properties.Resources.file_access_local_light;
            }
        }

        /// <summary>
        ///    A Reopen icon.
        /// </summary>
        public Bitmap Reopen
        {
            get
            {
                return Properties.Resources.file_access_reopen_light;
            }
        }

        /// <summary>
        ///    A Sort icon.
        /// </summary>
        public Bitmap Sort
        {
            get
            {
                return Properties.Resources.sort_light;
            }
        }

        /// <summary>
        ///    An UpOneLevel icon.
        /// </summary>
        public Bitmap UpOneLevel
        {
            get
            {
                return Properties.Resources.file_access_folder_level_up_light;
            }
        }

        /// <summary>
        ///    A CreateNewFolder icon.
        /// </summary>
        public Bitmap CreateNewFolder
        {
            get
            {
                return Properties.Resources.file_access_new_folder_light;
            }
        }

        /// <summary>
        ///    An Unpin icon.
        /// </summary>
        public Bitmap Unpin
        {
            get
            {
                return Properties.Resources.file_access_unpin_light;
            }
        }

        /// <summary>
        /// A DynamicFillBoundary icon.
        /// </summary>
        public Bitmap DynamicFillBoundary
        {
            get
            {
                return Properties.Resources.dynamic_fill_boundary_light;
            }
        }

        /// <summary>
        /// A DynamicFillFill icon.
        /// </summary>
        public Bitmap DynamicFillFill
        {
            get
            {
                return Properties.Resources.dynamic_fill_fill_light;
            }
        }

        /// <summary>
        /// A DynamicFill icon.
        /// </summary>
        public Bitmap DynamicFill
        {
            get
            {
                return Properties.Resources.dynamic_fill_light;
            }
        }

        /// <summary>
        /// A RevuBlue icon.
        /// </summary>
        public Bitmap RevuBlue
        {
            get
            {
                // This resource name has no _light suffix, unlike most of the others in this
                // class.
                return Properties.Resources.revu_blue;
            }
        }

        /// <summary>
        /// A general Help icon.
        /// </summary>
        public Bitmap Help
        {
            get
            {
                return Properties.Resources.help_light;
            }
        }

        /// <summary>
        /// A TakePicture icon.
        /// </summary>
        public Bitmap CaptureTakePicture
        {
            get
            {
                return Properties.Resources.capture_take_picture_light;
            }
        }

        /// <summary>
        ///   A DigitalSignature Invalid Locked icon.
        /// </summary>
        public Bitmap InvalidLockedSignature
        {
            get
            {
                return Properties.Resources.digital_signatures_invalid_locked_light;
            }
        }

        /// <summary>
        ///   A DigitalSignature Valid Locked icon.
        /// </summary>
        public Bitmap ValidLockedSignature
        {
            get
            {
                return Properties.Resources.digital_signatures_valid_locked_light;
            }
        }

        /// <summary>
        ///   A DigitalSignature Unknown Locked icon.
        /// </summary>
        public Bitmap UnknownLockedSignature
        {
            get
            {
                return Properties.Resources.digital_signatures_unknown_locked_light;
            }
        }

        /// <summary>
        ///   A warning icon.
        /// </summary>
        public Bitmap Warning
        {
            get
            {
                return Properties.Resources.warning_light;
            }
        }

        /// <summary>
        ///   A refresh icon.
        /// </summary>
        public Bitmap Refresh
        {
            get
            {
                return Properties.Resources.refresh_light;
            }
        }

        /// <summary>
        ///   An StudioDefaultPermissions icon.
        /// </summary>
        public Bitmap StudioDefaultPermissions
        {
            get
            {
                return Properties.Resources.studio_default_permissions_light;
            }
        }

        /// <summary>
        ///   An StudioUser icon.
        /// </summary>
        public Bitmap StudioUser
        {
            get
            {
                return Properties.Resources.studio_user_light;
            }
        }

        /// <summary>
        ///   An StudioInviteUser icon.
        /// </summary>
        public Bitmap StudioInviteUser
        {
            get
            {
                return Properties.Resources.studio_invite_user_light;
            }
        }

        /// <summary>
        /// An tool chest upload error icon.
        /// </summary>
        public Bitmap ToolChestUploadError
        {
            get
            {
                // This resource name has no _light suffix, unlike most of the others in this
                // class.
                return Properties.Resources.tool_chest_upload_error;
            }
        }

        /// <summary>
        /// A Alert_pre icon.
        /// </summary>
        public Bitmap AlertPreWarning
        {
            get
            {
                // The resource names of the two alert icons use capitalized Light and a _2x
                // suffix, unlike the lowercase names used elsewhere.
                return Properties.Resources.Alert_Pre_Light_2x;
            }
        }

        /// <summary>
        /// A Alert_Post icon.
        /// </summary>
        public Bitmap AlertPostWarning
        {
            get
            {
                return Properties.Resources.Alert_Post_Light_2x;
            }
        }

        #endregion
        // IImages members read from the resources of the same names (pencil has only 2x/4x images;
        // no threat-detection image stands in the resources, so that one is read by its name from the resource manager).
        public Bitmap Pencil => Properties.Resources.pencil_light_2x;
        public Bitmap Invert => Properties.Resources.invert_light;
        public Bitmap Matchline => Properties.Resources.matchline_light;
        public Bitmap Map => Properties.Resources.map_light;
        public Bitmap StudioThreatDetection => (Bitmap)Properties.Resources.ResourceManager.GetObject("studio_threat_detection_light", Properties.Resources.Culture);
    }
}
