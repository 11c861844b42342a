using System;

namespace Mirilix.Core.Utilities.Extensions
{
    public static class NullableExtensions
    {
        #region Comparison Methods
        /// <summary>
        /// Checks if the nullable bool is null or set to true.
        /// </summary>
        /// <param name="pNullableBool">The bool to check</param>
        public static bool IsNullOrTrue(this bool? pNullableBool)
        {
            return pNullableBool == null || pNullableBool.Value;
        }

        /// <summary>
        /// Checks if the nullable bool is null or set to false.
        /// </summary>
        /// <param name="pNullableBool">The bool to check</param>
        public static bool IsNullOrFalse(this bool? pNullableBool)
        {
            return pNullableBool == null || !pNullableBool.Value;
        }

        /// <summary>
        /// Checks if the nullable bool is not null and set to true.
        /// </summary>
        /// <param name="pNullableBool">The bool to check</param>        
        public static bool IsNotNullAndTrue(this bool? pNullableBool)
        {
            return pNullableBool != null && pNullableBool.Value;
        }

        /// <summary>
        /// Checks if the nullable bool is not null and set to false.
        /// </summary>
        /// <param name="pNullableBool">The bool to check</param>
        public static bool IsNotNullAndFalse(this bool? pNullableBool)
        {
            return pNullableBool != null && !pNullableBool.Value;
        }
        #endregion
    }
}
