/*
 * Adds the resource's raw content bytes to the inherited markup resource data.
 */
namespace Mirilix.Studio.API.Model
{
    public class SessionMarkupResourceWithContent : SessionMarkupResourceDto
    {
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public byte[] blob;
    }
}
