/*
 * Carries only a group name, the single field this update sends.
 */
namespace Mirilix.Studio.API.Model
{
    public class GroupUpdateDto
    {
        public string Name { get; set; }
    }
}
