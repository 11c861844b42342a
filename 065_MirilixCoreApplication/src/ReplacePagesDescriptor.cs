/*
 * Carries the inputs for a page replacement into ReplacePagesViewModel. It brings back InitError,
 * which that constructor sets when the replacement file can't be opened or forbids assembly.
 */
using Mirilix.Core.Framework.DocumentView;
using DradeZa;
using System;

namespace Mirilix.Core.Application
{
    public class ReplacePagesDescriptor
    {
        public string FileToReplaceWith { get; set; }

        public Documents Documents { get; set; }

        public Document ActiveDocument { get; set; }

        public Action<IDocumentContextCore, int, bool> PagesChangedAction { get; set; }

        public Func<Document, IDocumentContextCore> GetDocumentContextFunction { get; set; }

        public ReplacePagesViewModel.ReplacePagesErrorEnu InitError { get; set; }
    }
}
