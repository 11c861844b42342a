extern alias revu100;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Tests.CollabClient;
using Xunit;
using IProjectFile = revu100::Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectFile;
using ProjectFileFilterFactory = revu100::Mirilix.Windows.Tabs.Studio.Models.ProjectFileFilterFactory;
using Resources = revu100::Mirilix.Windows.Properties.Resources;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The open dialog of the replace-file prompt (ActiveReplaceFileTransition) takes the filter that
    /// the project file's type gives: a known type its own, another type "*.ext" and all files.
    /// </summary>
    public class ProjectFileFilterTests
    {
        private static string Filter(string pName)
        {
            var file = ServiceFake<IProjectFile>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>> { { "get_Name", args => pName } });
            return new ProjectFileFilterFactory(file).GetFilter();
        }

        [Fact]
        public void The_replace_prompts_open_dialog_takes_the_filter_of_the_project_files_type()
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = Filter("Plan.PDF");
                Assert.Equal(Resources.StrFilterPDF, dialog.Filter);
                dialog.Filter = Filter("Site.dwg");
                Assert.Equal(Resources.StrProjectFiles + "|*.dwg|" + Resources.StrAllFiles, dialog.Filter);
            }
        }
    }
}
