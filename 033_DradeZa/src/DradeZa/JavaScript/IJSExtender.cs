/*
 * Implementers build their script properties, then their methods.
 */
namespace DradeZa.JavaScript {
public interface IJSExtender
{
	void BuildProperties();
	void BuildMethods();
}
}
