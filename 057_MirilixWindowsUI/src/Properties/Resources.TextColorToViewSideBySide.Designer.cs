namespace Mirilix.Windows.UI.Properties {
    internal partial class Resources {

        internal static global::System.Drawing.Bitmap text_color_light {
            get {
                object obj = ResourceManager.GetObject("text_color_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap text_color_light_2x {
            get {
                object obj = ResourceManager.GetObject("text_color_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap thumbnails_create_page_label_dark {
            get {
                object obj = ResourceManager.GetObject("thumbnails_create_page_label_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap thumbnails_create_page_label_dark_2x {
            get {
                object obj = ResourceManager.GetObject("thumbnails_create_page_label_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap thumbnails_create_page_label_light {
            get {
                object obj = ResourceManager.GetObject("thumbnails_create_page_label_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap thumbnails_create_page_label_light_2x {
            get {
                object obj = ResourceManager.GetObject("thumbnails_create_page_label_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap thumbnails_dark {
            get {
                object obj = ResourceManager.GetObject("thumbnails_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap thumbnails_dark_2x {
            get {
                object obj = ResourceManager.GetObject("thumbnails_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap thumbnails_document_edit_dark {
            get {
                object obj = ResourceManager.GetObject("thumbnails_document_edit_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap thumbnails_document_edit_dark_2x {
            get {
                object obj = ResourceManager.GetObject("thumbnails_document_edit_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap thumbnails_document_edit_light {
            get {
                object obj = ResourceManager.GetObject("thumbnails_document_edit_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap thumbnails_document_edit_light_2x {
            get {
                object obj = ResourceManager.GetObject("thumbnails_document_edit_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap thumbnails_light {
            get {
                object obj = ResourceManager.GetObject("thumbnails_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap thumbnails_light_2x {
            get {
                object obj = ResourceManager.GetObject("thumbnails_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap thumbnails_show_page_label_dark {
            get {
                object obj = ResourceManager.GetObject("thumbnails_show_page_label_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap thumbnails_show_page_label_dark_2x {
            get {
                object obj = ResourceManager.GetObject("thumbnails_show_page_label_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap thumbnails_show_page_label_light {
            get {
                object obj = ResourceManager.GetObject("thumbnails_show_page_label_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap thumbnails_show_page_label_light_2x {
            get {
                object obj = ResourceManager.GetObject("thumbnails_show_page_label_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_add_tool_dark {
            get {
                object obj = ResourceManager.GetObject("tool_chest_add_tool_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_add_tool_dark_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_add_tool_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_add_tool_light {
            get {
                object obj = ResourceManager.GetObject("tool_chest_add_tool_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_add_tool_light_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_add_tool_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_dark {
            get {
                object obj = ResourceManager.GetObject("tool_chest_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_dark_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_detail_dark {
            get {
                object obj = ResourceManager.GetObject("tool_chest_detail_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_detail_dark_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_detail_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_detail_light {
            get {
                object obj = ResourceManager.GetObject("tool_chest_detail_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_detail_light_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_detail_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_light {
            get {
                object obj = ResourceManager.GetObject("tool_chest_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_light_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_mode_display_dark {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_display_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_mode_display_dark_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_display_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_mode_display_light {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_display_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_mode_display_light_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_display_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_mode_properties_dark {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_properties_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_mode_properties_dark_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_properties_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_mode_properties_light {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_properties_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_mode_properties_light_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_properties_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_mode_symbol_dark {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_symbol_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_mode_symbol_dark_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_symbol_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_mode_symbol_light {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_symbol_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_mode_symbol_light_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_mode_symbol_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_my_tools_dark {
            get {
                object obj = ResourceManager.GetObject("tool_chest_my_tools_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_my_tools_dark_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_my_tools_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_my_tools_light {
            get {
                object obj = ResourceManager.GetObject("tool_chest_my_tools_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_my_tools_light_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_my_tools_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_recent_tools_dark {
            get {
                object obj = ResourceManager.GetObject("tool_chest_recent_tools_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_recent_tools_dark_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_recent_tools_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_recent_tools_light {
            get {
                object obj = ResourceManager.GetObject("tool_chest_recent_tools_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_recent_tools_light_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_recent_tools_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_remove_tool_dark {
            get {
                object obj = ResourceManager.GetObject("tool_chest_remove_tool_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_remove_tool_dark_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_remove_tool_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_remove_tool_light {
            get {
                object obj = ResourceManager.GetObject("tool_chest_remove_tool_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_remove_tool_light_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_remove_tool_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_scale_dark {
            get {
                object obj = ResourceManager.GetObject("tool_chest_scale_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_scale_dark_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_scale_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_scale_light {
            get {
                object obj = ResourceManager.GetObject("tool_chest_scale_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_scale_light_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_scale_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_tool_set_dark {
            get {
                object obj = ResourceManager.GetObject("tool_chest_tool_set_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_tool_set_dark_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_tool_set_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_tool_set_light {
            get {
                object obj = ResourceManager.GetObject("tool_chest_tool_set_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_tool_set_light_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_tool_set_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap tool_chest_upload_error {
            get {
                object obj = ResourceManager.GetObject("tool_chest_upload_error", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap tool_chest_upload_error_2x {
            get {
                object obj = ResourceManager.GetObject("tool_chest_upload_error_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap translate_markups_dark {
            get {
                object obj = ResourceManager.GetObject("translate_markups_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap translate_markups_dark_2x {
            get {
                object obj = ResourceManager.GetObject("translate_markups_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap translate_markups_light {
            get {
                object obj = ResourceManager.GetObject("translate_markups_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap translate_markups_light_2x {
            get {
                object obj = ResourceManager.GetObject("translate_markups_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap transparent {
            get {
                object obj = ResourceManager.GetObject("transparent", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap transparent_2x {
            get {
                object obj = ResourceManager.GetObject("transparent_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap trash_dark {
            get {
                object obj = ResourceManager.GetObject("trash_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap trash_dark_2x {
            get {
                object obj = ResourceManager.GetObject("trash_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap trash_light {
            get {
                object obj = ResourceManager.GetObject("trash_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap trash_light_2x {
            get {
                object obj = ResourceManager.GetObject("trash_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap triangle_dark {
            get {
                object obj = ResourceManager.GetObject("triangle_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap triangle_dark_2x {
            get {
                object obj = ResourceManager.GetObject("triangle_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap triangle_light {
            get {
                object obj = ResourceManager.GetObject("triangle_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap triangle_light_2x {
            get {
                object obj = ResourceManager.GetObject("triangle_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] Typewriter {
            get {
                object obj = ResourceManager.GetObject("Typewriter", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static global::System.Drawing.Bitmap typewriter_dark {
            get {
                object obj = ResourceManager.GetObject("typewriter_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap typewriter_dark_2x {
            get {
                object obj = ResourceManager.GetObject("typewriter_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap typewriter_light {
            get {
                object obj = ResourceManager.GetObject("typewriter_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap typewriter_light_2x {
            get {
                object obj = ResourceManager.GetObject("typewriter_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap underline_dark {
            get {
                object obj = ResourceManager.GetObject("underline_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap underline_dark_2x {
            get {
                object obj = ResourceManager.GetObject("underline_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap underline_light {
            get {
                object obj = ResourceManager.GetObject("underline_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap underline_light_2x {
            get {
                object obj = ResourceManager.GetObject("underline_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap undo_dark {
            get {
                object obj = ResourceManager.GetObject("undo_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap undo_dark_2x {
            get {
                object obj = ResourceManager.GetObject("undo_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap undo_light {
            get {
                object obj = ResourceManager.GetObject("undo_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap undo_light_2x {
            get {
                object obj = ResourceManager.GetObject("undo_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap unflatten_dark {
            get {
                object obj = ResourceManager.GetObject("unflatten_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap unflatten_dark_2x {
            get {
                object obj = ResourceManager.GetObject("unflatten_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap unflatten_light {
            get {
                object obj = ResourceManager.GetObject("unflatten_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap unflatten_light_2x {
            get {
                object obj = ResourceManager.GetObject("unflatten_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap unlinked_dark {
            get {
                object obj = ResourceManager.GetObject("unlinked_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap unlinked_dark_2x {
            get {
                object obj = ResourceManager.GetObject("unlinked_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap unlinked_light {
            get {
                object obj = ResourceManager.GetObject("unlinked_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap unlinked_light_2x {
            get {
                object obj = ResourceManager.GetObject("unlinked_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap unlock_dark {
            get {
                object obj = ResourceManager.GetObject("unlock_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap unlock_dark_2x {
            get {
                object obj = ResourceManager.GetObject("unlock_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap unlock_light {
            get {
                object obj = ResourceManager.GetObject("unlock_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap unlock_light_2x {
            get {
                object obj = ResourceManager.GetObject("unlock_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap up_arrow_dark {
            get {
                object obj = ResourceManager.GetObject("up_arrow_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap up_arrow_dark_2x {
            get {
                object obj = ResourceManager.GetObject("up_arrow_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap up_arrow_light {
            get {
                object obj = ResourceManager.GetObject("up_arrow_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap up_arrow_light_2x {
            get {
                object obj = ResourceManager.GetObject("up_arrow_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap up_left_arrow_dark {
            get {
                object obj = ResourceManager.GetObject("up_left_arrow_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap up_left_arrow_dark_2x {
            get {
                object obj = ResourceManager.GetObject("up_left_arrow_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap up_left_arrow_light {
            get {
                object obj = ResourceManager.GetObject("up_left_arrow_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap up_left_arrow_light_2x {
            get {
                object obj = ResourceManager.GetObject("up_left_arrow_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap upload_dark {
            get {
                object obj = ResourceManager.GetObject("upload_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap upload_dark_2x {
            get {
                object obj = ResourceManager.GetObject("upload_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap upload_light {
            get {
                object obj = ResourceManager.GetObject("upload_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap upload_light_2x {
            get {
                object obj = ResourceManager.GetObject("upload_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_actual_size_dark {
            get {
                object obj = ResourceManager.GetObject("view_actual_size_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_actual_size_dark_2x {
            get {
                object obj = ResourceManager.GetObject("view_actual_size_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_actual_size_light {
            get {
                object obj = ResourceManager.GetObject("view_actual_size_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_actual_size_light_2x {
            get {
                object obj = ResourceManager.GetObject("view_actual_size_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_continuous_dark {
            get {
                object obj = ResourceManager.GetObject("view_continuous_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_continuous_dark_2x {
            get {
                object obj = ResourceManager.GetObject("view_continuous_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_continuous_light {
            get {
                object obj = ResourceManager.GetObject("view_continuous_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_continuous_light_2x {
            get {
                object obj = ResourceManager.GetObject("view_continuous_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_continuous_mode_dark {
            get {
                object obj = ResourceManager.GetObject("view_continuous_mode_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_continuous_mode_dark_2x {
            get {
                object obj = ResourceManager.GetObject("view_continuous_mode_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_continuous_mode_light {
            get {
                object obj = ResourceManager.GetObject("view_continuous_mode_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_continuous_mode_light_2x {
            get {
                object obj = ResourceManager.GetObject("view_continuous_mode_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_continuous_side_by_side_mode_dark {
            get {
                object obj = ResourceManager.GetObject("view_continuous_side_by_side_mode_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_continuous_side_by_side_mode_dark_2x {
            get {
                object obj = ResourceManager.GetObject("view_continuous_side_by_side_mode_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_continuous_side_by_side_mode_light {
            get {
                object obj = ResourceManager.GetObject("view_continuous_side_by_side_mode_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_continuous_side_by_side_mode_light_2x {
            get {
                object obj = ResourceManager.GetObject("view_continuous_side_by_side_mode_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_fit_page_dark {
            get {
                object obj = ResourceManager.GetObject("view_fit_page_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_fit_page_dark_2x {
            get {
                object obj = ResourceManager.GetObject("view_fit_page_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_fit_page_light {
            get {
                object obj = ResourceManager.GetObject("view_fit_page_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_fit_page_light_2x {
            get {
                object obj = ResourceManager.GetObject("view_fit_page_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_fit_width_dark {
            get {
                object obj = ResourceManager.GetObject("view_fit_width_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_fit_width_dark_2x {
            get {
                object obj = ResourceManager.GetObject("view_fit_width_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_fit_width_light {
            get {
                object obj = ResourceManager.GetObject("view_fit_width_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_fit_width_light_2x {
            get {
                object obj = ResourceManager.GetObject("view_fit_width_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_full_page_dark {
            get {
                object obj = ResourceManager.GetObject("view_full_page_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_full_page_dark_2x {
            get {
                object obj = ResourceManager.GetObject("view_full_page_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_full_page_light {
            get {
                object obj = ResourceManager.GetObject("view_full_page_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_full_page_light_2x {
            get {
                object obj = ResourceManager.GetObject("view_full_page_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_full_screen_dark {
            get {
                object obj = ResourceManager.GetObject("view_full_screen_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_full_screen_dark_2x {
            get {
                object obj = ResourceManager.GetObject("view_full_screen_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_full_screen_light {
            get {
                object obj = ResourceManager.GetObject("view_full_screen_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_full_screen_light_2x {
            get {
                object obj = ResourceManager.GetObject("view_full_screen_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_presentation_dark {
            get {
                object obj = ResourceManager.GetObject("view_presentation_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_presentation_dark_2x {
            get {
                object obj = ResourceManager.GetObject("view_presentation_dark_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_presentation_light {
            get {
                object obj = ResourceManager.GetObject("view_presentation_light", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap view_presentation_light_2x {
            get {
                object obj = ResourceManager.GetObject("view_presentation_light_2x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap view_side_by_side_mode_dark {
            get {
                object obj = ResourceManager.GetObject("view_side_by_side_mode_dark", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
     }
}
