// Replacement for Aspose.Cells' enumerations that the callers name; paper sizes carry the SpreadsheetML
// paperSize codes, so a sheet's page setup maps to them directly.
namespace Aspose.Cells
{
    public enum PaperSizeType
    {
        PaperLetter = 1,
        PaperLetterSmall = 2,
        PaperTabloid = 3,
        PaperLedger = 4,
        PaperLegal = 5,
        PaperStatement = 6,
        PaperExecutive = 7,
        PaperA3 = 8,
        PaperA4 = 9,
        PaperA4Small = 10,
        PaperA5 = 11,
        PaperB4 = 12,
        PaperB5 = 13,
        PaperFolio = 14,
        PaperQuarto = 15,
        Paper10x14 = 16,
        Paper11x17 = 17,
        PaperNote = 18,
        PaperEnvelope9 = 19,
        PaperEnvelope10 = 20,
        PaperEnvelope11 = 21,
        PaperEnvelope12 = 22,
        PaperEnvelope14 = 23,
        PaperCSheet = 24,
        PaperDSheet = 25,
        PaperESheet = 26,
        PaperEnvelopeDL = 27,
        PaperEnvelopeC5 = 28,
        PaperEnvelopeC3 = 29,
        PaperEnvelopeC4 = 30,
        PaperEnvelopeC6 = 31,
        PaperEnvelopeC65 = 32,
        PaperEnvelopeB4 = 33,
        PaperEnvelopeB5 = 34,
        PaperEnvelopeB6 = 35,
        PaperEnvelopeItaly = 36,
        PaperEnvelopeMonarch = 37,
        PaperEnvelopePersonal = 38,
        PaperFanfoldUS = 39,
        PaperFanfoldStdGerman = 40,
        PaperFanfoldLegalGerman = 41
    }

    public enum PageOrientationType
    {
        Portrait,
        Landscape
    }

    public enum SaveFormat
    {
        Xlsx,
        Pdf
    }
}
