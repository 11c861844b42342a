/*
 * Interaction mode that adds text markup of a type set in the constructor over the selected text.
 * Once text is selected, CommandManager.AddTextMarkups creates the markup and gets the default
 * annotation, or null when that isn't text markup. BuildTempAnnotation makes sure the default
 * annotation matches the markup type, and replaces it when it doesn't.
 */
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Redline.Properties;
using Mirilix.Redline.View.Input.Select;
using System;
using System.Drawing;

namespace Mirilix.Redline.View.Input.Add
{
  public class AddTextMarkup : SelectText, IAddAnnotation
  {
    private AnnotationTypeEnu m_eAnnotationType;

    public AddTextMarkup(Redline pRedline, AnnotationTypeEnu pAnnotationType)
        : base(pRedline)
    {
      m_eAnnotationType = pAnnotationType;
    }

    public override String Message
    {
      get
      {
        // Underline has no message of its own and uses the base message.
        switch (m_eAnnotationType)
        {
          case AnnotationTypeEnu.Highlight:
            return Resources.AddMarkupHighlight;
          case AnnotationTypeEnu.Squiggly:
            return Resources.AddMarkupSquiggly;
          case AnnotationTypeEnu.StrikeOut:
            return Resources.AddMarkupStrikeOut;
          default:
            return base.Message;
        }
      }
    }

    internal override Boolean IsCursorSupported
    {
      get
      {
        return false;
      }
    }

    public override Boolean AllowAnnotationSelection
    {
      get
      {
        return false;
      }
    }

    protected override Boolean RefreshAfterDoubleClick
    {
      get
      {
        return false;
      }
    }

    protected override void OnSelectText(System.Collections.Generic.List<RectangleF> pSelectedText)
    {
      AnnotationTextMarkup oMarkup = m_oRedline.DefaultAnnotation as AnnotationTextMarkup;

      m_oRedline.CommandManager.AddTextMarkups(
        m_eAnnotationType,
        oMarkup,
        PreferenceKeg.CopyTextIntoTextMarkups,
        true,
        true);
    }

    public void BuildTempAnnotation()
    {
      // Keeps a default annotation that already matches: Underline and Squiggly both need an
      // AnnotationUnderline, told apart by plain or wavy mode. Highlight and other types have no
      // check, so a new default is always built for them.
      switch (m_eAnnotationType)
      {
        case AnnotationTypeEnu.Underline:
          if (m_oRedline.DefaultAnnotation is AnnotationUnderline &&
            (m_oRedline.DefaultAnnotation as AnnotationUnderline).Mode == AnnotationUnderline.UnderlineModeEnum.PlainUnderline)
            return;
          break;
        case AnnotationTypeEnu.Squiggly:
          if (m_oRedline.DefaultAnnotation is AnnotationUnderline &&
            (m_oRedline.DefaultAnnotation as AnnotationUnderline).Mode == AnnotationUnderline.UnderlineModeEnum.WavyUnderline)
            return;
          break;
        case AnnotationTypeEnu.StrikeOut:
          if (m_oRedline.DefaultAnnotation is AnnotationStrikeOut)
            return;
          break;
      }

      AnnotationTextMarkup oMarkup = m_oRedline.ActivePage.AddAnnotation(m_eAnnotationType) as AnnotationTextMarkup;
      m_oRedline.AddDefaultAnnotation(oMarkup);
      // Sets the new markup's color from its DefaultColor and its subject before rebuilding.
      oMarkup.Color = oMarkup.DefaultColor;
      oMarkup.SetSubject();

      m_oRedline.DefaultAnnotation.Rebuild();
    }
  }
}
