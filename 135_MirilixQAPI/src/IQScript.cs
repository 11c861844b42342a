using System;
using System.Collections.Generic;

using Mirilix.Q.API.DataModel.Operations.Base;
using Mirilix.Q.API.DataModel.Operations.Results;
using Mirilix.Q.API.DataModel.Operations.ScriptTasks;


namespace Mirilix.Q.API
{
    /// <summary>
    /// Script operations on files held by the job server. Most methods come in two forms, one
    /// taking plain arguments and one taking an options object. Pages and markups are addressed by
    /// index, and markup IDs come from GetMarkupIdList.
    /// </summary>
    internal interface IQScript
    {
        /// <summary>
        /// Gets a list of the markups found for a given file and page.
        /// </summary>
        /// <param name="fileName">Name of the file for which markup list will be returned.</param>
        /// <param name="pageIndex">Index of the page for which markup list will be returned.</param>
        /// <returns>Collection of Markups found for the given file and page.</returns>
        List<Markup> GetMarkupList(string fileName, int pageIndex);

        /// <summary>
        /// Gets a list of the markups found for a given file and page.
        /// </summary>
        /// <param name="fileName">Name of the file for which markup list will be returned.</param>
        /// <param name="getMarkupListOptions"></param>
        /// <returns>Collection of Markups found for the given file and page.</returns>
        List<Markup> GetMarkupList(string fileName, GetMarkupListOptions getMarkupListOptions);

        /// <summary>
        /// Gets a list of the markup IDs found for a given file and page.
        /// </summary>
        /// <param name="fileName">Name of the file for which markup list will be returned.</param>
        /// <param name="pageIndex">Index of the page for which markup list will be returned.</param>
        /// <returns>Collection of Markup IDs found for the given file and page.</returns>
        List<String> GetMarkupIdList(string fileName, int pageIndex);

        /// <summary>
        /// Gets a list of the markup IDs found for a given file and page.
        /// </summary>
        /// <param name="fileName">Name of the file for which markup list will be returned.</param>
        /// <param name="getMarkupListOptions"></param>
        /// <returns>Collection of Markup IDs found for the given file and page.</returns>
        List<String> GetMarkupIdList(string fileName, GetMarkupListOptions getMarkupListOptions);

        /// <summary>
        /// Get a markup from a given file and page.
        /// </summary>
        /// <param name="fileName"> Name of the file to find the markup in. </param>
        /// <param name="pageIndex"> Page of the file to find the markup in. </param>
        /// <param name="markupId"> ID of the markup to retrieve. </param>
        /// <param name="getExtended">
        /// Pass true to return all attributes of the Q markup. Pass false to return only the plain PDF markup.
        /// </param>
        /// <returns> The markup with the specified ID. </returns>
        Markup GetMarkup(string fileName, int pageIndex, string markupId, bool getExtended);

        /// <summary>
        /// Get a markup from a given file and page.
        /// </summary>
        /// <param name="fileName"> Name of the file to find the markup in. </param>
        /// <param name="getMarkupOptions"></param>
        /// <returns> The markup with the specified ID. </returns>
        Markup GetMarkup(string fileName, GetMarkupOptions getMarkupOptions);

        /// <summary>
        /// Set a markup for a given file and page.
        /// </summary>
        /// <param name="fileName"> Name of the file on which to set the markup markup. </param>
        /// <param name="markup"> Markup object defining the markup properties. </param>
        void SetMarkup(string fileName, Markup markup);

        /// <summary>
        /// Set a markup for a given file and page.
        /// </summary>
        /// <param name="fileName"> Name of the file on which to set the markup markup. </param>
        /// <param name="setMarkupOptions"></param>
        void SetMarkup(string fileName, SetMarkupOptions setMarkupOptions);

        /// <summary>
        /// Get the page size of the given file.
        /// </summary>
        /// <param name="fileName"> Name of the file to get the page size of. </param>
        /// <returns> The page size of the file. </returns>
        PageSize PageSize(string fileName);

        /// <summary>
        /// Get the page size of the given file.
        /// </summary>
        /// <param name="fileName"> Name of the file to get the page size of. </param>
        /// <param name="pageSizeOptions"></param>
        /// <returns> The page size of the file. </returns>
        PageSize PageSize(string fileName, PageSizeOptions pageSizeOptions);

        /// <summary>
        /// Get the page count of the given file.
        /// </summary>
        /// <param name="fileName"> Name of the file to get the page count of. </param>
        /// <returns> Number of pages in the file. </returns>
        int PageCount(string fileName);

        /// <summary>
        /// Get the page count of the given file.
        /// </summary>
        /// <param name="fileName"> Name of the file to get the page count of. </param>
        /// <param name="options"></param>
        /// <returns> Number of pages in the file. </returns>
        int PageCount(string fileName, OperationOptions options);

        /// <summary>
        /// Delete a page from the given file.
        /// </summary>
        /// <param name="fileName"> Name of the file to delete the page from. </param>
        /// <param name="pageIndex"> Index of the page to be deleted. </param>
        void DeletePage(string fileName, int pageIndex);

        /// <summary>
        /// Delete a page from the given file.
        /// </summary>
        /// <param name="fileName"> Name of the file to delete the page from. </param>
        /// <param name="deletePageOptions"></param>
        void DeletePage(string fileName, DeletePageOptions deletePageOptions);

        /// <summary>
        /// Inserts a blank page into a given PDF.
        /// </summary>
        /// <param name="fileName">Name of the file to insert the page into.</param>
        /// <param name="pageIndex">Index at which the page is inserted.</param>
        /// <param name="width">Width of the page.</param>
        /// <param name="height">Height of the page.</param>
        void InsertBlankPages(string fileName, int pageIndex, float width, float height);

        /// <summary>
        /// Inserts a blank page into a given PDF.
        /// </summary>
        /// <param name="fileName">Name of the file to insert the page into.</param>
        /// <param name="insertBlankPagesOptions"></param>
        void InsertBlankPages(string fileName, InsertBlankPagesOptions insertBlankPagesOptions);

        /// <summary>
        /// Get the user name associated with Metadata in the given file .
        /// </summary>
        /// <param name="fileName"> Name of the file to get the user name of. </param>
        /// <returns> User name from the given file. </returns>
        string GetUserName(string fileName);

        /// <summary>
        /// Get the user name associated with Metadata in the given file .
        /// </summary>
        /// <param name="fileName"> Name of the file to get the user name of. </param>
        /// <param name="options"></param>
        /// <returns> User name from the given file. </returns>
        string GetUserName(string fileName, OperationOptions options);

        /// <summary>
        /// Set the user name associated with Metadata in the given file.
        /// </summary>
        /// <param name="fileName"> Name of the file to set the user name of. </param>
        /// <param name="userName"> User name to be set in the given file. </param>
        void SetUserName(string fileName, string userName);

        /// <summary>
        /// Set the user name associated with Metadata in the given file.
        /// </summary>
        /// <param name="fileName"> Name of the file to set the user name of. </param>
        /// <param name="options"> SetUserName Options. </param>
        void SetUserName(string fileName, SetUserNameOptions options);

        /// <summary>
        /// Unflatten markups in a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the file to unflatten. </param>
        void Unflatten(string fileName);

        /// <summary>
        /// Unflatten markups in a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the file to unflatten. </param>
        /// <param name="unflattenOptions"></param>
        void Unflatten(string fileName, UnflattenOptions unflattenOptions);

        /// <summary>
        /// Flattens the markups within a PDF file to permanently flatten all annotations.
        /// </summary>
        /// <param name="fileName">Name of the file to flatten.</param>
        void Flatten(string fileName);

        /// <summary>
        /// Flattens the markups within a PDF file to permanently flatten all annotations.
        /// </summary>
        /// <param name="fileName">Name of the file to flatten.</param>
        /// <param name="flattenOptions"></param>
        void Flatten(string fileName, FlattenOptions flattenOptions);

        /// <summary>
        /// Extracts all of the pages from a PDF file to individual pages.
        /// </summary>
        /// <param name="fileName"> Name of the file to extract the pages from. </param>
        /// <param name="outputFileNameOrFolder">
        /// Name of the file in an Q Folder or the name of the folder.
        /// Q Folder is a folder that is being used by the Job Server as its local folder.
        ///  </param>
        void PageExtract(string fileName, string outputFileNameOrFolder);

        /// <summary>
        /// Extracts all of the pages from a PDF file to individual pages.
        /// </summary>
        /// <param name="fileName"> Name of the file to extract the pages from. </param>
        /// <param name="pageExtractOptions"></param>
        void PageExtract(string fileName, PageExtractOptions pageExtractOptions);

        /// <summary>
        /// Repair a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the file to Repair. </param>
        void Repair(string fileName);

        /// <summary>
        /// Repair a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the file to Repair. </param>
        /// <param name="repairOptions"></param>
        void Repair(string fileName, RepairOptions repairOptions);

        /// <summary>
        /// Rotate a page in a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to modify. </param>
        void RotatePage(string fileName);

        /// <summary>
        /// Rotate a page in a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to modify. </param>
        /// <param name="rotatePageOptions"></param>
        void RotatePage(string fileName, RotatePageOptions rotatePageOptions);

        /// <summary>
        /// Reverse the pages in a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to reverse the pages of. </param>
        void ReversePages(string fileName);

        /// <summary>
        /// Reverse the pages in a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to reverse the pages of. </param>
        /// <param name="options"> Object containing options for this operation. </param>
        void ReversePages(string fileName, OperationOptions options);

        /// <summary>
        /// Get the rotation of the page in the PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to get the page rotation of. </param>
        /// <param name="pageIndex"> Index of the page to get the rotation of. </param>
        /// <returns> The rotation of the given page. </returns>
        int GetPageRotation(string fileName, int pageIndex);

        /// <summary>
        /// Get the rotation of the page in the PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to get the page rotation of. </param>
        /// <param name="options"> GetPageRotation Options. </param>
        /// <returns> The rotation of the given page. </returns>
        int GetPageRotation(string fileName, GetPageRotationOptions options);

        /// <summary>
        /// Get a file property value.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to retrieve the value from. </param>
        /// <param name="filePropertyName"> The name of the property. </param>
        /// <returns> The string property value. </returns>
        string GetFileProperty(string fileName, string filePropertyName);

        /// <summary>
        /// Get a file property value.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to retrieve the value from. </param>
        /// <param name="options"> GetFileProperty options. </param>
        /// <returns> The string property value. </returns>
        string GetFileProperty(string fileName, GetFilePropertyOptions options);

        /// <summary>
        /// Set a file property value.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to set the value of. </param>
        /// <param name="filePropertyName"> The name of the property to set the value of. </param>
        /// <param name="filePropertyValue"> The value to set. </param>
        void SetFileProperty(string fileName, string filePropertyName, string filePropertyValue);

        /// <summary>
        /// Set a file property value.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to set the value of. </param>
        /// <param name="options"> SetFileProperty options. </param>
        void SetFileProperty(string fileName, SetFilePropertyOptions options);

        /// <summary>
        /// Get all of the file property names from the PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to get the property names list from. </param>
        /// <returns> The list of file property names. </returns>
        List<string> GetFilePropertyList(string fileName);

        /// <summary>
        /// Get all of the file property names from the PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to get the property names list from. </param>
        /// <param name="options"> GetFilePropertyList options. </param>
        /// <returns> The list of file property names. </returns>
        List<string> GetFilePropertyList(string fileName, OperationOptions options);

        /// <summary>
        /// Split the pages in a PDF file to individual PDF files.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to split the pages of. </param>
        /// <param name="outputFolder"> Name of the folder in the Job Server to store the individual PDF files. </param>
        void SplitPages(string fileName, string outputFolder);

        /// <summary>
        /// Split the pages in a PDF file to individual PDF files.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to split the pages of. </param>
        /// <param name="options"> SplitPages options. </param>
        void SplitPages(string fileName, SplitPagesOptions options);

        /// <summary>
        /// Insert the pages in one PDF file into another.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to insert the pages into. </param>
        /// <param name="fileNameToInsert"> Name of the PDF file to insert to fileName. </param>
        void InsertPages(string fileName, string fileNameToInsert);

        /// <summary>
        /// Insert the pages in one PDF file into another.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to insert the pages into. </param>
        /// <param name="options"> InsertPages options. </param>
        void InsertPages(string fileName, InsertPagesOptions options);

        /// <summary>
        /// Creates a thumbnail from the first page of the pdf file with the parameter dimensions.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to create thumbnail from. </param>
        /// <param name="width"> Width of the thumbnail. </param>
        /// <param name="height"> Height of the thumbnail. </param>
        /// <param name="outputFileName"> Name of the thumbnail file to be created. </param>
        void CreateThumbnails(string fileName, float width, float height, string outputFileName);

        /// <summary>
        /// Creates a thumbnail from the first page of the pdf file with the parameter dimensions.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to create thumbnail from. </param>
        /// <param name="options"> CreateThumbnails options. </param>
        void CreateThumbnails(string fileName, CreateThumbnailOptions options);

        /// <summary>
        /// Create a thumbnail based on a particular markup in a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to create thumbnail from. </param>
        /// <param name="pageIndex"> Index of the page to find the markup. </param>
        /// <param name="markupId"> ID of the markup to create the thumbnail of. </param>
        /// <param name="width"> Width of the thumbnail. </param>
        /// <param name="height"> Height of the thumbnail. </param>
        /// <param name="outputFileName"> Name of the file to create the thumbnail with. </param>
        /// <remarks> Use GetMarkupIDs to successfully return a list of IDs. </remarks>
        void CreateMarkupThumbnails(string fileName, int pageIndex, string markupId, float width, float height, string outputFileName);

        /// <summary>
        /// Create a thumbnail based on a particular markup in a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to create thumbnail from. </param>
        /// <param name="options"> CreateMarkupThumbnail options. </param>
        /// <remarks> Use GetMarkupIDs to successfully return a list of IDs. </remarks>
        void CreateMarkupThumbnails(string fileName, CreateMarkupThumbnailOptions options);

        /// <summary>
        /// Convert a PDF file to PDF/A.
        /// </summary>
        /// <param name="fileName">Name of the PDF file to convert to PDF/A.</param>
        void SaveAsPDFA(string fileName);

        /// <summary>
        /// Convert a PDF file to PDF/A.
        /// </summary>
        /// <param name="fileName">Name of the PDF file to convert to PDF/A.</param>
        /// <param name="outputFileName">Name of the output PDF/A file.</param>
        void SaveAsPDFA(string fileName, string outputFileName);

        /// <summary>
        /// Convert a PDF file to PDF/A.
        /// </summary>
        /// <param name="fileName">Name of the PDF file to convert to PDF/A.</param>
        /// <param name="options">Options needed to perform SaveAsPDFA operation.</param>
        void SaveAsPDFA(string fileName, SaveAsPDFAOptions options);

        /// <summary>
        /// Set an open password on a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the file to set the open password on. </param>
        /// <param name="password"> Desired open password for the file. Must be a null-terminated string. </param>
        void SetOpenPassword(string fileName, string password);

        /// <summary>
        /// Set an open password on a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the file to set the open password on. </param>
        /// <param name="options"> SetOpenPassword options. </param>
        void SetOpenPassword(string fileName, SetOpenPasswordOptions options);

        /// <summary>
        /// Create PDF/A Report of non-PDF/A compliance.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to check for PDF/A.</param>
        /// <param name="reportFileName">Report File Name.</param>
        void CreatePDFAReport(string inputFileName, string reportFileName);

        /// <summary>
        /// Replace particular colors in a specific PDF.
        /// </summary>
        /// <param name="inputFileName"> Name of the PDF file to process the colors of. </param>
        /// <param name="startColor"> Color array as an RGB value string of the form: "{ 0, 0, 0 }". </param>
        /// <param name="endColor"> New color array as an RGB value string of the form: "{ 0xFF, 0xFF, 0xFF }". </param>
        void ProcessColors(string inputFileName, string startColor, string endColor);

        /// <summary>
        /// Replace particular colors in a specific PDF.
        /// </summary>
        /// <param name="inputFileName"> Name of the PDF file to process the colors of. </param>
        /// <param name="options"> ProcessColors options. </param>
        void ProcessColors(string inputFileName, ProcessColorsOptions options);

        /// <summary>
        /// Export the document columns into a specific XML file.
        /// </summary>
        /// <param name="inputFileName"> Name of the PDF file to export the columns from. </param>
        /// <param name="outputFileName"> Name of the XML file to output the columns to. </param>
        void ColumnsExport(string inputFileName, string outputFileName);

        /// <summary>
        /// Export the document columns into a specific XML file.
        /// </summary>
        /// <param name="inputFileName"> Name of the PDF file to export the columns from. </param>
        /// <param name="options"> ColumnsExport options. </param>
        void ColumnsExport(string inputFileName, ColumnsExportOptions options);

        /// <summary>
        /// Import the document columns from a specific XML file.
        /// </summary>
        /// <param name="inputFileName"> Name of the PDF file to import the columns into. </param>
        /// <param name="columnsFileName"> Name of the XML file holding the columns defintions. </param>
        void ColumnsImport(string inputFileName, string columnsFileName);

        /// <summary>
        /// Import the document columns from a specific XML file.
        /// </summary>
        /// <param name="inputFileName"> Name of the PDF file to import the columns into. </param>
        /// <param name="options"> ColumnsImport options. </param>
        void ColumnsImport(string inputFileName, ColumnsImportOptions options);

        /// <summary>
        /// Deletes the given file.
        /// </summary>
        /// <param name="fileName">Name of the file to be deleted.</param>
        void DeleteFile(string fileName);

        /// <summary>
        /// Export the form data to a specific XFDF file.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to export the formdata from.</param>
        /// <param name="formDataFileName">The name of the XFDF file to export the form data to.</param>
        void ExportFormData(string inputFileName, string formDataFileName);

        /// <summary>
        /// Export the form data to a specific XFDF file.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to export the formdata from.</param>
        /// <param name="options">ExportFormData options.</param>
        void ExportFormData(string inputFileName, ExportFormDataOptions options);

        /// <summary>
        /// Import the form data from a specific XFDF file.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to import the formdata into.</param>
        /// <param name="formDataFileName">The name of the XFDF file to import the form data from.</param>
        void ImportFormData(string inputFileName, string formDataFileName);

        /// <summary>
        /// Import the form data from a specific XFDF file.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to import the formdata into.</param>
        /// <param name="options">ImportFormData options.</param>
        void ImportFormData(string inputFileName, ImportFormDataOptions options);

        /// <summary>
        /// Export the markups to a specific File.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to export the markups from.</param>
        /// <param name="baxFileName">Name of the file to export the markups to.</param>
        void ExportMarkups(string inputFileName, string baxFileName);

        /// <summary>
        /// Export the markups to a specific File.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to export the markups from.</param>
        /// <param name="options">ExportMarkups options.</param>
        void ExportMarkups(string inputFileName, ExportMarkupsOptions options);

        /// <summary>
        /// Import markups to a specific PDF File.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to import the markups to.</param>
        /// <param name="markupFileName">Name of the file to import the markups from.</param>
        void ImportMarkups(string inputFileName, string markupFileName);

        /// <summary>
        /// Import markups to a specific PDF File.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to import the markups to.</param>
        /// <param name="markupFileNames">List of markup file names to import into the inputFileName.</param>
        void ImportMarkups(string inputFileName, List<string> markupFileNames);

        /// <summary>
        /// Import markups to a specific PDF File.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to import the markups to.</param>
        /// <param name="options">ImportMarkups options.</param>
        void ImportMarkups(string inputFileName, ImportMarkupsOptions options);

        /// <summary>
        /// Paste previously copied markups into a specific PDF page.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to import the markups to.</param>
        /// <param name="markupDataXmlFileName">Name of the XML file to copy the markups from.</param>
        /// <param name="destinationPageIndex">Page Index on PDF file to paste the markups at.</param>
        /// <param name="X">X coordinate relative to the left edge of the paper.</param>
        /// <param name="Y">Y coordinate relative to the bottom edge of the paper.</param>
        void PasteMarkups(string inputFileName, string markupDataXmlFileName, int destinationPageIndex, float X, float Y);

        /// <summary>
        /// Paste previously copied markups into a specific PDF page.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to import the markups to.</param>
        /// <param name="options">PasteMarkups options.</param>
        void PasteMarkups(string inputFileName, PasteMarkupsOptions options);

        /// <summary>
        /// Create a new empty PDF file.
        /// </summary>
        /// <param name="fileName">Name of the PDF file to create.</param>
        /// <param name="width">Width of the page.</param>
        /// <param name="height">Height of the page.</param>
        void New(string fileName, float width, float height);

        /// <summary>
        /// Create a new empty PDF file.
        /// </summary>
        /// <param name="fileName">Name of the PDF file to create.</param>
        /// <param name="options">New options.</param>
        void New(string fileName, NewOptions options);

        /// <summary>
        /// Embed javascript in a given PDF File.
        /// </summary>
        /// <param name="fileName">Name of the PDF file to embed the javascript code into.</param>
        /// <param name="javascriptCodeName">Javascript code name to be added to the given PDF file.</param>
        /// <param name="javascriptFileName">Name of the file containing javascript code.</param>
        void EmbedJavascript(string fileName, string javascriptCodeName, string javascriptFileName);

        /// <summary>
        /// Embed javascript in a given PDF File.
        /// </summary>
        /// <param name="fileName">Name of the PDF file to embed the javascript code into.</param>
        /// <param name="embedJavascriptOptions">EmbedJavascript options.</param>
        void EmbedJavascript(string fileName, EmbedJavascriptOptions embedJavascriptOptions);

        /// <summary>
        /// Reduce file size of PDF.
        /// </summary>
        /// <param name="fileName">Name of the PDF file to reduce size of.</param>
        void ReduceFileSize(string fileName);

        /// <summary>
        /// Reduce file size of PDF.
        /// </summary>
        /// <param name="fileName">Name of the PDF file to reduce size of.</param>
        /// <param name="reduceFileSizeOptions">ReduceFileSize options.</param>
        void ReduceFileSize(string fileName, ReduceFileSizeOptions reduceFileSizeOptions);

        /// <summary>
        /// Set the security on a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to set the security on. </param>
        /// <param name="permissionPassword"> Password required to change the security settings of the PDF. </param>
        /// <param name="permissionFlags"> Security settings to apply to the PDF. </param>
        void SetPDFSecurity(string fileName, string permissionPassword, PermissionFlags permissionFlags);

        /// <summary>
        /// Set the security on a PDF file.
        /// </summary>
        /// <param name="fileName"> Name of the PDF file to set the security on. </param>
        /// <param name="setPDFSecurityOptions">SetPDFSecurity options.</param>
        void SetPDFSecurity(string fileName, SetPDFSecurityOptions setPDFSecurityOptions);

        /// <summary>
        /// Run Script file.
        /// </summary>
        /// <param name="pdfFileName">Name of the PDF file to perform operations on.</param>
        /// <param name="scriptFileName">
        /// The name of the .BPS file containing all instructions for a single operation in a form that can be used by any
        /// PDF processor.
        /// </param>
        void RunScriptFile(string pdfFileName, string scriptFileName);

        /// <summary>
        /// Run Script file.
        /// </summary>
        /// <param name="pdfFileName">Name of the PDF file to perform operations on.</param>
        /// <param name="runScriptFileOptions">RunScriptFile options.</param>
        void RunScriptFile(string pdfFileName, RunScriptFileOptions runScriptFileOptions);

        /// <summary>
        /// This function replaces the page(s) of the input pdf file with the specified page(s) of the source PDF file.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file need to be modified.</param>
        /// <param name="sourceFileName">Name of the source PDF file.</param>
        /// <param name="sourcePages">Page ranges of the source file which is needs to be placed in place of input file pages.</param>
        /// <param name="pagesToReplace">Page ranges of the input pdf file need to replaced.</param>
        void ReplacePages(string inputFileName, string sourceFileName, string sourcePages, string pagesToReplace);

        /// <summary>
        /// This function replaces the page(s) of the input pdf file with the specified page(s) of the source PDF file.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file need to be modified.</param>
        /// <param name="replacePagesOptions">ReplacePages options.</param>
        void ReplacePages(string inputFileName, ReplacePagesOptions replacePagesOptions);

        /// <summary>
        /// This function combines multiple pdf documents to one pdf document.
        /// </summary>
        /// <param name="inputFileNames">List of Input files.</param>
        /// <param name="outputFileName">Name of the Output file.</param>
        void CombineFiles(List<string> inputFileNames, string outputFileName);

        /// <summary>
        /// This function combines multiple pdf documents to one pdf document.
        /// </summary>
        /// <param name="combineFilesOptions">CombineFiles Options.</param>
        void CombineFiles(CombineFilesOptions combineFilesOptions);

        /// <summary>
        /// This function adds specified header &amp; footer layouts to the PDF.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file need to be modified.</param>
        /// <param name="options">ApplyHeaderAndFooter Options.</param>
        void ApplyHeaderAndFooter(string inputFileName, ApplyHeaderAndFooterOptions options);

        /// <summary>
        /// Balances the pages of a given PDF.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to balance pages of.</param>
        /// <param name="options">BalancePages Options.</param>
        void BalancePages(string inputFileName, BalancePagesOptions options);

        /// <summary>
        /// Balances the even pages of a given PDF.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to balance even pages of.</param>
        void BalancePagesEven(string inputFileName);

        /// <summary>
        /// Balances the odd pages of a given PDF.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to balance odd pages of.</param>
        void BalancePagesOdd(string inputFileName);

        /// <summary>
        /// Balances the pages of a given PDF, divisible by some number.
        /// </summary>
        /// <param name="inputFileName">Name of the PDF file to balance pages of.</param>
        /// <param name="divisibleBy">Number to determine the divisibility of the pages being balanced.</param>
        void BalancePagesDivisibleBy(string inputFileName, int divisibleBy);

        /// <summary>
        /// Converts images to a PDF.
        /// </summary>
        /// <param name="imageFileNames">Name of the image files.</param>
        /// <param name="outputFileName">Name of the PDF file to output.</param>
        void ConvertImagesToPDF(List<string> imageFileNames, string outputFileName);

        /// <summary>
        /// Converts images to a PDF.
        /// </summary>
        /// <param name="options">ConvertImagesToPDF Options.</param>
        /// <param name="outputFileName">Name of the output file.</param>
        void ConvertImagesToPDF(ConvertImagesToPDFOptions options, string outputFileName);

        /// <summary>
        /// Merges form data to a file.
        /// </summary>
        /// <param name="options">MergeFormDataToFile options.</param>
        void MergeFormDataToFile(MergeFormDataToFileOptions options);

        /// <summary>
        /// Add stamp with unique document number to a file. Produces a file ready for commenting, that shows
        /// document number and revision number.
        /// </summary>
        /// <param name="inputFileName">Name of the file to stamp.</param>
        /// <param name="stampOptions">Stamp options.</param>
        void Stamp(string inputFileName, StampOptions stampOptions);
    }
}
