/*
 * Builds task objects for a fixed set of document operations, with one static factory per
 * operation. Each factory creates a new ScriptTask, sets Command to a fixed literal naming the
 * operation, sets Options to the caller's options object, and returns the result typed as QTask.
 * The class keeps no state, and no factory calls another, so they can be called in any order and
 * any number of times. How the returned tasks are queued or run is decided outside this class;
 * here the Command text is the only thing that tells one operation from another.
 */
using Mirilix.Q.API.DataModel.Operations.Base;
using Mirilix.Q.API.DataModel.Operations.ScriptTasks;

namespace Mirilix.Q.API.Operations
{
	/// <summary>
	/// Every member is static and no instance state exists, so the class works only as a namespace
	/// for the factories, even though it is not declared static.
	/// </summary>
	public class Script
	{
        /// <summary>
        /// The argument goes straight into Options with no null check and no validation, so a null
        /// argument gives a task whose Options is null. Every factory here that takes a parameter
        /// follows this same pass-through rule.
        /// </summary>
        public static QTask CopyMarkup(CopyMarkupOptions copyMarkupOptions)
		{
            // A new ScriptTask is created on every call, so two calls never return the same task.
            // If the same options object is passed twice, both tasks point at that one object.
            return new ScriptTask
                       {
                           Command = "CopyMarkup",
                           Options = copyMarkupOptions
                       };
		}

        /// <summary>
        /// Nothing in this class links the markup tasks to one another, so whatever the delete
        /// needs to identify its target must already be in the options object.
        /// </summary>
        public static QTask DeleteMarkup(DeleteMarkupOptions deleteMarkupOptions)
        {
            return new ScriptTask
            {
                Command = "DeleteMarkup",
                Options = deleteMarkupOptions
            };
        }

        /// <summary>
        /// Takes the same GetMarkupOptions type as GetMarkupEx. The two tasks differ only in their
        /// Command text, so one options object can be used to build either request.
        /// </summary>
        public static QTask GetMarkup(GetMarkupOptions getMarkupOptions)
        {
            return new ScriptTask
            {
                Command = "GetMarkup",
                Options = getMarkupOptions
            };
        }

        /// <summary>
        /// Same options type as GetMarkup; only the Command literal GetMarkupEx sets this task
        /// apart.
        /// </summary>
        public static QTask GetMarkupEx(GetMarkupOptions getMarkupOptions)
        {
            return new ScriptTask
            {
                Command = "GetMarkupEx",
                Options = getMarkupOptions
            };
        }

        /// <summary>
        /// Shares GetMarkupListOptions with GetMarkupListExtended, and the tasks built by the two
        /// differ only in their command.
        /// </summary>
        public static QTask GetMarkupList(GetMarkupListOptions getMarkupListOptions)
        {
            return new ScriptTask
            {
                Command = "GetMarkupList",
                Options = getMarkupListOptions
            };
        }

        /// <summary>
        /// The Command sent is the short form GetMarkupListEx, not the method's full name, so a
        /// search for the command text will not find this method by name. Keep the literal as
        /// written when renaming the method.
        /// </summary>
        public static QTask GetMarkupListExtended(GetMarkupListOptions getMarkupListOptions)
        {
            return new ScriptTask
            {
                Command = "GetMarkupListEx",
                Options = getMarkupListOptions
            };
        }

        /// <summary>
        /// The command text is plural, PasteMarkups, while CopyMarkup is singular. Each literal is
        /// matched by its exact text, so neither form can be made consistent with the other without
        /// changing the request.
        /// </summary>
        public static QTask PasteMarkups(PasteMarkupsOptions pasteMarkupOptions)
        {
            return new ScriptTask
            {
                Command = "PasteMarkups",
                Options = pasteMarkupOptions
            };
        }

        public static QTask GetColumnData(GetColumnDataOptions getColumnDataOptions)
        {
            return new ScriptTask
            {
                Command = "GetColumnData",
                Options = getColumnDataOptions
            };
        }

        /// <summary>
        /// The whole options object passed in is carried as is; this factory neither reads nor sets
        /// any page size value itself.
        /// </summary>
        public static QTask PageSize(PageSizeOptions pageSizeOptions)
        {
            return new ScriptTask
            {
                Command = "PageSize",
                Options = pageSizeOptions
            };
        }

        /// <summary>
        /// Takes no argument, and Options is set to a new plain OperationOptions rather than left
        /// null. Four factories here use this pattern: PageCount, GetUseName, ReversePages and
        /// GetFilePropertyList.
        /// </summary>
        public static QTask PageCount()
        {
            return new ScriptTask
            {
                Command = "PageCount",
                Options = new OperationOptions()
            };
        }

        /// <summary>
        /// Which pages are deleted is decided entirely by the options object, since the factory
        /// adds nothing but the command name.
        /// </summary>
        public static QTask DeletePage(DeletePageOptions deletePageOptions)
        {
            return new ScriptTask
            {
                Command = "DeletePage",
                Options = deletePageOptions
            };
        }

        /// <summary>
        /// Pass-through like the others, so counts and positions for the blank pages come only from
        /// the options object.
        /// </summary>
        public static QTask InsertBlankPages(InsertBlankPagesOptions insertBlankPagesOptions)
        {
            return new ScriptTask
            {
                Command = "InsertBlankPages",
                Options = insertBlankPagesOptions
            };
        }

        public static QTask Stamp(StampOptions stampOptions)
        {
            return new ScriptTask
            {
                Command = "Stamp",
                Options = stampOptions
            };
        }

        /// <summary>
        /// Close and Save are separate tasks built independently, so building one never implies or
        /// adds the other.
        /// </summary>
        public static QTask Close(CloseOptions closeOptions)
        {
            return new ScriptTask
            {
                Command = "Close",
                Options = closeOptions
            };
        }

        public static QTask Save(SaveOptions saveOptions)
        {
            return new ScriptTask
            {
                Command = "Save",
                Options = saveOptions
            };
        }

        /// <summary>
        /// The parameter type is SetMarkupCommandOptions, which is not named in the pattern the
        /// other factories use, yet the task is built in exactly the same way.
        /// </summary>
        public static QTask SetMarkup(SetMarkupCommandOptions setMarkupOptions)
        {
            return new ScriptTask
            {
                Command = "SetMarkup",
                Options = setMarkupOptions
            };
        }

        public static QTask SetColumnData(SetColumnDataOptions setColumnDataOptions)
        {
            return new ScriptTask
            {
                Command = "SetColumnData",
                Options = setColumnDataOptions
            };
        }

        /// <summary>
        /// The method name and the command differ: callers call GetUseName, while the task carries
        /// the literal GetUserName, which matches the SetUserName command below.
        /// </summary>
        public static QTask GetUseName()
        {
            return new ScriptTask
            {
                Command = "GetUserName",
                Options = new OperationOptions()
            };
        }

        /// <summary>
        /// Pairs by name with GetUseName. Only this factory takes options, since the value to set
        /// has to travel in the options object.
        /// </summary>
        public static QTask SetUserName(SetUserNameOptions setUserNameOptions)
        {
            return new ScriptTask
            {
                Command = "SetUserName",
                Options = setUserNameOptions
            };
        }

        /// <summary>
        /// Unflatten and Flatten each take their own options type, so settings for one cannot be
        /// passed to the other by mistake at compile time.
        /// </summary>
        public static QTask Unflatten(UnflattenOptions unflattenOptions)
        {
            return new ScriptTask
            {
                Command = "Unflatten",
                Options = unflattenOptions
            };
        }

        public static QTask Flatten(FlattenOptions flattenOptions)
        {
            return new ScriptTask
            {
                Command = "Flatten",
                Options = flattenOptions
            };
        }

        /// <summary>
        /// Whatever page ranges or output settings the options object holds are handed on unchanged
        /// with the PageExtract command.
        /// </summary>
        public static QTask PageExtract(PageExtractOptions pageExtractOptions)
        {
            return new ScriptTask
            {
                Command = "PageExtract",
                Options = pageExtractOptions
            };
        }

        public static QTask Repair(RepairOptions repairOptions)
        {
            return new ScriptTask
            {
                Command = "Repair",
                Options = repairOptions
            };
        }

        public static QTask RotatePage(RotatePageOptions rotatePageOptions)
        {
            return new ScriptTask
            {
                Command = "RotatePage",
                Options = rotatePageOptions
            };
        }

        /// <summary>
        /// Takes no argument, so this task carries no page selection and gets only an empty base
        /// options object.
        /// </summary>
        public static QTask ReversePages()
        {
            return new ScriptTask
            {
                Command = "ReversePages",
                Options = new OperationOptions()
            };
        }

        /// <summary>
        /// From here on, several factories name their parameter just options; the behaviour is the
        /// same as for the more fully named ones above.
        /// </summary>
        public static QTask GetPageRotation(GetPageRotationOptions options)
        {
            return new ScriptTask
            {
                Command = "GetPageRotation",
                Options = options
            };
        }

        public static QTask GetFileProperty(GetFilePropertyOptions options)
        {
            return new ScriptTask
            {
                Command = "GetFileProperty",
                Options = options
            };
        }

        public static QTask SetFileProperty(SetFilePropertyOptions options)
        {
            return new ScriptTask
            {
                Command = "SetFileProperty",
                Options = options
            };
        }

        /// <summary>
        /// Parameterless like PageCount; it has no filter to pass, so Options is a fresh base
        /// object.
        /// </summary>
        public static QTask GetFilePropertyList()
        {
            return new ScriptTask
            {
                Command = "GetFilePropertyList",
                Options = new OperationOptions()
            };
        }

        public static QTask SplitPages(SplitPagesOptions splitPagesOptions)
        {
            return new ScriptTask
            {
                Command = "SplitPages",
                Options = splitPagesOptions
            };
        }

        public static QTask InsertPages(InsertPagesOptions insertPagesOptions)
        {
            return new ScriptTask
            {
                Command = "InsertPages",
                Options = insertPagesOptions
            };
        }

        /// <summary>
        /// The parameter type CreateThumbnailOptions is singular while the command CreateThumbnails
        /// is plural. The command literal, not the type name, is what the task carries.
        /// </summary>
        public static QTask CreateThumbnails(CreateThumbnailOptions createThumbnailOptions)
        {
            return new ScriptTask
            {
                Command = "CreateThumbnails",
                Options = createThumbnailOptions
            };
        }

        /// <summary>
        /// A separate command from CreateThumbnails with its own options type, even though the two
        /// names differ only by Markup.
        /// </summary>
        public static QTask CreateMarkupThumbnails(CreateMarkupThumbnailOptions createMarkupThumbnailOptions)
        {
            return new ScriptTask
            {
                Command = "CreateMarkupThumbnails",
                Options = createMarkupThumbnailOptions
            };
        }

        /// <summary>
        /// SaveAsPDFA and CreatePDFAReport are separate commands, and building one does not build
        /// or imply the other.
        /// </summary>
        public static QTask SaveAsPDFA(SaveAsPDFAOptions saveAsPDFAOptions)
        {
            return new ScriptTask
            {
                Command = "SaveAsPDFA",
                Options = saveAsPDFAOptions
            };
        }

        public static QTask SetOpenPassword(SetOpenPasswordOptions setOpenPasswordOptions)
        {
            return new ScriptTask
            {
                Command = "SetOpenPassword",
                Options = setOpenPasswordOptions
            };
        }

        public static QTask CreatePDFAReport(CreatePDFAReportOptions createPDFAReportOptions)
        {
            return new ScriptTask
            {
                Command = "CreatePDFAReport",
                Options = createPDFAReportOptions
            };
        }

        public static QTask ProcessColors(ProcessColorsOptions processColorsOptions)
        {
            return new ScriptTask
            {
                Command = "ProcessColors",
                Options = processColorsOptions
            };
        }

        /// <summary>
        /// ColumnsExport and ColumnsImport each take their own options type, and the direction of
        /// the transfer is set only by which command is chosen.
        /// </summary>
        public static QTask ColumnsExport(ColumnsExportOptions columnsExportOptions)
        {
            return new ScriptTask
            {
                Command = "ColumnsExport",
                Options = columnsExportOptions
            };
        }

        public static QTask ColumnsImport(ColumnsImportOptions columnsImportOptions)
        {
            return new ScriptTask
            {
                Command = "ColumnsImport",
                Options = columnsImportOptions
            };
        }

        public static QTask DeleteFile(DeleteFileOptions deleteFileOptions)
        {
            return new ScriptTask
            {
                Command = "DeleteFile",
                Options = deleteFileOptions
            };
        }

        public static QTask ExportFormData(ExportFormDataOptions exportFormOptions)
        {
            return new ScriptTask
            {
                Command = "ExportFormData",
                Options = exportFormOptions
            };
        }

        public static QTask ImportFormData(ImportFormDataOptions importFormOptions)
        {
            return new ScriptTask
            {
                Command = "ImportFormData",
                Options = importFormOptions
            };
        }

        /// <summary>
        /// Open and New build independent tasks; this class does not require either one to be built
        /// before any other task.
        /// </summary>
        public static QTask Open(OpenOptions openOptions)
        {
            return new ScriptTask
            {
                Command = "Open",
                Options = openOptions
            };
        }

        public static QTask ExportMarkups(ExportMarkupsOptions exportMarkupsOptions)
        {
            return new ScriptTask
            {
                Command = "ExportMarkups",
                Options = exportMarkupsOptions
            };
        }

        public static QTask ImportMarkups(ImportMarkupsOptions importMarkupsOptions)
        {
            return new ScriptTask
            {
                Command = "ImportMarkups",
                Options = importMarkupsOptions
            };
        }

        public static QTask New(NewOptions newOptions)
        {
            return new ScriptTask
            {
                Command = "New",
                Options = newOptions
            };
        }

        public static QTask EmbedJavascript(EmbedJavascriptOptions options)
        {
            return new ScriptTask
            {
                Command = "EmbedJavascript",
                Options = options
            };
        }

        public static QTask ReduceFileSize(ReduceFileSizeOptions options)
        {
            return new ScriptTask
            {
                Command = "ReduceFileSize",
                Options = options
            };
        }

        public static QTask SetPDFSecurity(SetPDFSecurityOptions options)
        {
            return new ScriptTask
            {
                Command = "SetPDFSecurity",
                Options = options
            };
        }

        /// <summary>
        /// Like every other factory, this only records the command and options; it does not open or
        /// read any file while the task is being built.
        /// </summary>
        public static QTask RunScriptFile(RunScriptFileOptions options)
        {
            return new ScriptTask
            {
                Command = "RunScriptFile",
                Options = options
            };
        }

        public static QTask ReplacePages(ReplacePagesOptions options)
        {
            return new ScriptTask
            {
                Command = "ReplacePages",
                Options = options
            };
        }

        public static QTask CombineFiles(CombineFilesOptions options)
        {
            return new ScriptTask
            {
                Command = "CombineFiles",
                Options = options
            };
        }

        /// <summary>
        /// The parameter type ApplyHeaderAndFooterOptions is singular, while the command
        /// ApplyHeadersAndFooters is plural, and only the command text goes into the task.
        /// </summary>
        public static QTask ApplyHeadersAndFooters(ApplyHeaderAndFooterOptions options)
        {
            return new ScriptTask
            {
                Command = "ApplyHeadersAndFooters",
                Options = options
            };
        }

        public static QTask BalancePages(BalancePagesOptions options)
        {
            return new ScriptTask
            {
                Command = "BalancePages",
                Options = options
            };
        }

        public static QTask ConvertImagesToPDF(ConvertImagesToPDFOptions options)
        {
            return new ScriptTask
            {
                Command = "ConvertImagesToPDF",
                Options = options
            };
        }

        /// <summary>
        /// The last factory follows the same pattern: one new task, a fixed command and the
        /// caller's options stored without checks.
        /// </summary>
        public static QTask MergeFormDataToFile(MergeFormDataToFileOptions options)
        {
            return new ScriptTask
            {
                Command = "MergeFormDataToFile",
                Options = options
            };
        }
    }
}
