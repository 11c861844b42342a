/*
 * Describes one model file: name, creator, creation date text, a transformation array and an
 * orientation.
 */
namespace Brirario.DomainModels.Model
{
    public class ModelFile
    {
        public string Name { get; set; }
        public string CreationDate { get; set; }
        public string CreatedBy { get; set; }
        public double[] TranformationMatrix { get; set; }
        public Orientation Orientation { get; set; }
    }
}
