/*
 * Defines the kinds of change and the payload that the item events hand to their handlers.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    public partial class BindingDictionary<T_Key, T_Data>
    {
        #region Change Event Type
        public enum ChangeEventType
        {
            Reset = 0,
            Add = 1,
            Remove = 2,
            Update = 3
        }
        #endregion

        #region Change Event Args
        public class ChangeEventArgs
        {
            public ChangeEventType ChangeEventType { get; set; }
            public int index { get; set; }
            public T_Key key { get; set; }
            /// <summary>
            /// For a removal, the value held before removal; for an add or update, the newly stored
            /// value.
            /// </summary>
            public T_Data value { get; set; }
        }
        #endregion
    }
}
