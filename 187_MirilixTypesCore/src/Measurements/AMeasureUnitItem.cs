namespace Mirilix.Types.Core.Measurements
{
    public abstract class AMeasureUnitItem
    {
        protected bool m_bFraction;
        /// <summary>
        /// Nothing here sets this, so it stays 0 unless a subclass assigns it. Format divides by it
        /// when it chains one unit into the next.
        /// </summary>
        protected float m_fConversion;

        public abstract string DisplayUnit { get; } // e.g. 123.4 mm (or mm if not showing value)
        public abstract string CultureInvariantUnit { get; } // e.g. 123.4 mm (or mm if not showing value)
        public abstract string Unit { get; } // e.g. mm, ft and/or in
        public abstract string UnitAlternate { get; }
        public abstract string UnitArea { get; }
        public abstract string UnitVolume { get; }


        public AMeasureUnitItem()
        {
            m_bFraction = false;
        }

        public bool Fraction
        {
            get => m_bFraction;
            set => m_bFraction = value;
        }

        // How many inches per unit, e.g. 1 ft is 12.0 inches.
        public float Conversion => m_fConversion;
    }
}
