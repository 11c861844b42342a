namespace DradeZa.Measurement
{
	public abstract class AMeasureUnitItem
	{
		#region Constructors
		/// <summary>
		/// A new item displays as a decimal until Fraction is set.
		/// </summary>
		public AMeasureUnitItem()
		{
			this.m_bFraction = false;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets and sets the bool indicating whether this <see cref="this"/> should be
		/// displayed as a fraction or a decimal.
		/// </summary>
		public bool Fraction
		{ 
			get 
			{ 
				return this.m_bFraction; 
			} 
			set 
			{ 
				this.m_bFraction = value;
			} 
		} 
		#endregion
		#region Public Methods
		#endregion
		#region Protected Methods
		protected bool m_bFraction;

		/// <summary>
		/// Conversion factor of this unit. Format divides the next unit's factor by this one to
		/// convert the leftover part between units.
		/// </summary>
		protected float m_fConversion;

		public float Conversion { get { return m_fConversion; } } 

		public abstract string DisplayUnit { get; }
		public abstract string CultureInvariantUnit { get; }
		public abstract string Unit { get; }
		public abstract string UnitAlternate { get; }
		public abstract string UnitArea { get; }
		public abstract string UnitVolume { get; }
		#endregion
	}
}
