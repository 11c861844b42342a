namespace Mirilix.Properties {
    public partial class Resources {

        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap nav_previous_64x64 {
            get {
                object obj = ResourceManager.GetObject("nav_previous_64x64", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap open_all {
            get {
                object obj = ResourceManager.GetObject("open_all", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap open_all_40x40 {
            get {
                object obj = ResourceManager.GetObject("open_all_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap orange_dot {
            get {
                object obj = ResourceManager.GetObject("orange_dot", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap orange_dot_40x40 {
            get {
                object obj = ResourceManager.GetObject("orange_dot_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap package_50x50 {
            get {
                object obj = ResourceManager.GetObject("package_50x50", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pan {
            get {
                object obj = ResourceManager.GetObject("pan", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pan_40x40 {
            get {
                object obj = ResourceManager.GetObject("pan_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap paste {
            get {
                object obj = ResourceManager.GetObject("paste", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap paste_40x40 {
            get {
                object obj = ResourceManager.GetObject("paste_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap paste_formatting {
            get {
                object obj = ResourceManager.GetObject("paste_formatting", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap paste_formatting_40x40 {
            get {
                object obj = ResourceManager.GetObject("paste_formatting_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pause {
            get {
                object obj = ResourceManager.GetObject("pause", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pause_40x40 {
            get {
                object obj = ResourceManager.GetObject("pause_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pdfa_32x32 {
            get {
                object obj = ResourceManager.GetObject("pdfa_32x32", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pdfa_64x64 {
            get {
                object obj = ResourceManager.GetObject("pdfa_64x64", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pen {
            get {
                object obj = ResourceManager.GetObject("pen", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pen_40x40 {
            get {
                object obj = ResourceManager.GetObject("pen_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap play {
            get {
                object obj = ResourceManager.GetObject("play", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap play_40x40 {
            get {
                object obj = ResourceManager.GetObject("play_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap plus {
            get {
                object obj = ResourceManager.GetObject("plus", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap plus_40x40 {
            get {
                object obj = ResourceManager.GetObject("plus_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pointer {
            get {
                object obj = ResourceManager.GetObject("pointer", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap pointer_40x40 {
            get {
                object obj = ResourceManager.GetObject("pointer_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polygon {
            get {
                object obj = ResourceManager.GetObject("polygon", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polygon_40x40 {
            get {
                object obj = ResourceManager.GetObject("polygon_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polygon_sketch_to_scale {
            get {
                object obj = ResourceManager.GetObject("polygon_sketch_to_scale", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polygon_sketch_to_scale_40x40 {
            get {
                object obj = ResourceManager.GetObject("polygon_sketch_to_scale_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polyline {
            get {
                object obj = ResourceManager.GetObject("polyline", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polyline_40x40 {
            get {
                object obj = ResourceManager.GetObject("polyline_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polyline_sketch_to_scale {
            get {
                object obj = ResourceManager.GetObject("polyline_sketch_to_scale", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap polyline_sketch_to_scale_40x40 {
            get {
                object obj = ResourceManager.GetObject("polyline_sketch_to_scale_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap postit {
            get {
                object obj = ResourceManager.GetObject("postit", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap postit_40x40 {
            get {
                object obj = ResourceManager.GetObject("postit_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap properties {
            get {
                object obj = ResourceManager.GetObject("properties", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap properties_40x40 {
            get {
                object obj = ResourceManager.GetObject("properties_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap question_generic {
            get {
                object obj = ResourceManager.GetObject("question_generic", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rectangle {
            get {
                object obj = ResourceManager.GetObject("rectangle", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rectangle_40x40 {
            get {
                object obj = ResourceManager.GetObject("rectangle_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rectangle_sketch_to_scale {
            get {
                object obj = ResourceManager.GetObject("rectangle_sketch_to_scale", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rectangle_sketch_to_scale_40x40 {
            get {
                object obj = ResourceManager.GetObject("rectangle_sketch_to_scale_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap redaction {
            get {
                object obj = ResourceManager.GetObject("redaction", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap redaction_40x40 {
            get {
                object obj = ResourceManager.GetObject("redaction_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap redo {
            get {
                object obj = ResourceManager.GetObject("redo", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap redo_40x40 {
            get {
                object obj = ResourceManager.GetObject("redo_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap reply {
            get {
                object obj = ResourceManager.GetObject("reply", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap reply_40x40 {
            get {
                object obj = ResourceManager.GetObject("reply_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_icon {
            get {
                object obj = ResourceManager.GetObject("revu_icon", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_icon_26x26 {
            get {
                object obj = ResourceManager.GetObject("revu_icon_26x26", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_icon_40x40 {
            get {
                object obj = ResourceManager.GetObject("revu_icon_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_icon_52x52 {
            get {
                object obj = ResourceManager.GetObject("revu_icon_52x52", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_name_dark_30x20 {
            get {
                object obj = ResourceManager.GetObject("revu_name_dark_30x20", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_name_dark_60x40 {
            get {
                object obj = ResourceManager.GetObject("revu_name_dark_60x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_name_light_30x20 {
            get {
                object obj = ResourceManager.GetObject("revu_name_light_30x20", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap revu_name_light_60x40 {
            get {
                object obj = ResourceManager.GetObject("revu_name_light_60x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Revu_tablet_down {
            get {
                object obj = ResourceManager.GetObject("Revu_tablet_down", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Revu_tablet_hover {
            get {
                object obj = ResourceManager.GetObject("Revu_tablet_hover", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Revu_tablet_normal {
            get {
                object obj = ResourceManager.GetObject("Revu_tablet_normal", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rooms {
            get {
                object obj = ResourceManager.GetObject("rooms", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rooms_40x40 {
            get {
                object obj = ResourceManager.GetObject("rooms_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rooms_highlight {
            get {
                object obj = ResourceManager.GetObject("rooms_highlight", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rooms_highlight_40x40 {
            get {
                object obj = ResourceManager.GetObject("rooms_highlight_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rotate_ccw {
            get {
                object obj = ResourceManager.GetObject("rotate_ccw", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rotate_ccw_40x40 {
            get {
                object obj = ResourceManager.GetObject("rotate_ccw_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rotate_cw {
            get {
                object obj = ResourceManager.GetObject("rotate_cw", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap rotate_cw_40x40 {
            get {
                object obj = ResourceManager.GetObject("rotate_cw_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap select_text {
            get {
                object obj = ResourceManager.GetObject("select_text", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap select_text_40x40 {
            get {
                object obj = ResourceManager.GetObject("select_text_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets {
            get {
                object obj = ResourceManager.GetObject("sets", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_add_files {
            get {
                object obj = ResourceManager.GetObject("sets_add_files", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_add_files_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_add_files_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_close {
            get {
                object obj = ResourceManager.GetObject("sets_close", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_close_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_close_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_compare_documents {
            get {
                object obj = ResourceManager.GetObject("sets_compare_documents", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_compare_documents_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_compare_documents_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_modify_singular {
            get {
                object obj = ResourceManager.GetObject("sets_modify_singular", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_modify_singular_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_modify_singular_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_new {
            get {
                object obj = ResourceManager.GetObject("sets_new", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_new_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_new_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_open {
            get {
                object obj = ResourceManager.GetObject("sets_open", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_open_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_open_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_overlay_pages {
            get {
                object obj = ResourceManager.GetObject("sets_overlay_pages", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_overlay_pages_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_overlay_pages_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_print {
            get {
                object obj = ResourceManager.GetObject("sets_print", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_print_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_print_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_publish {
            get {
                object obj = ResourceManager.GetObject("sets_publish", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_publish_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_publish_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save {
            get {
                object obj = ResourceManager.GetObject("sets_save", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_save_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save_as {
            get {
                object obj = ResourceManager.GetObject("sets_save_as", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save_as_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_save_as_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_toggle_view {
            get {
                object obj = ResourceManager.GetObject("sets_toggle_view", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_toggle_view_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_toggle_view_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap settings_32x32 {
            get {
                object obj = ResourceManager.GetObject("settings_32x32", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap settings_64x64 {
            get {
                object obj = ResourceManager.GetObject("settings_64x64", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_grid {
            get {
                object obj = ResourceManager.GetObject("show_grid", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_grid_40x40 {
            get {
                object obj = ResourceManager.GetObject("show_grid_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_page_label {
            get {
                object obj = ResourceManager.GetObject("show_page_label", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_page_label_40x40 {
            get {
                object obj = ResourceManager.GetObject("show_page_label_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signatures {
            get {
                object obj = ResourceManager.GetObject("signatures", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signatures_40x40 {
            get {
                object obj = ResourceManager.GetObject("signatures_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_decrease {
            get {
                object obj = ResourceManager.GetObject("size_decrease", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_decrease_40x40 {
            get {
                object obj = ResourceManager.GetObject("size_decrease_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_increase {
            get {
                object obj = ResourceManager.GetObject("size_increase", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_increase_40x40 {
            get {
                object obj = ResourceManager.GetObject("size_increase_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_content {
            get {
                object obj = ResourceManager.GetObject("snap_to_content", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_content_40x40 {
            get {
                object obj = ResourceManager.GetObject("snap_to_content_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_grid {
            get {
                object obj = ResourceManager.GetObject("snap_to_grid", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_grid_40x40 {
            get {
                object obj = ResourceManager.GetObject("snap_to_grid_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_markup {
            get {
                object obj = ResourceManager.GetObject("snap_to_markup", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_markup_40x40 {
            get {
                object obj = ResourceManager.GetObject("snap_to_markup_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot {
            get {
                object obj = ResourceManager.GetObject("snapshot", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot_40x40 {
            get {
                object obj = ResourceManager.GetObject("snapshot_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot_markup {
            get {
                object obj = ResourceManager.GetObject("snapshot_markup", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot_markup_40x40 {
            get {
                object obj = ResourceManager.GetObject("snapshot_markup_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamp {
            get {
                object obj = ResourceManager.GetObject("stamp", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamp_40x40 {
            get {
                object obj = ResourceManager.GetObject("stamp_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str0_25_inch {
            get {
                return ResourceManager.GetString("Str0_25_inch", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str0_5_inch {
            get {
                return ResourceManager.GetString("Str0_5_inch", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str1_inch {
            get {
                return ResourceManager.GetString("Str1_inch", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str1000Elements {
            get {
                return ResourceManager.GetString("Str1000Elements", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str100Elements {
            get {
                return ResourceManager.GetString("Str100Elements", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str2_inch {
            get {
                return ResourceManager.GetString("Str2_inch", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str3_inch {
            get {
                return ResourceManager.GetString("Str3_inch", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str3DFilePathNotFound {
            get {
                return ResourceManager.GetString("Str3DFilePathNotFound", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str3DFilePathNotFoundOnClipboard {
            get {
                return ResourceManager.GetString("Str3DFilePathNotFoundOnClipboard", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str3DInteractionMessage {
            get {
                return ResourceManager.GetString("Str3DInteractionMessage", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str3DView {
            get {
                return ResourceManager.GetString("Str3DView", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str4_inch {
            get {
                return ResourceManager.GetString("Str4_inch", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string Str500Elements {
            get {
                return ResourceManager.GetString("Str500Elements", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAbbrev {
            get {
                return ResourceManager.GetString("StrAbbrev", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAccessdenied {
            get {
                return ResourceManager.GetString("StrAccessdenied", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAcroformRadioButtonChoiceName {
            get {
                return ResourceManager.GetString("StrAcroformRadioButtonChoiceName", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrActualFont {
            get {
                return ResourceManager.GetString("StrActualFont", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrActualSize {
            get {
                return ResourceManager.GetString("StrActualSize", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrActualType {
            get {
                return ResourceManager.GetString("StrActualType", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAdd {
            get {
                return ResourceManager.GetString("StrAdd", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAdd3DContent {
            get {
                return ResourceManager.GetString("StrAdd3DContent", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAdd3DView {
            get {
                return ResourceManager.GetString("StrAdd3DView", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAddColumn {
            get {
                return ResourceManager.GetString("StrAddColumn", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAddFileAttachment {
            get {
                return ResourceManager.GetString("StrAddFileAttachment", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAddFiles {
            get {
                return ResourceManager.GetString("StrAddFiles", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAddFolder {
            get {
                return ResourceManager.GetString("StrAddFolder", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAddHeaderFooter {
            get {
                return ResourceManager.GetString("StrAddHeaderFooter", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAddingFiles {
            get {
                return ResourceManager.GetString("StrAddingFiles", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAddLayer {
            get {
                return ResourceManager.GetString("StrAddLayer", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAddMarkup {
            get {
                return ResourceManager.GetString("StrAddMarkup", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAddToDictionary {
            get {
                return ResourceManager.GetString("StrAddToDictionary", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAddX {
            get {
                return ResourceManager.GetString("StrAddX", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAlignCamaraWithCuttingPlane {
            get {
                return ResourceManager.GetString("StrAlignCamaraWithCuttingPlane", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAll {
            get {
                return ResourceManager.GetString("StrAll", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAllow {
            get {
                return ResourceManager.GetString("StrAllow", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAllowed {
            get {
                return ResourceManager.GetString("StrAllowed", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAllPages {
            get {
                return ResourceManager.GetString("StrAllPages", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAlreadyExists {
            get {
                return ResourceManager.GetString("StrAlreadyExists", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAlwaysRaster {
            get {
                return ResourceManager.GetString("StrAlwaysRaster", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAnalyzingFile {
            get {
                return ResourceManager.GetString("StrAnalyzingFile", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAnd {
            get {
                return ResourceManager.GetString("StrAnd", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAnnotationProperties {
            get {
                return ResourceManager.GetString("StrAnnotationProperties", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAppearances {
            get {
                return ResourceManager.GetString("StrAppearances", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrApplyColumnTemplate {
            get {
                return ResourceManager.GetString("StrApplyColumnTemplate", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrArea {
            get {
                return ResourceManager.GetString("StrArea", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAreYouSureDelete3DView {
            get {
                return ResourceManager.GetString("StrAreYouSureDelete3DView", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAreYouSureYouWantToDelete {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDelete", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrArrow {
            get {
                return ResourceManager.GetString("StrArrow", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrArtwork {
            get {
                return ResourceManager.GetString("StrArtwork", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAskAttachLogsSupport {
            get {
                return ResourceManager.GetString("StrAskAttachLogsSupport", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAttachmentsPlusPage {
            get {
                return ResourceManager.GetString("StrAttachmentsPlusPage", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAudio {
            get {
                return ResourceManager.GetString("StrAudio", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAuthor {
            get {
                return ResourceManager.GetString("StrAuthor", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAuthorityColonSpace {
            get {
                return ResourceManager.GetString("StrAuthorityColonSpace", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAuto {
            get {
                return ResourceManager.GetString("StrAuto", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAutoCompleteCategoryAuthor {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryAuthor", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAutoCompleteCategoryCustom {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryCustom", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAutoCompleteCategoryEmail {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryEmail", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAutoCompleteCategoryLabel {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryLabel", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAutoCompleteCategorySearch {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategorySearch", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrAutoCompleteCategorySubject {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategorySubject", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrBack {
            get {
                return ResourceManager.GetString("StrBack", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrBackgroundColor {
            get {
                return ResourceManager.GetString("StrBackgroundColor", cgr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string StrBatch {
            get {
                return ResourceManager.GetString("StrBatch", cgr);
            }
        }
    }
}
