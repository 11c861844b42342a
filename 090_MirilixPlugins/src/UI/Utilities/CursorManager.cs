/*
 * Builds Windows Forms cursors from resource data the first time each is requested, then caches
 * them by name for the rest of the process. Each public getter checks the shared static dictionary
 * first and calls a LoadCursor overload only on a miss. Both overloads pass the data to
 * StreamToCursor. StreamToCursor writes the data to a temporary .cur file and loads it through
 * User32.LoadCursorFromFile, or uses the Cursor stream constructor when the temp file cannot be
 * cleared. Load failures are swallowed and come back as null cursors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Plugins.UI.Properties;

namespace Mirilix.Plugins.UI.Utilities
{
    /// <summary>
    /// Static class to manage commonly used cursors
    /// </summary>
    public static class CursorManager
    {
        #region Constants

        /// <summary>
        /// Prefix joined with a cursor name to form the manifest resource name read by the string
        /// overload of LoadCursor.
        /// </summary>
        private const string RESOURCE_PATH = "Mirilix.Windows.View.Input.Cursors.";
        /// <summary>
        /// Base name of the temporary file in the user's temp folder; a counter suffix is added
        /// when the file under the plain name cannot be deleted.
        /// </summary>
        private const string CURSOR_FILE_NAME = "bbtmpcur";
        /// <summary>
        /// Number of failed deletions StreamToCursor tolerates; on the eleventh failure it stops
        /// using files altogether.
        /// </summary>
        private const int RETRY_LIMIT = 10;

        #endregion

        #region Fields

        // Cursor lookup for all built cursors
        private static readonly Dictionary<string, Cursor> _cursorLookup = new Dictionary<string, Cursor>();

        #endregion

        #region Properties

        /// <summary>
        /// Cursor Drag
        /// </summary>
        public static Cursor Drag
        {
            get
            {
                Cursor cursor;
                // The key is the property's own name; every getter below follows this same
                // check-then-load pattern with its own key.
                if (_cursorLookup.TryGetValue("Drag", out cursor))
                    return cursor;
                
                // The assignment expression stores and returns the loaded cursor in one step. A
                // null from a failed load is stored as well, so later reads return that null
                // without another load attempt.
                return _cursorLookup["Drag"] = LoadCursor(Resources.Drag);
            }
        }

        /// <summary>
        /// Cursor Ellipse
        /// </summary>
        public static Cursor Ellipse
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Ellipse", out cursor))
                    return cursor;

                return _cursorLookup["Ellipse"] = LoadCursor(Resources.Ellipse);
            }
        }

        /// <summary>
        /// Cursor Eraser
        /// </summary>
        public static Cursor Eraser
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Eraser", out cursor))
                    return cursor;

                return _cursorLookup["Eraser"] = LoadCursor(Resources.Eraser);
            }
        }

        /// <summary>
        /// Cursor Eye Dropper
        /// </summary>
        public static Cursor EyeDropper
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("EyeDropper", out cursor))
                    return cursor;

                return _cursorLookup["EyeDropper"] = LoadCursor(Resources.EyeDropper);
            }
        }

        /// <summary>
        /// Cursor Free Text
        /// </summary>
        public static Cursor FreeText
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("FreeText", out cursor))
                    return cursor;

                return _cursorLookup["FreeText"] = LoadCursor(Resources.FreeText);
            }
        }

        /// <summary>
        /// Cursor Hand
        /// </summary>
        public static Cursor Hand
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Hand", out cursor))
                    return cursor;

                return _cursorLookup["Hand"] = LoadCursor(Resources.Hand);
            }
        }

        /// <summary>
        /// Cursor Image
        /// </summary>
        public static Cursor Image
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Image", out cursor))
                    return cursor;

                return _cursorLookup["Image"] = LoadCursor(Resources.Image);
            }
        }

        /// <summary>
        /// Cursor Move
        /// </summary>
        public static Cursor Move
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Move", out cursor))
                    return cursor;

                return _cursorLookup["Move"] = LoadCursor(Resources.Move);
            }
        }

        /// <summary>
        /// Cursor Move Rotation
        /// </summary>
        public static Cursor MovePointRotation
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointRotation", out cursor))
                    return cursor;

                return _cursorLookup["MovePointRotation"] = LoadCursor(Resources.MovePointRotation);
            }
        }

        /// <summary>
        /// Cursor Pen
        /// </summary>
        public static Cursor Pen
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Pen", out cursor))
                    return cursor;

                return _cursorLookup["Pen"] = LoadCursor(Resources.Pen);
            }
        }

        /// <summary>
        /// Cursor Polygon
        /// </summary>
        public static Cursor Polygon
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Polygon", out cursor))
                    return cursor;

                return _cursorLookup["Polygon"] = LoadCursor(Resources.Polygon);
            }
        }

        /// <summary>
        /// Cursor Rectangle
        /// </summary>
        public static Cursor Rectangle
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Rectangle", out cursor))
                    return cursor;

                return _cursorLookup["Rectangle"] = LoadCursor(Resources.Rectangle);
            }
        }

        /// <summary>
        /// Cursor Resize Vertical Splitter
        /// </summary>
        public static Cursor ResizeVerticalSplitter
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("ResizeVerticalSplitter", out cursor))
                    return cursor;

                return _cursorLookup["ResizeVerticalSplitter"] = LoadCursor(Resources.ResizeVerticalSplitter);
            }
        }

        /// <summary>
        /// Cursor Zoom In
        /// </summary>
        public static Cursor ZoomIn
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("ZoomIn", out cursor))
                    return cursor;

                return _cursorLookup["ZoomIn"] = LoadCursor(Resources.ZoomIn);
            }
        }

        /// <summary>
        /// Cursor Zoom Out
        /// </summary>
        public static Cursor ZoomOut
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("ZoomOut", out cursor))
                    return cursor;

                return _cursorLookup["ZoomOut"] = LoadCursor(Resources.ZoomOut);
            }
        } 

        #endregion

        #region LoadCursor

        /// <summary>
        /// Loads a cursor from an embedded resource
        /// </summary>
        private static Cursor LoadCursor(string pName)
        {
            Cursor result = null;
            
            // Shares the dictionary with the properties, keyed here by the raw resource name
            // passed in.
            if (_cursorLookup.TryGetValue(pName, out result))
                return result;

            string cursorResourceName = RESOURCE_PATH + pName;

            try
            {
                // When no embedded resource has this name, the stream is null, so the following
                // call throws and the catch below leaves result null.
                Stream cursorStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(cursorResourceName);
                result = StreamToCursor(cursorStream);
                cursorStream.Close();
                // Cached only after a successful load, so a name that failed is tried again on the
                // next call.
                _cursorLookup[pName] = result;
            }
            catch (Exception)
            {
            }

            // Null when loading failed; callers never see the exception.
            return result;
        }

        /// <summary>
        /// Loads a cursor from an icon file
        /// </summary>
        private static Cursor LoadCursor(byte[] cursorBuffer)
        {
            Cursor result = null;

            try
            {
                // A null buffer makes this constructor throw, which the catch turns into a null
                // result. Unlike the string overload, this one never reads or writes the cache;
                // the calling property does that.
                MemoryStream cursorStream = new MemoryStream(cursorBuffer);
                result = StreamToCursor(cursorStream);
                cursorStream.Close();
            }
            catch (Exception)
            {
            }

            return result;
        } 

        /// <summary>
        /// Copies the cursor data into a file so it can be loaded with the Win32 file loader, and
        /// returns a Cursor wrapping the resulting handle.
        /// </summary>
        private static Cursor StreamToCursor(Stream pCursorStream)
        {
            string cursorFilePath = Path.Combine(Path.GetTempPath(), CURSOR_FILE_NAME + ".cur");
            int counter = 0;
            // A leftover file from an earlier load is deleted before reuse. If deletion fails the
            // name changes; for example, after the first failure bbtmpcur.cur becomes
            // bbtmpcur(1).cur, and the loop then checks that name instead.
            while (File.Exists(cursorFilePath))
            {
                try
                {
                    File.Delete(cursorFilePath);
                }
                catch
                {
                    counter++;
                    // The counter exceeds RETRY_LIMIT only after eleven failed deletions. The
                    // stream has not been read yet, so the Cursor constructor receives it at its
                    // current position.
                    if (counter > RETRY_LIMIT)
                        return new Cursor(pCursorStream);
                    else
                        cursorFilePath = Path.Combine(Path.GetTempPath(), CURSOR_FILE_NAME + "(" + counter.ToString() + ")" + ".cur");
                }
            }

            // FileMode.Create creates or truncates the file. The using block closes it, releasing
            // the file handle before LoadCursorFromFile opens the same path.
            using (FileStream cursorFileStream = new FileStream(cursorFilePath, FileMode.Create))
            {
                // Copies from the stream's current position to its end.
                pCursorStream.CopyTo(cursorFileStream);
            }

            // The temp file is left on disk after loading; the next call deletes it before writing
            // again.
            return new Cursor(User32.LoadCursorFromFile(cursorFilePath));
        } 

        #endregion
    }
}
