namespace Mirilix.Windows.UI.Properties {


    internal partial class Resources {

        internal static global::System.Drawing.Bitmap digital_signatures_unknown2_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown2_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap digital_signatures_unknown3_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown3_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_unknown3_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown3_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_unknown3_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown3_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static global::System.Drawing.Bitmap digital_signatures_unknown3_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown3_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_changed_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_changed_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_changed_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_changed_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_changed_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_changed_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_changed_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_changed_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_locked_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_locked_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_locked_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_locked_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_locked_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_locked_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_valid_locked_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_valid_locked_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_validate_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_validate_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_validate_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_validate_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_validate_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_validate_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap digital_signatures_validate_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_validate_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] Dimension {
            get {
                object obj = ResourceManager.GetObject("Dimension", resourceCulture);
                return ((byte[])(obj));
            }
        }
        internal static global::System.Drawing.Bitmap dimension_dark {
            get {
                object obj = ResourceManager.GetObject("dimension_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dimension_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dimension_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dimension_light {
            get {
                object obj = ResourceManager.GetObject("dimension_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dimension_light_2x {
            get {
                object obj = ResourceManager.GetObject("dimension_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dimmer_off_dark {
            get {
                object obj = ResourceManager.GetObject("dimmer_off_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dimmer_off_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dimmer_off_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dimmer_off_light {
            get {
                object obj = ResourceManager.GetObject("dimmer_off_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dimmer_off_light_2x {
            get {
                object obj = ResourceManager.GetObject("dimmer_off_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dimmer_on_dark {
            get {
                object obj = ResourceManager.GetObject("dimmer_on_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dimmer_on_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dimmer_on_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dimmer_on_light {
            get {
                object obj = ResourceManager.GetObject("dimmer_on_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dimmer_on_light_2x {
            get {
                object obj = ResourceManager.GetObject("dimmer_on_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap disable_line_weight_dark {
            get {
                object obj = ResourceManager.GetObject("disable_line_weight_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap disable_line_weight_dark_2x {
            get {
                object obj = ResourceManager.GetObject("disable_line_weight_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap disable_line_weight_light {
            get {
                object obj = ResourceManager.GetObject("disable_line_weight_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap disable_line_weight_light_2x {
            get {
                object obj = ResourceManager.GetObject("disable_line_weight_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap disconnected_dark {
            get {
                object obj = ResourceManager.GetObject("disconnected_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap disconnected_dark_2x {
            get {
                object obj = ResourceManager.GetObject("disconnected_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap disconnected_light {
            get {
                object obj = ResourceManager.GetObject("disconnected_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap disconnected_light_2x {
            get {
                object obj = ResourceManager.GetObject("disconnected_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap distribute_horizontally_dark {
            get {
                object obj = ResourceManager.GetObject("distribute_horizontally_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap distribute_horizontally_dark_2x {
            get {
                object obj = ResourceManager.GetObject("distribute_horizontally_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap distribute_horizontally_light {
            get {
                object obj = ResourceManager.GetObject("distribute_horizontally_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap distribute_horizontally_light_2x {
            get {
                object obj = ResourceManager.GetObject("distribute_horizontally_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap distribute_vertically_dark {
            get {
                object obj = ResourceManager.GetObject("distribute_vertically_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap distribute_vertically_dark_2x {
            get {
                object obj = ResourceManager.GetObject("distribute_vertically_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap distribute_vertically_light {
            get {
                object obj = ResourceManager.GetObject("distribute_vertically_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap distribute_vertically_light_2x {
            get {
                object obj = ResourceManager.GetObject("distribute_vertically_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_in_dark {
            get {
                object obj = ResourceManager.GetObject("dms_check_in_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_in_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dms_check_in_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_in_light {
            get {
                object obj = ResourceManager.GetObject("dms_check_in_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_in_light_2x {
            get {
                object obj = ResourceManager.GetObject("dms_check_in_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_out_dark {
            get {
                object obj = ResourceManager.GetObject("dms_check_out_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_out_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dms_check_out_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_out_light {
            get {
                object obj = ResourceManager.GetObject("dms_check_out_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_out_light_2x {
            get {
                object obj = ResourceManager.GetObject("dms_check_out_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_out_undo_dark {
            get {
                object obj = ResourceManager.GetObject("dms_check_out_undo_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_out_undo_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dms_check_out_undo_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_out_undo_light {
            get {
                object obj = ResourceManager.GetObject("dms_check_out_undo_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_check_out_undo_light_2x {
            get {
                object obj = ResourceManager.GetObject("dms_check_out_undo_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_open_dark {
            get {
                object obj = ResourceManager.GetObject("dms_open_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_open_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dms_open_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_open_light {
            get {
                object obj = ResourceManager.GetObject("dms_open_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_open_light_2x {
            get {
                object obj = ResourceManager.GetObject("dms_open_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_save_dark {
            get {
                object obj = ResourceManager.GetObject("dms_save_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_save_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dms_save_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_save_light {
            get {
                object obj = ResourceManager.GetObject("dms_save_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_save_light_2x {
            get {
                object obj = ResourceManager.GetObject("dms_save_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_update_server_copy_dark {
            get {
                object obj = ResourceManager.GetObject("dms_update_server_copy_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_update_server_copy_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dms_update_server_copy_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_update_server_copy_light {
            get {
                object obj = ResourceManager.GetObject("dms_update_server_copy_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dms_update_server_copy_light_2x {
            get {
                object obj = ResourceManager.GetObject("dms_update_server_copy_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap document_properties_dark {
            get {
                object obj = ResourceManager.GetObject("document_properties_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap document_properties_dark_2x {
            get {
                object obj = ResourceManager.GetObject("document_properties_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap document_properties_light {
            get {
                object obj = ResourceManager.GetObject("document_properties_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap document_properties_light_2x {
            get {
                object obj = ResourceManager.GetObject("document_properties_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dot_dark {
            get {
                object obj = ResourceManager.GetObject("dot_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dot_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dot_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dot_light {
            get {
                object obj = ResourceManager.GetObject("dot_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dot_light_2x {
            get {
                object obj = ResourceManager.GetObject("dot_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap download_dark {
            get {
                object obj = ResourceManager.GetObject("download_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap download_dark_2x {
            get {
                object obj = ResourceManager.GetObject("download_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap download_light {
            get {
                object obj = ResourceManager.GetObject("download_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap download_light_2x {
            get {
                object obj = ResourceManager.GetObject("download_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] Drag {
            get {
                object obj = ResourceManager.GetObject("Drag", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_boundary_dark {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_boundary_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_boundary_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_boundary_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_boundary_light {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_boundary_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_boundary_light_2x {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_boundary_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_dark {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_fill_dark {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_fill_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_fill_dark_2x {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_fill_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_fill_light {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_fill_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_fill_light_2x {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_fill_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_light {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap dynamic_fill_light_2x {
            get {
                object obj = ResourceManager.GetObject("dynamic_fill_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap edit_dark {
            get {
                object obj = ResourceManager.GetObject("edit_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap edit_dark_2x {
            get {
                object obj = ResourceManager.GetObject("edit_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap edit_light {
            get {
                object obj = ResourceManager.GetObject("edit_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap edit_light_2x {
            get {
                object obj = ResourceManager.GetObject("edit_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap edit_text_dark {
            get {
                object obj = ResourceManager.GetObject("edit_text_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap edit_text_dark_2x {
            get {
                object obj = ResourceManager.GetObject("edit_text_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap edit_text_light {
            get {
                object obj = ResourceManager.GetObject("edit_text_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap edit_text_light_2x {
            get {
                object obj = ResourceManager.GetObject("edit_text_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] Ellipse {
            get {
                object obj = ResourceManager.GetObject("Ellipse", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ellipse_dark {
            get {
                object obj = ResourceManager.GetObject("ellipse_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ellipse_dark_2x {
            get {
                object obj = ResourceManager.GetObject("ellipse_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ellipse_light {
            get {
                object obj = ResourceManager.GetObject("ellipse_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ellipse_light_2x {
            get {
                object obj = ResourceManager.GetObject("ellipse_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ellipse_sketch_scale_dark {
            get {
                object obj = ResourceManager.GetObject("ellipse_sketch_scale_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ellipse_sketch_scale_dark_2x {
            get {
                object obj = ResourceManager.GetObject("ellipse_sketch_scale_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ellipse_sketch_scale_light {
            get {
                object obj = ResourceManager.GetObject("ellipse_sketch_scale_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ellipse_sketch_scale_light_2x {
            get {
                object obj = ResourceManager.GetObject("ellipse_sketch_scale_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] EllipseSketchToScale {
            get {
                object obj = ResourceManager.GetObject("EllipseSketchToScale", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static global::System.Drawing.Bitmap email_dark {
            get {
                object obj = ResourceManager.GetObject("email_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap email_dark_2x {
            get {
                object obj = ResourceManager.GetObject("email_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap email_light {
            get {
                object obj = ResourceManager.GetObject("email_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap email_light_2x {
            get {
                object obj = ResourceManager.GetObject("email_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap erase_content_dark {
            get {
                object obj = ResourceManager.GetObject("erase_content_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap erase_content_dark_2x {
            get {
                object obj = ResourceManager.GetObject("erase_content_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap erase_content_light {
            get {
                object obj = ResourceManager.GetObject("erase_content_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap erase_content_light_2x {
            get {
                object obj = ResourceManager.GetObject("erase_content_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] Eraser {
            get {
                object obj = ResourceManager.GetObject("Eraser", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_dark {
            get {
                object obj = ResourceManager.GetObject("eraser_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_dark_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_delete_dark {
            get {
                object obj = ResourceManager.GetObject("eraser_delete_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_delete_dark_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_delete_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_delete_light {
            get {
                object obj = ResourceManager.GetObject("eraser_delete_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_delete_light_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_delete_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_large_dark {
            get {
                object obj = ResourceManager.GetObject("eraser_large_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_large_dark_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_large_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_large_light {
            get {
                object obj = ResourceManager.GetObject("eraser_large_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_large_light_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_large_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_light {
            get {
                object obj = ResourceManager.GetObject("eraser_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_light_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_medium_dark {
            get {
                object obj = ResourceManager.GetObject("eraser_medium_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_medium_dark_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_medium_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_medium_light {
            get {
                object obj = ResourceManager.GetObject("eraser_medium_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_medium_light_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_medium_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_small_dark {
            get {
                object obj = ResourceManager.GetObject("eraser_small_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_small_dark_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_small_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_small_light {
            get {
                object obj = ResourceManager.GetObject("eraser_small_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_small_light_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_small_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_special_dark {
            get {
                object obj = ResourceManager.GetObject("eraser_special_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_special_dark_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_special_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_special_light {
            get {
                object obj = ResourceManager.GetObject("eraser_special_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap eraser_special_light_2x {
            get {
                object obj = ResourceManager.GetObject("eraser_special_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap expand_all_dark {
            get {
                object obj = ResourceManager.GetObject("expand_all_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap expand_all_dark_2x {
            get {
                object obj = ResourceManager.GetObject("expand_all_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap expand_all_light {
            get {
                object obj = ResourceManager.GetObject("expand_all_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap expand_all_light_2x {
            get {
                object obj = ResourceManager.GetObject("expand_all_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap expand_dark {
            get {
                object obj = ResourceManager.GetObject("expand_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
