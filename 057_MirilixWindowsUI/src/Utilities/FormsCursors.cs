/*
 * Loads WPF cursors from byte-array resources and caches each one by name, so a given cursor is
 * built only once. The two named properties check the cache and otherwise route through GetCursor.
 * VSplit and HSplit wrap those properties in Lazy fields, which keep their first result.
 */
using Mirilix.Windows.UI.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;

namespace Mirilix.Windows.UI.Utilities
{
    public static class FormsCursors
    {
        private static readonly Lazy<Cursor> _vSplit = new Lazy<Cursor>(() => ResizeVerticalSplitter);
        private static readonly Lazy<Cursor> _hSplit = new Lazy<Cursor>(() => ResizeHorizontalSplitter);
        /// <summary>
        /// Shared cache keyed by cursor name. Entries are added but never removed, so every cursor
        /// lives for the rest of the process.
        /// </summary>
        private static readonly Dictionary<string, Cursor> _cursorLookup = new Dictionary<string, Cursor>();
        public static Cursor VSplit { get { return _vSplit.Value; } }
        public static Cursor HSplit { get { return _hSplit.Value; } }
        public static Cursor ResizeHorizontalSplitter
        {
            get
            {
                Cursor cursor;
                if(_cursorLookup.TryGetValue(nameof(ResizeHorizontalSplitter), out cursor))
                {
                    return cursor;
                }
                return GetCursor(Resources.ResizeHorizontalSplitter, nameof(ResizeHorizontalSplitter));
            }
        }
        public static Cursor ResizeVerticalSplitter
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue(nameof(ResizeVerticalSplitter), out cursor))
                {
                    return cursor;
                }
                return GetCursor(Resources.ResizeVerticalSplitter, nameof(ResizeVerticalSplitter));
            }
        }

        /// <summary>
        /// A name already in the cache returns the stored cursor and ignores buffer, so two
        /// different buffers must never share a name.
        /// </summary>
        public static Cursor GetCursor(byte[] buffer, string name)
        {
            Cursor cursor;
            if (_cursorLookup.TryGetValue(name, out cursor))
            {
                return cursor;
            }
            using (var unmanagedMemoryStream = new MemoryStream(buffer))
            {
                cursor = new Cursor(unmanagedMemoryStream);
                _cursorLookup[name] = cursor;
                return cursor;
            }
        }
    }
}
