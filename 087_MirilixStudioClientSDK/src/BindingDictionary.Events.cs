/*
 * Declares the dictionary's change notifications: ItemAdded, ItemRemoved and ItemUpdated pass a
 * ChangeEventArgs with the key and value, while Reset carries plain EventArgs.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public partial class BindingDictionary<T_Key, T_Data>
    {
        /// <summary>
        /// Raised by Clear before the entries are removed, so handlers can still read the old
        /// contents.
        /// </summary>
        public event EventHandler Reset;

        #region Public Delegates
        public delegate void AddEventHandler(object sender, BindingDictionary<T_Key, T_Data>.ChangeEventArgs e);
        public delegate void RemoveEventHandler(object sender, BindingDictionary<T_Key, T_Data>.ChangeEventArgs e);
        public delegate void UpdateEventHandler(object sender, BindingDictionary<T_Key, T_Data>.ChangeEventArgs e);
        #endregion

        #region Events
        public event AddEventHandler ItemAdded;
        public event RemoveEventHandler ItemRemoved;
        public event UpdateEventHandler ItemUpdated;
        #endregion
    }
}
