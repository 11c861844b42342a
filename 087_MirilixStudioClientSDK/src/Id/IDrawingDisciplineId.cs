/*
 * Declares a drawing discipline identity that consists of a single integer id.
 */
using System;

namespace Mirilix.Studio.Client.SDK.Id
{
	public interface IDrawingDisciplineId
	{
		Int32 Id { get; }
	}
}
