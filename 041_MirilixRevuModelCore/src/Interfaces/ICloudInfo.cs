using Mirilix.Core.Graphics;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	/// <summary>
	/// Represents cloud information.
	/// </summary>
	public interface ICloudInfo
	{
		/// <summary>
		/// Gets the identifier.
		/// </summary>
		int ID { get; }

		/// <summary>
		/// Gets the perimeter.
		/// </summary>
		List<BBPointF> Perimeter { get; }

		/// <summary>
		/// Gets the cloud.
		/// </summary>
		/// <returns></returns>
		List<BBPointF> GetCloud();

		/// <summary>
		/// Adds the hollow.
		/// </summary>
		/// <param name="pHollow">The p hollow.</param>
		void AddHollow(List<BBPointF> pHollow);
	}
}
