/*
 * Share link changes; FlattenState is an integer, unlike CreateShareLinkDto's bool Flatten.
 */
namespace Mirilix.Studio.API.Model
{
    public class UpdateShareLinkDto
    {
        public bool Enabled { get; set; }
        public bool Hidden { get; set; }
        public int FlattenState { get; set; }
    }
}
