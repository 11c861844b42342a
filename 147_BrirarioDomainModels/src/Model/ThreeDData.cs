/*
 * Wraps the model's single GLB file reference, stored as given.
 */
namespace Brirario.DomainModels.Model
{
    public class ThreeDData
    {
        public GlbFile GlbFile { get; set; }
        
        public ThreeDData( GlbFile glbFile)
        {
            GlbFile = glbFile;
        }
    }
}
