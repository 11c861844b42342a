namespace Mirilix.Brewery.Stamp
{
	/// <summary>
	/// Command indexes of a line path: its seven fixed commands (pen width, line cap, line join,
	/// stroke colour, fill colour, gradient, start position) and the command of each point.
	/// </summary>
	public enum CommandType
	{
		Path0 = 0,
		Path1 = 1,
		Path2 = 2,
		Path3 = 3,
		Path4 = 4,
		Path5 = 5,
		Path6 = 6,
		Point0 = 7
	}
}
