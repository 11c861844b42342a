namespace Mirilix.Windows.UI.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {
        
        internal static System.Drawing.Bitmap chevron_small_down_light {
            get {
                object obj = ResourceManager.GetObject("chevron_small_down_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_small_down_light_2x {
            get {
                object obj = ResourceManager.GetObject("chevron_small_down_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_small_up_dark {
            get {
                object obj = ResourceManager.GetObject("chevron_small_up_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_small_up_dark_2x {
            get {
                object obj = ResourceManager.GetObject("chevron_small_up_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_small_up_light {
            get {
                object obj = ResourceManager.GetObject("chevron_small_up_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_small_up_light_2x {
            get {
                object obj = ResourceManager.GetObject("chevron_small_up_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_up_dark {
            get {
                object obj = ResourceManager.GetObject("chevron_up_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_up_dark_2x {
            get {
                object obj = ResourceManager.GetObject("chevron_up_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_up_down_dark {
            get {
                object obj = ResourceManager.GetObject("chevron_up_down_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_up_down_dark_2x {
            get {
                object obj = ResourceManager.GetObject("chevron_up_down_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_up_down_light {
            get {
                object obj = ResourceManager.GetObject("chevron_up_down_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_up_down_light_2x {
            get {
                object obj = ResourceManager.GetObject("chevron_up_down_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_up_light {
            get {
                object obj = ResourceManager.GetObject("chevron_up_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap chevron_up_light_2x {
            get {
                object obj = ResourceManager.GetObject("chevron_up_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap circle_dark {
            get {
                object obj = ResourceManager.GetObject("circle_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap circle_dark_2x {
            get {
                object obj = ResourceManager.GetObject("circle_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap circle_light {
            get {
                object obj = ResourceManager.GetObject("circle_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap circle_light_2x {
            get {
                object obj = ResourceManager.GetObject("circle_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] Cloud {
            get {
                object obj = ResourceManager.GetObject("Cloud", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_dark {
            get {
                object obj = ResourceManager.GetObject("cloud_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_dark_2x {
            get {
                object obj = ResourceManager.GetObject("cloud_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_light {
            get {
                object obj = ResourceManager.GetObject("cloud_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_light_2x {
            get {
                object obj = ResourceManager.GetObject("cloud_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_plus_dark {
            get {
                object obj = ResourceManager.GetObject("cloud_plus_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_plus_dark_2x {
            get {
                object obj = ResourceManager.GetObject("cloud_plus_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_plus_light {
            get {
                object obj = ResourceManager.GetObject("cloud_plus_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_plus_light_2x {
            get {
                object obj = ResourceManager.GetObject("cloud_plus_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_style_dark {
            get {
                object obj = ResourceManager.GetObject("cloud_style_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_style_dark_2x {
            get {
                object obj = ResourceManager.GetObject("cloud_style_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_style_light {
            get {
                object obj = ResourceManager.GetObject("cloud_style_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cloud_style_light_2x {
            get {
                object obj = ResourceManager.GetObject("cloud_style_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] CloudPlus {
            get {
                object obj = ResourceManager.GetObject("CloudPlus", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap collapse_all_dark {
            get {
                object obj = ResourceManager.GetObject("collapse_all_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap collapse_all_dark_2x {
            get {
                object obj = ResourceManager.GetObject("collapse_all_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap collapse_all_light {
            get {
                object obj = ResourceManager.GetObject("collapse_all_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap collapse_all_light_2x {
            get {
                object obj = ResourceManager.GetObject("collapse_all_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap collapse_dark {
            get {
                object obj = ResourceManager.GetObject("collapse_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap collapse_dark_2x {
            get {
                object obj = ResourceManager.GetObject("collapse_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap collapse_light {
            get {
                object obj = ResourceManager.GetObject("collapse_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap collapse_light_2x {
            get {
                object obj = ResourceManager.GetObject("collapse_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap color_processing_dark {
            get {
                object obj = ResourceManager.GetObject("color_processing_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap color_processing_dark_2x {
            get {
                object obj = ResourceManager.GetObject("color_processing_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap color_processing_light {
            get {
                object obj = ResourceManager.GetObject("color_processing_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap color_processing_light_2x {
            get {
                object obj = ResourceManager.GetObject("color_processing_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap combine_dark {
            get {
                object obj = ResourceManager.GetObject("combine_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap combine_dark_2x {
            get {
                object obj = ResourceManager.GetObject("combine_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap combine_light {
            get {
                object obj = ResourceManager.GetObject("combine_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap combine_light_2x {
            get {
                object obj = ResourceManager.GetObject("combine_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap comment_dark {
            get {
                object obj = ResourceManager.GetObject("comment_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap comment_dark_2x {
            get {
                object obj = ResourceManager.GetObject("comment_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap comment_light {
            get {
                object obj = ResourceManager.GetObject("comment_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap comment_light_2x {
            get {
                object obj = ResourceManager.GetObject("comment_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap compare_documents_dark {
            get {
                object obj = ResourceManager.GetObject("compare_documents_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap compare_documents_dark_2x {
            get {
                object obj = ResourceManager.GetObject("compare_documents_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap compare_documents_light {
            get {
                object obj = ResourceManager.GetObject("compare_documents_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap compare_documents_light_2x {
            get {
                object obj = ResourceManager.GetObject("compare_documents_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap connected_dark {
            get {
                object obj = ResourceManager.GetObject("connected_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap connected_dark_2x {
            get {
                object obj = ResourceManager.GetObject("connected_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap connected_light {
            get {
                object obj = ResourceManager.GetObject("connected_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap connected_light_2x {
            get {
                object obj = ResourceManager.GetObject("connected_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_add_dark {
            get {
                object obj = ResourceManager.GetObject("control_point_add_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_add_dark_2x {
            get {
                object obj = ResourceManager.GetObject("control_point_add_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_add_light {
            get {
                object obj = ResourceManager.GetObject("control_point_add_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_add_light_2x {
            get {
                object obj = ResourceManager.GetObject("control_point_add_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_convert_dark {
            get {
                object obj = ResourceManager.GetObject("control_point_convert_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_convert_dark_2x {
            get {
                object obj = ResourceManager.GetObject("control_point_convert_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_convert_light {
            get {
                object obj = ResourceManager.GetObject("control_point_convert_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_convert_light_2x {
            get {
                object obj = ResourceManager.GetObject("control_point_convert_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_subtract_dark {
            get {
                object obj = ResourceManager.GetObject("control_point_subtract_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_subtract_dark_2x {
            get {
                object obj = ResourceManager.GetObject("control_point_subtract_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_subtract_light {
            get {
                object obj = ResourceManager.GetObject("control_point_subtract_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap control_point_subtract_light_2x {
            get {
                object obj = ResourceManager.GetObject("control_point_subtract_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap copy_dark {
            get {
                object obj = ResourceManager.GetObject("copy_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap copy_dark_2x {
            get {
                object obj = ResourceManager.GetObject("copy_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap copy_light {
            get {
                object obj = ResourceManager.GetObject("copy_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap copy_light_2x {
            get {
                object obj = ResourceManager.GetObject("copy_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap create_dark {
            get {
                object obj = ResourceManager.GetObject("create_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap create_dark_2x {
            get {
                object obj = ResourceManager.GetObject("create_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap create_light {
            get {
                object obj = ResourceManager.GetObject("create_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap create_light_2x {
            get {
                object obj = ResourceManager.GetObject("create_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap create_multiple_dark {
            get {
                object obj = ResourceManager.GetObject("create_multiple_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap create_multiple_dark_2x {
            get {
                object obj = ResourceManager.GetObject("create_multiple_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap create_multiple_light {
            get {
                object obj = ResourceManager.GetObject("create_multiple_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap create_multiple_light_2x {
            get {
                object obj = ResourceManager.GetObject("create_multiple_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Crop {
            get {
                object obj = ResourceManager.GetObject("Crop", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crop_dark {
            get {
                object obj = ResourceManager.GetObject("crop_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crop_dark_2x {
            get {
                object obj = ResourceManager.GetObject("crop_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crop_image_dark {
            get {
                object obj = ResourceManager.GetObject("crop_image_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crop_image_dark_2x {
            get {
                object obj = ResourceManager.GetObject("crop_image_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crop_image_light {
            get {
                object obj = ResourceManager.GetObject("crop_image_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crop_image_light_2x {
            get {
                object obj = ResourceManager.GetObject("crop_image_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crop_light {
            get {
                object obj = ResourceManager.GetObject("crop_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crop_light_2x {
            get {
                object obj = ResourceManager.GetObject("crop_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] CrossHair {
            get {
                object obj = ResourceManager.GetObject("CrossHair", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crosshair_dark {
            get {
                object obj = ResourceManager.GetObject("crosshair_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crosshair_dark_2x {
            get {
                object obj = ResourceManager.GetObject("crosshair_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crosshair_light {
            get {
                object obj = ResourceManager.GetObject("crosshair_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap crosshair_light_2x {
            get {
                object obj = ResourceManager.GetObject("crosshair_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cut_content_dark {
            get {
                object obj = ResourceManager.GetObject("cut_content_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cut_content_dark_2x {
            get {
                object obj = ResourceManager.GetObject("cut_content_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cut_content_light {
            get {
                object obj = ResourceManager.GetObject("cut_content_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cut_content_light_2x {
            get {
                object obj = ResourceManager.GetObject("cut_content_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cut_dark {
            get {
                object obj = ResourceManager.GetObject("cut_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cut_dark_2x {
            get {
                object obj = ResourceManager.GetObject("cut_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cut_light {
            get {
                object obj = ResourceManager.GetObject("cut_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cut_light_2x {
            get {
                object obj = ResourceManager.GetObject("cut_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap decrease_size_dark {
            get {
                object obj = ResourceManager.GetObject("decrease_size_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap decrease_size_dark_2x {
            get {
                object obj = ResourceManager.GetObject("decrease_size_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap decrease_size_light {
            get {
                object obj = ResourceManager.GetObject("decrease_size_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap decrease_size_light_2x {
            get {
                object obj = ResourceManager.GetObject("decrease_size_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap delete_close_cancel_dark {
            get {
                object obj = ResourceManager.GetObject("delete_close_cancel_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap delete_close_cancel_dark_2x {
            get {
                object obj = ResourceManager.GetObject("delete_close_cancel_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap delete_close_cancel_light {
            get {
                object obj = ResourceManager.GetObject("delete_close_cancel_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap delete_close_cancel_light_2x {
            get {
                object obj = ResourceManager.GetObject("delete_close_cancel_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] Denied {
            get {
                object obj = ResourceManager.GetObject("Denied", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap deskew_dark {
            get {
                object obj = ResourceManager.GetObject("deskew_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap deskew_dark_2x {
            get {
                object obj = ResourceManager.GetObject("deskew_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap deskew_light {
            get {
                object obj = ResourceManager.GetObject("deskew_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap deskew_light_2x {
            get {
                object obj = ResourceManager.GetObject("deskew_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap diamond_dark {
            get {
                object obj = ResourceManager.GetObject("diamond_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap diamond_dark_2x {
            get {
                object obj = ResourceManager.GetObject("diamond_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap diamond_light {
            get {
                object obj = ResourceManager.GetObject("diamond_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap diamond_light_2x {
            get {
                object obj = ResourceManager.GetObject("diamond_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_add_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_add_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_add_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_add_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_add_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_add_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_add_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_add_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_certify_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_certify_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_certify_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_certify_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_certify_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_certify_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_certify_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_certify_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_invalid_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_invalid_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_invalid_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_invalid_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_invalid_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_invalid_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_invalid_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_invalid_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_invalid_locked_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_invalid_locked_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_invalid_locked_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_invalid_locked_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_invalid_locked_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_invalid_locked_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_invalid_locked_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_invalid_locked_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_sign_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_sign_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_sign_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_sign_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_sign_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_sign_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_sign_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_sign_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_unknown_locked_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown_locked_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_unknown_locked_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown_locked_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_unknown_locked_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown_locked_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_unknown_locked_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown_locked_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_unknown1_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown1_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_unknown1_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown1_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_unknown1_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown1_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_unknown1_light_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown1_light_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_unknown2_dark {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown2_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_unknown2_dark_2x {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown2_dark_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digital_signatures_unknown2_light {
            get {
                object obj = ResourceManager.GetObject("digital_signatures_unknown2_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
