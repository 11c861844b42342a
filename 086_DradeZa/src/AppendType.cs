/*
 * Picks one of two modes, Append or Prepend, with Append as the default value 0.
 */
namespace DradeZa;

public enum AppendType
{
	Append,
	Prepend
}
