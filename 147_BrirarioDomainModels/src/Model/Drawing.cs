/*
 * Holds a drawing's id, display name and sheet file name, all assigned by the only constructor.
 */
namespace Brirario.DomainModels.Model
{
    public class Drawing
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public string SheetFileName { get; set; }

        public Drawing(string id, string name, string sheetFileName)
        {
            Id = id;
            Name = name;
            SheetFileName = sheetFileName;

        }

    }
}
