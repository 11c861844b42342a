/*
 * A text box that intercepts WM_PASTE and inserts the clipboard text with each CRLF pair replaced
 * by a space, so "a\r\nb" is pasted as "a b".
 */
namespace Mirilix.Framework.Tabs.Bookmarks {
    public class TextBoxBookmark : System.Windows.Forms.TextBox {
        private const int WM_PASTE = 0x0302;

        protected override void WndProc(ref System.Windows.Forms.Message m) {
            switch (m.Msg) {
                case WM_PASTE:
                    if (System.Windows.Forms.Clipboard.ContainsText()) {
                        string text = System.Windows.Forms.Clipboard.GetText();
                        if (!string.IsNullOrEmpty(text)) {
                            this.Paste(text.Replace("\r\n", " "));
                            break;
                        }
                    }
                    // When the clipboard holds no text or empty text, the message is consumed
                    // without calling base, so nothing is pasted.
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }
}
