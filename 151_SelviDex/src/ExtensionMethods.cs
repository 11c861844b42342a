using System.Collections.Generic;

namespace SelviDex
{
    /// <summary>
    /// Provides a generic method for ExtensionMethods within Brewery
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Add a list of settings to an existing HashSet of settings
        /// </summary>
        /// <typeparam name="T">Type of HashSet</typeparam>
        /// <param name="hash">Existing HashSet</param>
        /// <param name="items">Settings to be added if they do not already exist</param>
        public static void AddRange<T>(this HashSet<T> hash, System.Collections.IEnumerable items)
        {
            // A null sequence is ignored; every item is cast to T, so an item of another type
            // throws InvalidCastException.
            if (items != null)
            {
                foreach (var item in items)
                {
                    //Will not add if the item is already in the list.
                    //Otherwise collection corruption can occur.
                    if (!hash.Contains((T)item))
                        hash.Add((T)item);
                }
            }
        }
    }
}
