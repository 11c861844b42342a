/*
 * A text box for typed sketch-to-scale values that passes keystrokes and focus changes on to an
 * IMeasureInputInteraction and to hooks its owner sets. Enter, Tab and losing focus each parse the
 * text through ValidateText. On success the interaction is told the state changed, and Enter also
 * commits the state when the dirty flag is set, or completes the input when it is not. Accepted
 * keystrokes set the dirty flag and call BeginUserInput, while Enter and focus loss call
 * EndUserInput. The parser in _parser and the value in _value are rebuilt together whenever the
 * units or foot-and-inch mode change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Controls.MeasureInput;

namespace Mirilix.Windows.View.Input.SketchToScale
{
   public class SketchToScaleNumberBox : NumberBox
   {
      /// <summary>
      /// Each hook is optional: when it is null, the step that would call it is skipped.
      /// GetDirtyFlag is the exception, because without it the box counts as dirty.
      /// </summary>
      public Func<bool> Next = null;
      public Func<bool> Prev = null;
      public Func<string, float, bool> IsValidState = null;
      public Action<bool> SetDirtyFlag = null;
      public Func<bool> GetDirtyFlag = null;
      public Action BeginUserInput = null;
      public Action EndUserInput = null;

      public IMeasureInputInteraction Interaction { get; set; }
      public ScaleValueType ValueType { get; set; }

      /// <summary>
      /// Interaction stays unset here, so it must be assigned before the box gets any key or focus
      /// event, since those handlers call it directly.
      /// </summary>
      public SketchToScaleNumberBox()
      {
         LostFocus += SketchToScaleNumberBox_LostFocus;
      }

      public SketchToScaleNumberBox(IMeasureInputInteraction interaction)
      {
         Interaction = interaction;
         ValueType = ScaleValueType.Length;

         LostFocus += SketchToScaleNumberBox_LostFocus;
      }

      public bool IsFootAndInch
      {
         get
         {
            return _parser.IsFootAndInch;
         }
         set
         {
            // The held value is rebuilt in the new form and carries over the current number.
            _parser.IsFootAndInch = value;

            float f = Value.NumericValue;
            if(value)
            {
               _value = new FootAndInchValue(f, DecimalPrecision);
            }
            else
            {
               _value = new DecimalValue(f, DecimalPrecision);
            }
         }
      }
      public string Key { get; set; }

      /// <summary>
      /// The unit typed after the number, or null when none was.
      /// </summary>
      public MeasureUnit Unit
      {
         get { return _value.Unit; }
      }

      /// <summary>
      /// The units a value may be typed in, their names after the number; with pKeepValue the
      /// number shown stays, otherwise the box starts again from zero.
      /// </summary>
      public void SetUnits(List<MeasureUnit> pUnits, bool pKeepValue)
      {
         // The number and foot-and-inch mode are read first because the new parser and its default
         // value replace both.
         float value = NumericValue;
         bool isFootAndInch = IsFootAndInch;
         _parser = new MeasureParser(pUnits, DecimalPrecision);
         _parser.IsFootAndInch = isFootAndInch;
         _value = _parser.DefaultValue;
         NumericValue = pKeepValue ? value : 0.0f;
      }

      /// <summary>
      /// Takes the text as the value when it parses.
      /// </summary>
      public bool ApplyText()
      {
         return ValidateText(Text);
      }

      public virtual void SetVisible(bool pVisible)
      {
         Visible = pVisible;
         if(LabelCtrl != null)
         {
            LabelCtrl.Visible = pVisible;
         }
      }
      public string UnitDecoration
      {
         // A length box shows the interaction's distance unit for its direction, and any other
         // type shows a degree sign.
         get { return ((ValueType == ScaleValueType.Length) ? Interaction.GetDistanceUnit(Horizontal) : "°"); }
      }

      private bool DirtyFlag
      {
         // With no getter hooked up the box counts as dirty, so Enter then commits instead of only
         // completing.
         get { return GetDirtyFlag == null || GetDirtyFlag(); }
         set { if(SetDirtyFlag != null) { SetDirtyFlag(value); } }
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
         // Ctrl+Z goes to the interaction's undo and is not passed to the base box.
         if(e.KeyCode == Keys.Z && e.Modifiers == Keys.Control)
         {
            Interaction.DoUndo();
            return;
         }

         // While the mouse is in use, Shift belongs to the interaction and is kept from the box.
         // Escape and Control are forwarded but still reach the base handler.
         if(Interaction.IsUsingMouse && e.KeyCode == Keys.ShiftKey)
         {
            Interaction.HandleSpecialKeyDown(e.KeyCode);
            return;
         }

         if(e.KeyCode == Keys.Escape || e.KeyCode == Keys.ControlKey)
         {
            Interaction.HandleSpecialKeyDown(e.KeyCode);
         }
         base.OnKeyDown(e);
      }

      protected override void OnKeyUp(KeyEventArgs e)
      {
         // This mirrors OnKeyDown so the interaction sees the matching key-up for Shift, Escape
         // and Control.
         if(Interaction.IsUsingMouse && e.KeyCode == Keys.ShiftKey)
         {
            Interaction.HandleSpecialKeyUp(e.KeyCode);
            return;
         }

         if(e.KeyCode == Keys.Escape || e.KeyCode == Keys.ControlKey)
         {
            Interaction.HandleSpecialKeyUp(e.KeyCode);
         }
         base.OnKeyUp(e);
      }

      protected override void OnKeyPress(KeyPressEventArgs e)
      {
         // Printable characters the box does not accept are swallowed, and 'c' among them ends the
         // input through HandleComplete.
         if(!Char.IsControl(e.KeyChar) && !IsLegalKey(e.KeyChar))
         {
            if(e.KeyChar == 'c')
            {
               Interaction.HandleComplete();
            }
            e.Handled = true;
            return;
         }

         if(e.KeyChar == (char)Keys.Return || e.KeyChar == (char)Keys.Enter)
         {
            // Text that fails to parse does not stop here but falls through to the keystroke check
            // below.
            if(ValidateText(Text))
            {
               Interaction.HandleStateChanged();
               // A set dirty flag means a typed value is waiting, so it is committed; otherwise
               // Enter just finishes the input.
               if(DirtyFlag)
               {
                  Interaction.HandleStateCommitted(true);
               }
               else
               {
                  Interaction.HandleComplete();
               }
               if(EndUserInput != null) EndUserInput();

               // The flag is cleared after the commit, so a second Enter without new typing
               // completes instead.
               DirtyFlag = false;
               e.Handled = true;
               return;
            }
         }

         // This builds the text as it would read after this key, which is then checked with
         // saveValue false. Delete and Backspace skip that check, so any deletion is let through.
         var text = GetTextWithKeystrokeApplied(SelectionStart, SelectionLength, e.KeyChar);

         if(_lastKeyPressed != Keys.Delete &&
            _lastKeyPressed != Keys.Back &&
            !base.ValidateText(text, false))
         {
            if(e.KeyChar == 'c')
            {
               Interaction.HandleComplete();
            }
            e.Handled = true;
            return;
         }

         // This runs for every accepted keystroke, so BeginUserInput is called once per key, not
         // once per edit.
         DirtyFlag = true;
         if(BeginUserInput != null) BeginUserInput();

      }

      private void SketchToScaleNumberBox_LostFocus(object sender, EventArgs e)
      {
         // Once the interaction is complete, a focus loss no longer applies the text, but
         // EndUserInput is still called.
         if(!Interaction.IsComplete && ValidateText(Text))
         {
            Interaction.HandleStateChanged();
         }

         if(EndUserInput != null) EndUserInput();
      }

      protected override bool ValidateText(string str, bool saveValue = true)
      {
         // A value the owner's IsValidState rejects only flashes an error; the parse result is
         // returned unchanged.
         bool valid = base.ValidateText(str, saveValue);

         if(valid)
         {
            if(IsValidState != null && !IsValidState(Key, NumericValue))
            {
               FlashError();
            }
         }

         return valid;
      }

      protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
      {
         // Returning true consumes Tab; invalid text consumes it so focus stays where it is.
         if(keyData == Keys.Tab || keyData == (Keys.Tab | Keys.Shift))
         {
            bool valid = ValidateText(Text);
            if(!valid) return true;

            Interaction.HandleStateChanged();

            // Shift+Tab moves to Prev and plain Tab to Next. When that hook is null, the valid
            // result, true, is returned, so Tab is consumed anyway.
            var n = (keyData & Keys.Shift) != Keys.Shift ? Next : Prev;

            if(n != null)
            {
               valid = n();
            }
            return valid;
         }

         return base.ProcessCmdKey(ref msg, keyData);
      }
   }
}
