using Mirilix.Types.Core;

namespace Mirilix.Revu.Model.Core
{
	/// <summary>
	/// Represents a tool chest sequence stamp or spot.
	/// </summary>
	public interface IToolChestSequence
	{
		/// <summary>
		/// Gets the <see cref="SequenceStyle"/>.
		/// </summary>
		SequenceStyle Style { get; }
		/// <summary>
		/// Gets the prefix.
		/// </summary>
		string Prefix { get; }
		/// <summary>
		/// Gets the suffix.
		/// </summary>
		string Suffix { get; }
		/// <summary>
		/// Gets the start value.
		/// </summary>
		int Start { get; }
		/// <summary>
		/// Gets the increment.
		/// </summary>
		int Increment { get; }
		/// <summary>
		/// Gets the <see cref="SequenceResetModeEnum"/>.
		/// </summary>
		SequenceResetModeEnum ResetMode { get; }
		/// <summary>
		/// Gets a value indicating whether the sequence should be renumbered.
		/// </summary>
		bool Renumber { get; }

		/// <summary>
		/// Applies all sequence settings in one call; pNew tells apart a newly created sequence
		/// from an edit to an existing one.
		/// </summary>
		void Update(SequenceStyle pStyle, string pPrefix, string pSuffix, int pStart, int pIncrement, SequenceResetModeEnum pResetMode, bool pRenumber, bool pNew);
	}
}
