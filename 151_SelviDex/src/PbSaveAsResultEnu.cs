namespace SelviDex
{
    /// <summary>The results of the SaveAs function</summary>
    public enum PbSaveAsResultEnu
    {
        /// <summary>StartValue 1 not 0 the return flag</summary>
        StartValue = 1,
        ///<summary>SaveAs was successfully'silent' processed</summary>
        SaveAsSuccessful = 0,

        /// <summary>No PS files identified to convert To PDFs</summary>
        NoPsFiles = -1,

        /// <summary>Converter not available</summary>
        ConverterNotAvail = -3,

        /// <summary>File type not available from document</summary>
        FileTypeNotAvail = -4,

        /// <summary>Create temporary target failed</summary>
        CreateTempTargetPsFailed = -5,
        
        /// <summary>Adding job options failed</summary>
        AddingJobOptionsFailed = -6,
        
        /// <summary>Adding PS file failed</summary>
        AddingPsFileFailed = -7,
        
        /// <summary>Adding PdMarks failed</summary>
        AddingPdfMarksFailed = -8,
        
        /// <summary>Converter failed</summary>
        ConverterFailed = -9,
        
        /// <summary>Deleting existing target failed</summary>
        DeleteExistingTargetFailed = -10,
        
        /// <summary>Moving to PDF failed</summary>
        MoveToTargetFailed = -11,
        
        /// <summary>Viewer not installed</summary>
        ViewerNotInstalled = -12,

        /// <summary>Registing not possible because automatic creation of a PDF failed</summary>
        NotRegisteredFailed = -13,

        /// <summary>Target File Name is blank</summary>
        BlankTargetFileName = -14,

        /// <summary>Overwrite Prompt is required because a registry key is missing</summary>
        RegSettingsNotFound = -15,

        /// <summary>User has cancelled the PDF creation</summary>
        UserCancel = -16
    }
}
