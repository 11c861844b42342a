/*
 * Session record row for markup activity. Its icon is chosen from the chat entry's IconType text:
 * a few fixed keywords map to theme images, and any other text is parsed as an annotation type
 * name. It is never drawn grayed out. Activating it runs the chat-selected command with its chat
 * entry. A helper reports whether a list of annotations can all be shown through one shared 3D
 * view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Core.Application.ViewModels.Studio;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  public class RecordItemMarkups : ARecordItem
  {
    public override Bitmap Image => GetImage();

    public override bool GrayedOut => false;

    public RecordItemMarkups(StudioSessionChat chatEntry, StudioSessionViewModel viewModel)
      : base(chatEntry, viewModel)
    {
    }

    /// <summary>
    /// Empty, missing or "FailedToParse" IconType returns the delete image. The named keywords come
    /// next, and only then is the text parsed as an AnnotationTypeEnu name.
    /// </summary>
    private Bitmap GetImage()
    {
      if ( string.IsNullOrEmpty(_chat.IconType) || _chat.IconType == "FailedToParse" )
        return BBTheme.Theme.Images.Delete;
      if ( _chat.IconType == "Status" )
        return BBTheme.Theme.Images.Status;
      if ( _chat.IconType == "MultipleMarkups" )
        return BBTheme.Theme.Images.MultipleMarkups;
      if ( _chat.IconType == "Group" )
        return BBTheme.Theme.Images.MarkupGroup;
      if ( _chat.IconType == "Cloud9" )
        return BBTheme.Theme.Images.CloudPlus;
      try
      {
        // Enum.Parse is case-sensitive here. It throws for text that is not an enum member name or
        // number, and that case is handled below.
        return AnnotationImages.GetImage((AnnotationTypeEnu) Enum.Parse(typeof (AnnotationTypeEnu), _chat.IconType));
      }
      catch ( Exception )
      {
        // Any parse or image lookup failure falls back to the gray delete resource, so the row
        // always has an icon.
        return Resources.delete_gray;
      }
    }

    public override void Activate()
    {
      _viewModel.ChatSelectedCommand.Execute(_chat);
    }

    /// <summary>
    /// Returns true only if the list is non-empty and every item is an AnnotationMarkup. The first
    /// markup must have a non-null View3D and Annotation3D, and every later markup's View3D must
    /// not differ from it. The Annotation3D comes from the first markup alone. The out values may
    /// stay set when the result is false. An empty or null list gives false.
    /// </summary>
    public bool CanJumpToMarkupsInAnnotation3DView(List<Annotation> pAnnotations, out Annotation3D pAnnotation3D, out View3D pView3D)
    {
      pView3D = null;
      pAnnotation3D = null;
      if ( pAnnotations == null )
        return false;
      foreach( Annotation annotation in pAnnotations )
      {
        AnnotationMarkup annotationMarkup = annotation as AnnotationMarkup;
        if ( annotationMarkup == null )
          return false;
        if ( pView3D == null )
        {
          pView3D = annotationMarkup.View3D;
          pAnnotation3D = annotationMarkup.Annotation3D;
          if ( pView3D == null )
            return false;
        }
        else
        {
          if ( pView3D != annotationMarkup.View3D )
            return false;
        }
      }
      return pView3D != null && pAnnotation3D != null;
    }
  }
}
