using System;
using System.Globalization;

namespace Mirilix.Revu.ViewModel.Core.Input.Validators
{
    /// <summary>
    /// Ensures that a <see cref="DateTime"/> value falls with in the specifyed
    /// date and time range, inclusive. This version does not consider timezones.
    /// </summary>
    public class DateTimeRangeValidator : IValidator<DateTime>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeRangeValidator"/> class.
        /// </summary>
        /// <param name="pMinDateTime">The minimum date time.</param>
        /// <param name="pMaxDateTime">The maximum date time.</param>
        public DateTimeRangeValidator(DateTime pMinDateTime, DateTime pMaxDateTime)
        {
            this.MinDateTime = pMinDateTime;
            this.MaxDateTime = pMaxDateTime;
        }

        /// <summary>
        /// Gets the minimum date time value to validate against.
        /// The time zone of the value will be ignored.
        /// </summary>
        public DateTime MinDateTime { get; }

        /// <summary>
        /// Gets the maximum date time value to validate against.
        /// The time zone of the value will be ignored.
        /// </summary>
        public DateTime MaxDateTime { get; }

        /// <inheritdoc/>
        public bool TryValidate(DateTime pValue, out string pError)
        {
            // DateTime.Compare looks only at ticks and ignores Kind, so Utc and Local values with
            // the same clock reading compare equal. Both ends are inclusive.
            if (DateTime.Compare(this.MinDateTime, pValue) > 0 || DateTime.Compare(this.MaxDateTime, pValue) < 0)
            {
                // Values are printed with the invariant "G" pattern, month/day/year followed by
                // 24-hour time, whatever the user's culture.
                pError = string.Format(
                   "DateTime value '{0}' is not between '{1}' (min) and '{2}' (max).",
                   pValue.ToString("G", CultureInfo.InvariantCulture),
                   this.MinDateTime.ToString("G", CultureInfo.InvariantCulture),
                   this.MaxDateTime.ToString("G", CultureInfo.InvariantCulture));

                return false;
            }

            pError = null;
            return true;
        }
    }
}
