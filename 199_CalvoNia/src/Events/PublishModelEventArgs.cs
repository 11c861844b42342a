/*
 * Bundles the details of one publish request: project, model, disciplines, sheets, access mode,
 * upload type and local directory. The constructor sets every property. Only UploadType and
 * LocalDirectory keep public setters, so those two alone can change after construction. Both lists
 * are stored as the references passed in.
 */
using CalvoNia.Sheet;
using System.Collections.Generic;

namespace CalvoNia.Events
{
    public class PublishModelEventArgs
    {
        /// <summary>
        /// The constructor assigns in a different order than its parameters, but each argument goes
        /// to its matching property.
        /// </summary>
        public PublishModelEventArgs(string projectId, string projectName, string modelId, string modelName, List<string> disciplines, int dbAccessMode, List<Sheet.Sheet> sheets, UploadType uploadType, string localDirectory)
        {
            SelectedProjectId = projectId;
            SelectedProjectName = projectName;
            ModelId = modelId;
            DbAccessMode = dbAccessMode;
            Sheets = sheets;
            ModelName = modelName;
            Disciplines = disciplines;
            UploadType = uploadType;
            LocalDirectory = localDirectory;
        }

        public string SelectedProjectId { get; private set; }
        public string SelectedProjectName { get; private set; }
        public string ModelId { get; private set; }

        public int DbAccessMode { get; private set; }
        public List<Sheet.Sheet> Sheets { get; private set; }

        public string ModelName { get; private set; }
        public List<string> Disciplines { get; private set; }
        public UploadType UploadType { get; set; }

        public string LocalDirectory { get; set; }
    }
}
