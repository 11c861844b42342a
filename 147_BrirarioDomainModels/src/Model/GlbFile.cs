/*
 * Names one GLB file by id and name, both set by the only constructor.
 */
namespace Brirario.DomainModels.Model
{
    public class GlbFile
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public GlbFile(string id, string name) { 

            Id = id;
            Name = name;
        
        }

    }
}
