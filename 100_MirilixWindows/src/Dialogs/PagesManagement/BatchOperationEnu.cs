/*
 * Assigns every batch operation an explicit integer from 0 to 19, so each value stays fixed even
 * if entries are reordered or inserted.
 */
namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public enum BatchOperationEnu
    {
        SlipSheet = 0,
        Overlay = 1,
        Compare = 2,
        ExportBookmarks = 3,
        Summary = 4,
        SignSeal = 5,
        OCR = 6,
        HeaderFooter = 7,
        CropPageSetup = 8,
        Print = 9,
        RepairPDF = 10,
        FlattenMarkups = 11,
        RotatePages = 12,
        SplitDocument = 13,
        Stamp = 14,
        ApplyRedactions = 15,
        ReduceFileSize = 16,
        MarkupsOnly = 17,
        NotUsed = 18,
        EditActions = 19
    }
}
