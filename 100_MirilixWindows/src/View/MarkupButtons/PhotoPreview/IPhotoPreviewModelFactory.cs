/*
 * Creates a photo preview model bound to a view, document context, annotation markup and message
 * manager.
 */
using DradeZa.Annotations;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview {
  public interface IPhotoPreviewModelFactory {
    IPhotoPreviewModel CreatePhotoPreviewModel(IPhotoPreviewView pView, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, IShowMessage messageManager);
  }
}
