/*
 * Declares no members, so Json.NET keeps nothing from a received properties object.
 */
namespace Mirilix.Studio.Services.Markups.DtoModels
{
    public class PropertiesDto
    {
    }
}
