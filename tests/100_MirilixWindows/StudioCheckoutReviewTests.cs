extern alias revu100;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Mirilix.Studio.Client;
using revu100::Mirilix.Windows.Tabs.Studio.Dialogs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The project tree's checkout review (Dialogs.DialogCheckoutReview): it walks the folder and
    // its subfolders and lists only the files that are not available, each with who holds it.
    public class StudioCheckoutReviewTests
    {
        [Fact]
        public void Only_files_not_available_in_the_folder_tree_are_listed_with_their_holder()
        {
            var files = new Dictionary<int, IStudioProjectFile>
            {
                { 10, File("free.pdf", "/A", ProjectFileState.Available, null, null) },
                { 20, File("plan.pdf", "/A/B", ProjectFileState.CheckedOut, "ann@example.com", null) },
                { 21, File("notes.pdf", "/A/B", ProjectFileState.InSession, "bob@example.com", "Review") },
            };
            var folders = new Dictionary<int, IStudioProjectFolder>
            {
                { 1, Folder(new[] { 10 }, new[] { 2 }) },
                { 2, Folder(new[] { 20, 21 }, new int[0]) },
            };
            var context = (IProjectContext)new Fake(typeof(IProjectContext), new Dictionary<string, Func<object[], object>>
            {
                { "LoadProjectFolderByID", a => folders[(int)a[0]] },
                { "LoadProjectFileByID", a => files[(int)a[0]] },
            }).GetTransparentProxy();

            using (var dialog = new DialogCheckoutReview(context, 1))
            {
                var list = (ListView)dialog.Controls.Find("listViewFiles", true).Single();
                var rows = list.Items.Cast<ListViewItem>()
                    .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)))
                    .OrderBy(r => r)
                    .ToArray();

                Assert.Equal(new[] { "notes.pdf|/A/B|Review", "plan.pdf|/A/B|ann@example.com" }, rows);
            }
        }

        private static IStudioProjectFile File(string pName, string pPath, ProjectFileState pState, string pLockOwner, string pSessionName)
        {
            return (IStudioProjectFile)new Fake(typeof(IStudioProjectFile), new Dictionary<string, Func<object[], object>>
            {
                { "get_Name", a => pName },
                { "get_Path", a => pPath },
                { "get_State", a => pState },
                { "get_LockOwner", a => pLockOwner },
                { "get_SessionName", a => pSessionName },
            }).GetTransparentProxy();
        }

        private static IStudioProjectFolder Folder(int[] pFileIds, int[] pFolderIds)
        {
            return (IStudioProjectFolder)new Fake(typeof(IStudioProjectFolder), new Dictionary<string, Func<object[], object>>
            {
                { "get_FileIds", a => new HashSet<int>(pFileIds) },
                { "get_FolderIds", a => new HashSet<int>(pFolderIds) },
            }).GetTransparentProxy();
        }

        // Answers the members it is given and every other one with the default of its return type.
        private class Fake : RealProxy
        {
            private readonly Dictionary<string, Func<object[], object>> m_oAnswers;

            public Fake(Type pType, Dictionary<string, Func<object[], object>> pAnswers) : base(pType)
            {
                m_oAnswers = pAnswers;
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                object result;
                Func<object[], object> answer;
                if (m_oAnswers.TryGetValue(call.MethodName, out answer))
                {
                    result = answer(call.Args);
                }
                else
                {
                    Type returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                    result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
