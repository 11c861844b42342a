using Mirilix.Types.Core.Measurements;

namespace DradeZa.Measurement
{
    /// <summary>
    /// Every unit string is null, so callers that format or display this item must handle null
    /// units.
    /// </summary>
    public class MeasureUnitItemCustom : AMeasureUnitItem
    {
        #region Construction Destruction

        public MeasureUnitItemCustom()
            : base()
        {
           
        }

        #endregion Construction Destruction

        #region Public Properties

        /// <summary>
        /// Gets the display unit.
        /// </summary>
        public override string DisplayUnit
        {
            // MeasureUnit.ToString appends these nulls, and StringBuilder treats a null as
            // appending nothing.
            get { return null; }
        }

        /// <summary>
        /// Gets the culturally invariant unit.
        /// </summary>
        public override string CultureInvariantUnit
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        public override string Unit
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the alternate unit.
        /// </summary>
        public override string UnitAlternate
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the unit area.
        /// </summary>
        public override string UnitArea
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the unit volume.
        /// </summary>
        public override string UnitVolume
        {
            get { return null; }
        }

        #endregion Public Properties
    }
}
