/*
 * Two build steps, one for methods and one for properties.
 */
namespace DradeZa.JavaScript
{
	public interface IJSExtender
	{
		void BuildMethods();

		void BuildProperties();
	}
}
