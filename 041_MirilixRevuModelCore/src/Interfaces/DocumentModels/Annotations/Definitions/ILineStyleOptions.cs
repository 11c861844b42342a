// ILineStyleable.LineStyleOptions is one; 189's line, square and polygon models keep a
// PDFCloudLineStyleOptionsModel (an ICloudLineStyleOptions, whose comment names ILineStyleOptions as its base) in
// it. No caller reads a member through it.
namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

public interface ILineStyleOptions : IBaseModel
{
}
