/*
 * Models a measurement unit. Derived classes supply its display, culture-invariant, alternate,
 * area and volume names, while the base holds a Fraction flag and a read-only Conversion factor.
 * MeasureUnitItemCustom answers null for every name.
 */
namespace Mirilix.Redline.DockTabs.Measurement
{
    using DradeZa.Actions;
    using Mirilix.Redline.Support;

    public abstract class AMeasureUnitItem
    {
        protected bool m_bFraction;
        /// <summary>
        /// Exposed through Conversion without a setter, so only this class and its subclasses can
        /// assign it.
        /// </summary>
        protected float m_fConversion;

        public abstract string DisplayUnit { get; }
        public abstract string CultureInvariantUnit { get; }
        public abstract string Unit { get; }
        public abstract string UnitAlternate { get; }
        public abstract string UnitArea { get; }
        public abstract string UnitVolume { get; }

        public AMeasureUnitItem()
        {
            m_bFraction = false;
        }

        public bool Fraction
        {
            get { return m_bFraction; }
            set { m_bFraction = value; }
        }

        public float Conversion
        {
            get { return m_fConversion; }
        }
    }

    /// <summary>
    /// All six unit names return null, so callers get no unit text from this item.
    /// </summary>
    public class MeasureUnitItemCustom : AMeasureUnitItem
    {
        public MeasureUnitItemCustom()
            : base()
        {
        }

        #region Overrides
        public override string DisplayUnit
        {
            get { return null; }
        }

        public override string Unit
        {
            get { return null; }
        }

        public override string UnitAlternate
        {
            get { return null; }
        }

        public override string UnitArea
        {
            get { return null; }
        }

        public override string UnitVolume
        {
            get { return null; }
        }

        public override string CultureInvariantUnit
        {
            get { return null; }
        }
        #endregion
    }
}
