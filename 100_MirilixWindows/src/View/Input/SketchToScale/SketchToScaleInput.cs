using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Controls.MeasureInput;
using TextRenderer = System.Windows.Forms.TextRenderer;

namespace Mirilix.Windows.View.Input.SketchToScale
{
   /// <summary>
   /// One field of the sketch-to-scale widget: the number box with its unit shown after it. Tab
   /// and Shift+Tab move to the next and previous field; a unit typed after the number becomes
   /// the field's unit.
   /// </summary>
   public class SketchToScaleInput : UserControl
   {
      private const int TEXT_PADDING = 8;

      private readonly Label m_lblUnit;
      private SketchToScaleInput m_oNext;
      private SketchToScaleInput m_oPrev;
      private bool m_bUserInput;

      /// <summary>
      /// Called when a unit other than the shown one was typed: (unit, horizontal, value) gives
      /// the value to show in it.
      /// </summary>
      public Func<MeasureUnit, bool, float, float> UnitChanged = null;

      /// <summary>
      /// Called with the field when its text or unit changed, so its owner can fit it; the flag
      /// tells whether the unit changed.
      /// </summary>
      public Action<SketchToScaleInput, bool> SizeToContent = null;

      /// <summary>
      /// When set, each valid keystroke updates the interaction at once instead of on Enter or Tab.
      /// </summary>
      public bool UpdateAsUserTypes { get; set; }

      public string Key { get; set; }

      public SketchToScaleNumberBox NumberBox { get; private set; }

      public SketchToScaleInput()
      {
         NumberBox = new SketchToScaleNumberBox();
         NumberBox.BorderStyle = BorderStyle.None;
         NumberBox.BeginUserInput = () => { m_bUserInput = true; };
         NumberBox.EndUserInput = NumberBox_EndUserInput;
         NumberBox.TextChanged += NumberBox_TextChanged;

         m_lblUnit = new Label();
         m_lblUnit.AutoSize = false;
         m_lblUnit.TextAlign = ContentAlignment.MiddleLeft;

         Controls.Add(NumberBox);
         Controls.Add(m_lblUnit);
      }

      public override string Text
      {
         get { return NumberBox.Text; }
         set { NumberBox.Text = value; }
      }

      public SketchToScaleInput Next
      {
         get { return m_oNext; }
         set
         {
            m_oNext = value;
            NumberBox.Next = value == null ? null : (Func<bool>)(() => { value.Activate(); return true; });
         }
      }

      public SketchToScaleInput Prev
      {
         get { return m_oPrev; }
         set
         {
            m_oPrev = value;
            NumberBox.Prev = value == null ? null : (Func<bool>)(() => { value.Activate(); return true; });
         }
      }

      public void SetVisible(bool pVisible)
      {
         Visible = pVisible;
         NumberBox.SetVisible(pVisible);
      }

      /// <summary>
      /// Focuses the number box with its text selected, so typing replaces it.
      /// </summary>
      public void Activate()
      {
         RefreshUnit();
         NumberBox.Focus();
         NumberBox.SelectAll();
      }

      /// <summary>
      /// Widens the field to its text and unit, never below the given width.
      /// </summary>
      public void SizeToFitContent(int pMinimumWidth, bool pUnitChanged)
      {
         if (pUnitChanged)
         {
            RefreshUnit();
         }

         int textWidth = TextRenderer.MeasureText(NumberBox.Text ?? string.Empty, NumberBox.Font).Width + TEXT_PADDING;
         int unitWidth = TextRenderer.MeasureText(m_lblUnit.Text ?? string.Empty, m_lblUnit.Font).Width;
         Width = Math.Max(pMinimumWidth, textWidth + unitWidth);
         LayoutFields();
      }

      private void RefreshUnit()
      {
         if (NumberBox.Interaction != null)
         {
            m_lblUnit.Text = NumberBox.UnitDecoration;
         }
      }

      private void LayoutFields()
      {
         int unitWidth = TextRenderer.MeasureText(m_lblUnit.Text ?? string.Empty, m_lblUnit.Font).Width;
         int boxWidth = Math.Max(0, ClientSize.Width - unitWidth);
         NumberBox.SetBounds(0, Math.Max(0, (ClientSize.Height - NumberBox.Height) / 2), boxWidth, NumberBox.Height);
         m_lblUnit.SetBounds(boxWidth, 0, unitWidth, ClientSize.Height);
      }

      protected override void OnResize(EventArgs e)
      {
         base.OnResize(e);
         LayoutFields();
      }

      private void NumberBox_TextChanged(object sender, EventArgs e)
      {
         RefreshUnit();
         if (UpdateAsUserTypes && m_bUserInput && NumberBox.Interaction != null && NumberBox.ApplyText())
         {
            NumberBox.Interaction.HandleStateChanged();
         }
         if (SizeToContent != null) SizeToContent(this, false);
      }

      /// <summary>
      /// A length typed with another unit than the shown one makes that unit the field's unit.
      /// </summary>
      private void NumberBox_EndUserInput()
      {
         m_bUserInput = false;
         if (IsDisposed || NumberBox.Interaction == null)
         {
            return;
         }

         bool unitChanged = false;
         MeasureUnit unit = NumberBox.Unit;
         if (unit != null && NumberBox.ValueType == ScaleValueType.Length && UnitChanged != null &&
             unit.ToString() != NumberBox.UnitDecoration)
         {
            NumberBox.NumericValue = UnitChanged(unit, NumberBox.Horizontal, NumberBox.NumericValue);
            unitChanged = true;
         }
         if (SizeToContent != null) SizeToContent(this, unitChanged);
      }
   }
}
