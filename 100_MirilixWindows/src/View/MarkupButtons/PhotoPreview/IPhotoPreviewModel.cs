/*
 * Model behind the photo preview: creates its buttons, exposes document context and annotation
 * markup, tracks an active index, supplies display, number and date strings, and reports
 * editability and close.
 */
using System.Collections.Generic;
using Mirilix.Core.Application;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using Mirilix.Core.Entitlement;
using Mirilix.Types.Core.Enums;
using System;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview {
  public interface IPhotoPreviewModel {
    List<PhotoPreviewButton> CreateButtons();
    DocumentContext DocumentContext { get; }
    AnnotationMarkup AnnotationMarkup { get; }
    void RefreshDisplay();
    int ActiveIndex { get; set; }
    String GetDisplayString();
    String GetNumberString();
    String GetDateString();
    Boolean CanEdit();
    void OnClose();
  }
}
