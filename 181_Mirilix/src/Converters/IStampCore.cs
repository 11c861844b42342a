namespace Mirilix.Converters
{
    /// <summary>
    /// A stamp to place on a page of the output file
    /// </summary>
    public interface IStampCore
    {
        int Rotation { get; set; }

        int StampScale { get; set; }

        /// <summary>
        /// StampCore expands the name to a full path on set, so reads return the absolute form.
        /// </summary>
        string BRXFilename { get; set; }

        int X { get; set; }

        int Y { get; set; }

        BlendModeEnumCore BlendMode { get; set; }

        int Opacity { get; set; }

        int Page { get; set; }

        OriginEnumCore PageOrigin { get; set; }

        OriginEnumCore StampOrigin { get; set; }
    }
}
