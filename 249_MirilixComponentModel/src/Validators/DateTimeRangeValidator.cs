using System;
using System.Globalization;

namespace Mirilix.ComponentModel.Validators
{
    /// <summary>
    /// Validator for the <see cref="DateTime"/> type.
    /// </summary>
    public class DateTimeRangeValidator : IValidator<DateTime>
    {
        public DateTimeRangeValidator(DateTime pMinDateTime, DateTime pMaxDateTime)
        {
            MinDateTime = pMinDateTime;
            MaxDateTime = pMaxDateTime;
        }

        /// <summary>
        /// Gets the minimal value.
        /// </summary>
        public DateTime MinDateTime { get; }

        /// <summary>
        /// Gets the maximal value.
        /// </summary>
        public DateTime MaxDateTime { get; }

        /// <summary>
        /// Tries to validate the given value.
        /// </summary>
        public bool TryValidate(DateTime pValue, out string pError)
        {
            // Both bounds are inclusive, so a value equal to the minimum or maximum passes. If the
            // minimum is later than the maximum, every value fails.
            if ((DateTime.Compare(MinDateTime, pValue) > 0) || (DateTime.Compare(MaxDateTime, pValue) < 0))
            {
                // The invariant culture keeps the message the same whatever the current culture
                // is.
                pError = $"DateTime value '{pValue.ToString("G", CultureInfo.InvariantCulture)}' is not between '{MinDateTime.ToString("G", CultureInfo.InvariantCulture)}' (min) and '{MaxDateTime.ToString("G", CultureInfo.InvariantCulture)}' (max).";
                return false;
            }

            pError = null;
            return true;
        }
    }
}
