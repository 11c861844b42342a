namespace Mirilix.Windows.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap script_stamp {
            get {
                object obj = ResourceManager.GetObject("script_stamp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap script_stamp_40x40 {
            get {
                object obj = ResourceManager.GetObject("script_stamp_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search {
            get {
                object obj = ResourceManager.GetObject("search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_32x32 {
            get {
                object obj = ResourceManager.GetObject("search_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_40x40 {
            get {
                object obj = ResourceManager.GetObject("search_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_64x64 {
            get {
                object obj = ResourceManager.GetObject("search_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_and_replace {
            get {
                object obj = ResourceManager.GetObject("search_and_replace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_and_replace_40x40 {
            get {
                object obj = ResourceManager.GetObject("search_and_replace_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_check {
            get {
                object obj = ResourceManager.GetObject("search_check", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_check_40x40 {
            get {
                object obj = ResourceManager.GetObject("search_check_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_next {
            get {
                object obj = ResourceManager.GetObject("search_next", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_next_40x40 {
            get {
                object obj = ResourceManager.GetObject("search_next_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_previous {
            get {
                object obj = ResourceManager.GetObject("search_previous", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_previous_40x40 {
            get {
                object obj = ResourceManager.GetObject("search_previous_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_uncheck {
            get {
                object obj = ResourceManager.GetObject("search_uncheck", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap search_uncheck_40x40 {
            get {
                object obj = ResourceManager.GetObject("search_uncheck_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap security_32x32 {
            get {
                object obj = ResourceManager.GetObject("security_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap security_64x64 {
            get {
                object obj = ResourceManager.GetObject("security_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap select_32x32 {
            get {
                object obj = ResourceManager.GetObject("select_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap select_64x64 {
            get {
                object obj = ResourceManager.GetObject("select_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap select_text {
            get {
                object obj = ResourceManager.GetObject("select_text", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap select_text_40x40 {
            get {
                object obj = ResourceManager.GetObject("select_text_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets {
            get {
                object obj = ResourceManager.GetObject("sets", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_add_files {
            get {
                object obj = ResourceManager.GetObject("sets_add_files", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_add_files_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_add_files_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_close {
            get {
                object obj = ResourceManager.GetObject("sets_close", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_close_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_close_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_compare_documents {
            get {
                object obj = ResourceManager.GetObject("sets_compare_documents", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_compare_documents_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_compare_documents_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_modify_singular {
            get {
                object obj = ResourceManager.GetObject("sets_modify_singular", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_modify_singular_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_modify_singular_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_new {
            get {
                object obj = ResourceManager.GetObject("sets_new", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_new_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_new_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_open {
            get {
                object obj = ResourceManager.GetObject("sets_open", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_open_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_open_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_overlay_pages {
            get {
                object obj = ResourceManager.GetObject("sets_overlay_pages", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_overlay_pages_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_overlay_pages_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_print {
            get {
                object obj = ResourceManager.GetObject("sets_print", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_print_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_print_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_publish {
            get {
                object obj = ResourceManager.GetObject("sets_publish", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_publish_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_publish_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save {
            get {
                object obj = ResourceManager.GetObject("sets_save", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_save_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save_as {
            get {
                object obj = ResourceManager.GetObject("sets_save_as", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save_as_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_save_as_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_search {
            get {
                object obj = ResourceManager.GetObject("sets_search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_search_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_search_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_toggle_view {
            get {
                object obj = ResourceManager.GetObject("sets_toggle_view", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_toggle_view_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_toggle_view_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap settings_32x32 {
            get {
                object obj = ResourceManager.GetObject("settings_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap settings_64x64 {
            get {
                object obj = ResourceManager.GetObject("settings_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap shapes_32x32 {
            get {
                object obj = ResourceManager.GetObject("shapes_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap shapes_64x64 {
            get {
                object obj = ResourceManager.GetObject("shapes_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap shift {
            get {
                object obj = ResourceManager.GetObject("shift", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap shift_40x40 {
            get {
                object obj = ResourceManager.GetObject("shift_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_grid {
            get {
                object obj = ResourceManager.GetObject("show_grid", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_grid_40x40 {
            get {
                object obj = ResourceManager.GetObject("show_grid_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_page_label {
            get {
                object obj = ResourceManager.GetObject("show_page_label", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_page_label_40x40 {
            get {
                object obj = ResourceManager.GetObject("show_page_label_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signatures {
            get {
                object obj = ResourceManager.GetObject("signatures", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signatures_32x32 {
            get {
                object obj = ResourceManager.GetObject("signatures_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signatures_40x40 {
            get {
                object obj = ResourceManager.GetObject("signatures_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap signatures_64x64 {
            get {
                object obj = ResourceManager.GetObject("signatures_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_decrease {
            get {
                object obj = ResourceManager.GetObject("size_decrease", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_decrease_40x40 {
            get {
                object obj = ResourceManager.GetObject("size_decrease_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_increase {
            get {
                object obj = ResourceManager.GetObject("size_increase", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_increase_40x40 {
            get {
                object obj = ResourceManager.GetObject("size_increase_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sketch_to_scale_32x32 {
            get {
                object obj = ResourceManager.GetObject("sketch_to_scale_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sketch_to_scale_64x64 {
            get {
                object obj = ResourceManager.GetObject("sketch_to_scale_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_content {
            get {
                object obj = ResourceManager.GetObject("snap_to_content", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_content_40x40 {
            get {
                object obj = ResourceManager.GetObject("snap_to_content_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_grid {
            get {
                object obj = ResourceManager.GetObject("snap_to_grid", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_grid_40x40 {
            get {
                object obj = ResourceManager.GetObject("snap_to_grid_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_markup {
            get {
                object obj = ResourceManager.GetObject("snap_to_markup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_markup_40x40 {
            get {
                object obj = ResourceManager.GetObject("snap_to_markup_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot {
            get {
                object obj = ResourceManager.GetObject("snapshot", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot_32x32 {
            get {
                object obj = ResourceManager.GetObject("snapshot_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot_40x40 {
            get {
                object obj = ResourceManager.GetObject("snapshot_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot_64x64 {
            get {
                object obj = ResourceManager.GetObject("snapshot_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot_markup {
            get {
                object obj = ResourceManager.GetObject("snapshot_markup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot_markup_40x40 {
            get {
                object obj = ResourceManager.GetObject("snapshot_markup_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_alpha {
            get {
                object obj = ResourceManager.GetObject("sort_alpha", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_alpha_16x16 {
            get {
                object obj = ResourceManager.GetObject("sort_alpha_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_alpha_32x32 {
            get {
                object obj = ResourceManager.GetObject("sort_alpha_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_alpha_40x40 {
            get {
                object obj = ResourceManager.GetObject("sort_alpha_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_date {
            get {
                object obj = ResourceManager.GetObject("sort_date", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_date_16x16 {
            get {
                object obj = ResourceManager.GetObject("sort_date_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_date_32x32 {
            get {
                object obj = ResourceManager.GetObject("sort_date_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_date_40x40 {
            get {
                object obj = ResourceManager.GetObject("sort_date_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_frequency {
            get {
                object obj = ResourceManager.GetObject("sort_frequency", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_frequency_16x16 {
            get {
                object obj = ResourceManager.GetObject("sort_frequency_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_frequency_32x32 {
            get {
                object obj = ResourceManager.GetObject("sort_frequency_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_frequency_40x40 {
            get {
                object obj = ResourceManager.GetObject("sort_frequency_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_history {
            get {
                object obj = ResourceManager.GetObject("sort_history", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_history_16x16 {
            get {
                object obj = ResourceManager.GetObject("sort_history_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_history_32x32 {
            get {
                object obj = ResourceManager.GetObject("sort_history_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sort_history_40x40 {
            get {
                object obj = ResourceManager.GetObject("sort_history_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap spelling {
            get {
                object obj = ResourceManager.GetObject("spelling", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap spelling_32x32 {
            get {
                object obj = ResourceManager.GetObject("spelling_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap spelling_40x40 {
            get {
                object obj = ResourceManager.GetObject("spelling_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap spelling_64x64 {
            get {
                object obj = ResourceManager.GetObject("spelling_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap spinnermask {
            get {
                object obj = ResourceManager.GetObject("spinnermask", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap split_horizontal {
            get {
                object obj = ResourceManager.GetObject("split_horizontal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap split_horizontal_32x32 {
            get {
                object obj = ResourceManager.GetObject("split_horizontal_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap split_horizontal_40x40 {
            get {
                object obj = ResourceManager.GetObject("split_horizontal_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap split_horizontal_64x64 {
            get {
                object obj = ResourceManager.GetObject("split_horizontal_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap split_vertical {
            get {
                object obj = ResourceManager.GetObject("split_vertical", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap split_vertical_32x32 {
            get {
                object obj = ResourceManager.GetObject("split_vertical_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap split_vertical_40x40 {
            get {
                object obj = ResourceManager.GetObject("split_vertical_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap split_vertical_64x64 {
            get {
                object obj = ResourceManager.GetObject("split_vertical_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamp {
            get {
                object obj = ResourceManager.GetObject("stamp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamp_40x40 {
            get {
                object obj = ResourceManager.GetObject("stamp_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamp_arrow {
            get {
                object obj = ResourceManager.GetObject("stamp_arrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamp_arrow_40x40 {
            get {
                object obj = ResourceManager.GetObject("stamp_arrow_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamps_12x12 {
            get {
                object obj = ResourceManager.GetObject("stamps_12x12", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamps_24x24 {
            get {
                object obj = ResourceManager.GetObject("stamps_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamps_32x32 {
            get {
                object obj = ResourceManager.GetObject("stamps_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamps_64x64 {
            get {
                object obj = ResourceManager.GetObject("stamps_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap start_page {
            get {
                object obj = ResourceManager.GetObject("start_page", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap start_page_40x40 {
            get {
                object obj = ResourceManager.GetObject("start_page_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap status {
            get {
                object obj = ResourceManager.GetObject("status", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap status_40x40 {
            get {
                object obj = ResourceManager.GetObject("status_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1/8 in.
        /// </summary>
        public static string Str0_125_inch {
            get {
                return ResourceManager.GetString("Str0_125_inch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1/4 in.
        /// </summary>
        public static string Str0_25_inch {
            get {
                return ResourceManager.GetString("Str0_25_inch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1/2 in.
        /// </summary>
        public static string Str0_5_inch {
            get {
                return ResourceManager.GetString("Str0_5_inch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1 in.
        /// </summary>
        public static string Str1_inch {
            get {
                return ResourceManager.GetString("Str1_inch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1000 elements
        ///.
        /// </summary>
        public static string Str1000Elements {
            get {
                return ResourceManager.GetString("Str1000Elements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 100 elements
        ///.
        /// </summary>
        public static string Str100Elements {
            get {
                return ResourceManager.GetString("Str100Elements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1 Day.
        /// </summary>
        public static string Str1Day {
            get {
                return ResourceManager.GetString("Str1Day", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2 in.
        /// </summary>
        public static string Str2_inch {
            get {
                return ResourceManager.GetString("Str2_inch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3 in.
        /// </summary>
        public static string Str3_inch {
            get {
                return ResourceManager.GetString("Str3_inch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The 3D file could not be found at any of the valid paths.
        /// </summary>
        public static string Str3DFilePathNotFound {
            get {
                return ResourceManager.GetString("Str3DFilePathNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The 3D file path could not be found on the clipboard.&lt;br /&gt;Please copy and paste your file into Revu&apos;s file explorer to use with the 3D command.
        /// </summary>
        public static string Str3DFilePathNotFoundOnClipboard {
            get {
                return ResourceManager.GetString("Str3DFilePathNotFoundOnClipboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;strong&gt;Pan and Zoom:&lt;/strong&gt; Left click the Pan icon in the toolbar and drag to move the 3D model. Use the slider in the toolbar to zoom in and out of the model.
        ///&lt;br /&gt;&lt;br /&gt;&lt;strong&gt;Display:&lt;/strong&gt; Use the icons in the toolbar to toggle shaded and edge visibility.
        ///&lt;br /&gt;&lt;br /&gt;&lt;strong&gt;Orbit:&lt;/strong&gt; Left click on the view and drag to orbit around the 3D model. While orbiting, click the right mouse button to create annotations.
        ///&lt;br /&gt;&lt;br /&gt;&lt;strong&gt;Reorient:&lt;/strong&gt; Click on one of the orbit ball lobes or pole intersections to reorient the view to the chosen direction. Right click t [rest of string was truncated]&quot;;.
        /// </summary>
        public static string Str3DInteractionMessage {
            get {
                return ResourceManager.GetString("Str3DInteractionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The 3D file you are attempting to open does not appear to contain any Product Manufacturing Information (PMI). &lt;a target=&quot;_blank&quot;&gt;Click here to learn about the Revu 3D Module&lt;/a&gt;.
        /// </summary>
        public static string Str3DPRCWarningMessage {
            get {
                return ResourceManager.GetString("Str3DPRCWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3D Properties.
        /// </summary>
        public static string Str3DProperties {
            get {
                return ResourceManager.GetString("Str3DProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 3D View.
        /// </summary>
        public static string Str3DView {
            get {
                return ResourceManager.GetString("Str3DView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 4 in.
        /// </summary>
        public static string Str4_inch {
            get {
                return ResourceManager.GetString("Str4_inch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 500 elements
        ///.
        /// </summary>
        public static string Str500Elements {
            get {
                return ResourceManager.GetString("Str500Elements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abbrev.
        /// </summary>
        public static string StrAbbrev {
            get {
                return ResourceManager.GetString("StrAbbrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your IT administrator has restricted you from performing this action.
        /// </summary>
        public static string StrAccessdenied {
            get {
                return ResourceManager.GetString("StrAccessdenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access History.
        /// </summary>
        public static string StrAccessHistory {
            get {
                return ResourceManager.GetString("StrAccessHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choice.
        /// </summary>
        public static string StrAcroformRadioButtonChoiceName {
            get {
                return ResourceManager.GetString("StrAcroformRadioButtonChoiceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action.
        /// </summary>
        public static string StrAction {
            get {
                return ResourceManager.GetString("StrAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom.
        /// </summary>
        public static string StrActionFormatCustom {
            get {
                return ResourceManager.GetString("StrActionFormatCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mouse Down.
        /// </summary>
        public static string StrActionMouseDown {
            get {
                return ResourceManager.GetString("StrActionMouseDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mouse Enter.
        /// </summary>
        public static string StrActionMouseEnter {
            get {
                return ResourceManager.GetString("StrActionMouseEnter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mouse Exit.
        /// </summary>
        public static string StrActionMouseExit {
            get {
                return ResourceManager.GetString("StrActionMouseExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mouse Up.
        /// </summary>
        public static string StrActionMouseUp {
            get {
                return ResourceManager.GetString("StrActionMouseUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Blur.
        /// </summary>
        public static string StrActionOnBlur {
            get {
                return ResourceManager.GetString("StrActionOnBlur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Focus.
        /// </summary>
        public static string StrActionOnFocus {
            get {
                return ResourceManager.GetString("StrActionOnFocus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activating Alert...
        /// </summary>
        public static string StrActivatingAlertDot3X {
            get {
                return ResourceManager.GetString("StrActivatingAlertDot3X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activating Annotations...
        /// </summary>
        public static string StrActivatingAnnotationsDot3X {
            get {
                return ResourceManager.GetString("StrActivatingAnnotationsDot3X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Activating Document...
        /// </summary>
        public static string StrActivatingDocumentDot3X {
            get {
                return ResourceManager.GetString("StrActivatingDocumentDot3X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection could not be established to Active Directory.
        /// </summary>
        public static string StrActiveDirectoryUnreachable {
            get {
                return ResourceManager.GetString("StrActiveDirectoryUnreachable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active upload {0}/{1}.
        /// </summary>
        public static string StrActiveUploadX {
            get {
                return ResourceManager.GetString("StrActiveUploadX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual Font.
        /// </summary>
        public static string StrActualFont {
            get {
                return ResourceManager.GetString("StrActualFont", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual Size.
        /// </summary>
        public static string StrActualSize {
            get {
                return ResourceManager.GetString("StrActualSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual Type.
        /// </summary>
        public static string StrActualType {
            get {
                return ResourceManager.GetString("StrActualType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        public static string StrAdd {
            get {
                return ResourceManager.GetString("StrAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add 3D...
        /// </summary>
        public static string StrAdd3DContent {
            get {
                return ResourceManager.GetString("StrAdd3DContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add to the current 3D view.
        /// </summary>
        public static string StrAdd3DMsg {
            get {
                return ResourceManager.GetString("StrAdd3DMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add 3D View to Document.
        /// </summary>
        public static string StrAdd3DView {
            get {
                return ResourceManager.GetString("StrAdd3DView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add After….
        /// </summary>
        public static string StrAddAfter {
            get {
                return ResourceManager.GetString("StrAddAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Attachment.
        /// </summary>
        public static string StrAddAttachment {
            get {
                return ResourceManager.GetString("StrAddAttachment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a file attachment.
        /// </summary>
        public static string StrAddAttachmentMsg {
            get {
                return ResourceManager.GetString("StrAddAttachmentMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Attendee.
        /// </summary>
        public static string StrAddAttendee {
            get {
                return ResourceManager.GetString("StrAddAttendee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Before….
        /// </summary>
        public static string StrAddBefore {
            get {
                return ResourceManager.GetString("StrAddBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Bookmarks.
        /// </summary>
        public static string StrAddBookmarks {
            get {
                return ResourceManager.GetString("StrAddBookmarks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a callout.
        /// </summary>
        public static string StrAddCalloutMsg {
            get {
                return ResourceManager.GetString("StrAddCalloutMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Child.
        /// </summary>
        public static string StrAddChild {
            get {
                return ResourceManager.GetString("StrAddChild", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Cloud.
        /// </summary>
        public static string StrAddCloud9 {
            get {
                return ResourceManager.GetString("StrAddCloud9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a cloud callout.
        /// </summary>
        public static string StrAddCloud9CalloutMsg {
            get {
                return ResourceManager.GetString("StrAddCloud9CalloutMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a cloud markup.
        /// </summary>
        public static string StrAddCloudMsg {
            get {
                return ResourceManager.GetString("StrAddCloudMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Column.
        /// </summary>
        public static string StrAddColumn {
            get {
                return ResourceManager.GetString("StrAddColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a component.
        /// </summary>
        public static string StrAddComponent {
            get {
                return ResourceManager.GetString("StrAddComponent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Destination.
        /// </summary>
        public static string StrAddDestination {
            get {
                return ResourceManager.GetString("StrAddDestination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Digital Signatures.
        /// </summary>
        public static string StrAddDigitalSignature {
            get {
                return ResourceManager.GetString("StrAddDigitalSignature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Documents.
        /// </summary>
        public static string StrAddDocuments {
            get {
                return ResourceManager.GetString("StrAddDocuments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Added.
        /// </summary>
        public static string StrAdded {
            get {
                return ResourceManager.GetString("StrAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Added Batch Link Configuration.
        /// </summary>
        public static string StrAddedBatchLinkConfig {
            get {
                return ResourceManager.GetString("StrAddedBatchLinkConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Email Address.
        /// </summary>
        public static string StrAddEmailAddress {
            get {
                return ResourceManager.GetString("StrAddEmailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add File.
        /// </summary>
        public static string StrAddFile {
            get {
                return ResourceManager.GetString("StrAddFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a file attachment.
        /// </summary>
        public static string StrAddFileAttachment {
            get {
                return ResourceManager.GetString("StrAddFileAttachment", resourceCulture);
            }
        }
    }
}
