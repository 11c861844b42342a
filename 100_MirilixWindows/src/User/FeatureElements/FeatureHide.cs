using System;
using System.Collections.Generic;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Framework.View;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.User.FeatureElements
{
    /// <summary>
    /// The Hide command: sets the hidden flag of the selected markups, in one undo step, and
    /// clears the selection. It can run only while markups are selected.
    /// </summary>
    internal class FeatureHide
    {
        private readonly Revu _revu;

        public FeatureHide(Revu pRevu)
        {
            _revu = pRevu;
        }

        public bool CanExecute()
        {
            DocumentContext dc = _revu.ActiveDocumentContext;
            return dc != null && dc.ActiveAnnotations.Count > 0;
        }

        public void Execute(object sender, EventArgs e)
        {
            DocumentContext dc = _revu.ActiveDocumentContext;
            if (dc == null || dc.ActiveAnnotations.Count == 0)
            {
                return;
            }

            // The selection is copied because it is cleared once the markups are hidden.
            List<Annotation> annotations = new List<Annotation>(dc.ActiveAnnotations);
            _revu.BatchAnnotationManager.Begin(dc.Document, CoreLoc.Translated.StrFeatureHide, dc.GetPagePosition());
            try
            {
                foreach (Annotation annotation in annotations)
                {
                    annotation.Edit();
                    annotation.HiddenFlag = true;
                    annotation.Rebuild();
                }
            }
            finally
            {
                dc.ActiveAnnotations.Clear();
                _revu.BatchAnnotationManager.End(dc.Document);
                _revu.DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.Annotations);
            }
            dc.ActiveAnnotation = null;
        }
    }
}
