using System;

namespace DradeZa.Annotations.Status
{
    /// <summary>
    /// A definition of the model for some model + status pair, defining
    /// which states are possible for status when in this model, and what
    /// their translated UI representation is. The status name and its UI
    /// representation. 
    /// 
    /// To add additional models, create a class that extends this class
    /// including the appropriate objects.
    /// </summary>
    public abstract class AStateModel
    {
        /// <summary>
        /// Maps a state of this model to its display text.
        /// </summary>
        public abstract string LookupUIText(string pState);

        /// <summary>
        /// Key identifying this model. Status entries are matched on this key together with the
        /// status string.
        /// </summary>
        public abstract String Key { get; }
        public abstract String UIText { get; }
        public abstract String[] States { get; }
        public abstract String DefaultState { get; }

    }
}
