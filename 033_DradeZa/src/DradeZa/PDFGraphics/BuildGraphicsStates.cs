/*
 * Keeps a running copy of line and text graphics state values and records changes to them as
 * commands in a list that clones share. Each setter skips a value that has not changed. Otherwise
 * it raises the clone level through GSCloneType, and the plain variants also append a matching
 * command while the NoAdd variants only update the field. Clone makes a child state over the same
 * list and appends a placeholder command for it. When the child is finished, CommitClone or
 * CompleteClone writes the accumulated level into that placeholder and may append queue commands.
 * A null command list turns every append into a no-op while values still change.
 */
using System;

namespace DradeZa.PDFGraphics
{

    internal class BuildGraphicsStates
    {
        /// <summary>
        /// Accumulated level of change since construction. It starts at None and only moves upward
        /// through the GSCloneType setter, which offers no way back to None.
        /// </summary>
        private GSCloneEnum cloneType;
        /// <summary>
        /// Shared by every clone made from this state, so commands from parent and children
        /// interleave in one list. It may be null.
        /// </summary>
        private System.Collections.Generic.List<DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommand> commandList;
        /// <summary>
        /// Placeholder command created as NONE with data slot 0 holding the clone level. Clone puts
        /// it in the list at the clone point, and CommitClone later overwrites slot 0.
        /// </summary>
        private DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommand cloneCommand;
        private DradeZa.PDFGraphics.ColorSpace.AColorSpace strokeColorSpace;
        private DradeZa.PDFGraphics.ColorSpace.AColorSpace fillColorSpace;
        private float lineWidth;
        private float leading;
        private int charSpacing;
        private int wordSpacing;
        /// <summary>
        /// Stored and copied into clones but not read by any other code in this class.
        /// </summary>
        private Boolean flag;
        public BuildGraphicsStates(System.Collections.Generic.List<DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommand> pCommandList, DradeZa.PDFGraphics.ColorSpace.AColorSpace pStrokeColorSpace, DradeZa.PDFGraphics.ColorSpace.AColorSpace pFillColorSpace)
        {
            cloneType = GSCloneEnum.None;
            this.commandList = pCommandList;
            this.fillColorSpace = pFillColorSpace;
            this.strokeColorSpace = pStrokeColorSpace;
            // Starts negative. LineWidth reports the absolute value, so it reads 1, yet
            // SetLineWidth(1) still differs from the stored -1 and records a command.
            this.lineWidth = -1f;
            this.leading = 10f;
            this.charSpacing = 0;
            this.wordSpacing = 0;
            this.flag = false;
            this.cloneCommand = new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommand(DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommandEnum.NONE, new System.Object[]
			{
				GSCloneEnum.None
			});
        }
        /// <summary>
        /// Builds a child with level None and the same list and color space references, then copies
        /// the four numeric values and the flag. It appends the child's placeholder so that
        /// whatever the child records afterwards follows it in the list.
        /// </summary>
        public DradeZa.PDFGraphics.BuildGraphicsStates Clone()
        {
            DradeZa.PDFGraphics.BuildGraphicsStates clone = new BuildGraphicsStates(this.commandList, this.strokeColorSpace, this.fillColorSpace)
            {
                lineWidth = this.lineWidth,
                leading = this.leading,
                charSpacing = this.charSpacing,
                wordSpacing = this.wordSpacing,
                flag = this.flag
            };
            if (this.commandList != null)
            {
                this.commandList.Add(clone.cloneCommand);
            }
            return clone;
        }
        /// <summary>
        /// Makes the same copy as Clone but appends no placeholder, so committing the result edits
        /// a command that this method has not put in the list.
        /// </summary>
        public DradeZa.PDFGraphics.BuildGraphicsStates CloneNoAdd()
        {
            return new DradeZa.PDFGraphics.BuildGraphicsStates(this.commandList, this.strokeColorSpace, this.fillColorSpace)
            {
                lineWidth = this.lineWidth,
                leading = this.leading,
                charSpacing = this.charSpacing,
                wordSpacing = this.wordSpacing,
                flag = this.flag
            };
        }
        /// <summary>
        /// Setting merges the requested level into the current one rather than replacing it. For
        /// example, Value then Matrix gives MatrixValue, a later Value leaves MatrixValue, and a
        /// later MatrixwText gives FullwText.
        /// </summary>
        public DradeZa.PDFGraphics.GSCloneEnum GSCloneType
        {
            get
            {
                return this.cloneType;
            }
            set
            {
                // Assigning None matches no case and changes nothing.
                switch (value)
                {
                    // A Value request on a state already at Value, MatrixValue, Full or FullwText
                    // leaves it unchanged.
                    case GSCloneEnum.Value:
                        switch (this.cloneType)
                        {
                            case GSCloneEnum.None:
                                this.cloneType = GSCloneEnum.Value;
                                break;
                            case GSCloneEnum.Matrix:
                                this.cloneType = GSCloneEnum.MatrixValue;
                                break;
                            case GSCloneEnum.MatrixwText:
                                this.cloneType = GSCloneEnum.FullwText;
                                break;
                        }
                        break;
                    // Matrix only raises None or Value. Every higher level, including MatrixwText,
                    // keeps its value.
                    case GSCloneEnum.Matrix:
                        switch (this.cloneType)
                        {
                            case GSCloneEnum.None:
                                this.cloneType = GSCloneEnum.Matrix;
                                break;
                            case GSCloneEnum.Value:
                                this.cloneType = GSCloneEnum.MatrixValue;
                                break;
                        }
                        break;
                    case GSCloneEnum.MatrixValue:
                        switch (this.cloneType)
                        {
                            case GSCloneEnum.None:
                            case GSCloneEnum.Value:
                            case GSCloneEnum.Matrix:
                                this.cloneType = GSCloneEnum.MatrixValue;
                                break;
                            case GSCloneEnum.MatrixwText:
                                this.cloneType = GSCloneEnum.FullwText;
                                break;
                        }
                        break;
                    // Keeps the text marker. A state that already holds value or full changes goes
                    // to FullwText.
                    case GSCloneEnum.MatrixwText:
                        switch (this.cloneType)
                        {
                            case GSCloneEnum.None:
                            case GSCloneEnum.Matrix:
                                this.cloneType = GSCloneEnum.MatrixwText;
                                break;
                            case GSCloneEnum.Value:
                            case GSCloneEnum.MatrixValue:
                            case GSCloneEnum.Full:
                                this.cloneType = GSCloneEnum.FullwText;
                                break;
                        }
                        break;
                    case GSCloneEnum.Full:
                        switch (this.cloneType)
                        {
                            case GSCloneEnum.None:
                            case GSCloneEnum.Value:
                            case GSCloneEnum.Matrix:
                            case GSCloneEnum.MatrixValue:
                                this.cloneType = GSCloneEnum.Full;
                                break;
                            case GSCloneEnum.MatrixwText:
                                this.cloneType = GSCloneEnum.FullwText;
                                break;
                        }
                        break;
                    // FullwText is the top level, so it absorbs any request.
                    case GSCloneEnum.FullwText:
                        this.cloneType = GSCloneEnum.FullwText;
                        break;
                }
            }
        }
        /// <summary>
        /// Fixes the placeholder's data to the final level and decides what follows the child's
        /// commands. It returns true only for None, after calling ᐁ on the placeholder, and false
        /// for every other level.
        /// </summary>
        internal Boolean CommitClone(Boolean pForceFull)
        {
            if (pForceFull)
            {
                // Assigns the field directly and bypasses the merge, so a text level such as
                // MatrixwText becomes plain Full.
                this.cloneType = DradeZa.PDFGraphics.GSCloneEnum.Full;
            }
            // Slot 0 records the level as it stands after any forcing.
            this.cloneCommand.CommandData[0] = this.cloneType;
            switch (this.cloneType)
            {
                case GSCloneEnum.None:
                    this.cloneCommand.ᐁ();
                    return true;
                case GSCloneEnum.Value:
                case GSCloneEnum.MatrixValue:
                case GSCloneEnum.Matrix:
                case GSCloneEnum.Full:
                    // Value and MatrixValue are recorded in the placeholder as Full, while Matrix
                    // and Full keep their own level. For example, a child that only set a line
                    // width has Value, so its placeholder is rewritten to Full and one QUEUE_GS
                    // follows.
                    if (this.cloneType == GSCloneEnum.Value || this.cloneType == GSCloneEnum.MatrixValue)
                    {
                        this.cloneCommand.CommandData[0] = DradeZa.PDFGraphics.GSCloneEnum.Full;
                    }
                    if (this.commandList != null)
                    {
                        this.commandList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommand(DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommandEnum.QUEUE_GS, new System.Object[]
						{

						}));
                    }
                    return false;
                case GSCloneEnum.MatrixwText:
                case GSCloneEnum.FullwText:
                    // Text levels append QUEUE_GS immediately followed by DEQUEUE_GS.
                    if (this.commandList != null)
                    {
                        this.commandList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommand(DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommandEnum.QUEUE_GS, new System.Object[]
						{

						}));
                        this.commandList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommand(DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommandEnum.DEQUEUE_GS, new System.Object[]
						{

						}));
                    }
                    return false;
                // Any other level keeps slot 0 as set above and appends nothing.
                default:
                    return false;
            }
        }
        /// <summary>
        /// Works like CommitClone but first lets lighter children end early. A Matrix child, and a
        /// Value or MatrixValue child when pDropValueOnly is set, get ᐁ on the placeholder, return
        /// true and ignore pForceFull. Every other case commits and returns false, discarding
        /// CommitClone's result, so a None child also yields false here.
        /// </summary>
        internal Boolean CompleteClone(Boolean pForceFull, Boolean pDropValueOnly)
        {
            switch (this.cloneType)
            {
            case DradeZa.PDFGraphics.GSCloneEnum.Matrix:
                this.cloneCommand.ᐁ();
                return true;
            case DradeZa.PDFGraphics.GSCloneEnum.Value:
            case DradeZa.PDFGraphics.GSCloneEnum.MatrixValue:
                if (pDropValueOnly)
                {
                    this.cloneCommand.ᐁ();
                    return true;
                }
                break;
            }
            this.CommitClone(pForceFull);
            return false;
        }
        public DradeZa.PDFGraphics.ColorSpace.AColorSpace CurrentStrokeColorSpace
        {
            get
            {
                return this.strokeColorSpace;
            }
            set
            {
                // Marks a value change even when the same space is assigned again, since no
                // equality check guards it. It appends no command.
                this.GSCloneType = DradeZa.PDFGraphics.GSCloneEnum.Value;
                // The pattern receives the current fill and stroke spaces before the field is
                // overwritten, so it sees the previous stroke value, not itself.
                if (value is DradeZa.PDFGraphics.ColorSpace.CSPattern)
                {
                    (value as DradeZa.PDFGraphics.ColorSpace.CSPattern).SetPatternColors(this.fillColorSpace, this.strokeColorSpace);
                }
                this.strokeColorSpace = value;
            }
        }
        public DradeZa.PDFGraphics.ColorSpace.Patterns.APattern CurrentStrokePattern
        {
            get
            {
                // Non-pattern spaces yield null, and so does a null stroke space, because the is
                // test fails for null.
                if (!(this.strokeColorSpace is DradeZa.PDFGraphics.ColorSpace.CSPattern))
                {
                    return null;
                }
                return (this.strokeColorSpace as DradeZa.PDFGraphics.ColorSpace.CSPattern).Pattern;
            }
        }
        public DradeZa.PDFGraphics.ColorSpace.AColorSpace CurrentFillColorSpace
        {
            get
            {
                return this.fillColorSpace;
            }
            set
            {
                // As with stroke, the pattern receives the fill space that is being replaced.
                this.GSCloneType = DradeZa.PDFGraphics.GSCloneEnum.Value;
                if (value is DradeZa.PDFGraphics.ColorSpace.CSPattern)
                {
                    (value as DradeZa.PDFGraphics.ColorSpace.CSPattern).SetPatternColors(this.fillColorSpace, this.strokeColorSpace);
                }
                this.fillColorSpace = value;
            }
        }
        public DradeZa.PDFGraphics.ColorSpace.Patterns.APattern CurrentFillPattern
        {
            get
            {
                // Returns null for any non-pattern or null fill space.
                if (!(this.fillColorSpace is DradeZa.PDFGraphics.ColorSpace.CSPattern))
                {
                    return null;
                }
                return (this.fillColorSpace as DradeZa.PDFGraphics.ColorSpace.CSPattern).Pattern;
            }
        }
        /// <summary>
        /// Absolute value of the stored width, so the initial -1 reads as 1.
        /// </summary>
        public float LineWidth
        {
            get
            {
                return System.Math.Abs(this.lineWidth);
            }
        }
        /// <summary>
        /// Compares against the raw stored value. An unchanged value neither raises the clone level
        /// nor appends SET_LINE_WIDTH, and a changed one does both.
        /// </summary>
        public void SetLineWidth(float pLineWidth)
        {
            if (this.lineWidth == pLineWidth)
            {
                return;
            }
            this.GSCloneType = DradeZa.PDFGraphics.GSCloneEnum.Value;
            this.lineWidth = pLineWidth;
            if (this.commandList != null)
            {
                this.commandList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommand(DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommandEnum.SET_LINE_WIDTH, new System.Object[]
				{
					this.lineWidth
				}));
            }
        }
        /// <summary>
        /// Updates the state and clone level like SetLineWidth but records no command.
        /// </summary>
        public void SetLineWidthNoAdd(float pLineWidth)
        {
            if (this.lineWidth == pLineWidth)
            {
                return;
            }
            this.GSCloneType = DradeZa.PDFGraphics.GSCloneEnum.Value;
            this.lineWidth = pLineWidth;
        }
        /// <summary>
        /// Follows the same pattern as SetLineWidth: skip if unchanged, otherwise raise to Value
        /// and append SET_CHAR_SPACE with the new value.
        /// </summary>
        internal void SetCharSpacing(Int32 pCharSpacing)
        {
            if (this.charSpacing == pCharSpacing)
            {
                return;
            }
            this.GSCloneType = DradeZa.PDFGraphics.GSCloneEnum.Value;
            this.charSpacing = pCharSpacing;
            if (this.commandList != null)
            {
                this.commandList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommand(DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommandEnum.SET_CHAR_SPACE, new System.Object[]
				{
					this.charSpacing
				}));
            }
        }
        /// <summary>
        /// Changes only the field and clone level. The list is untouched.
        /// </summary>
        internal void SetCharSpacingNoAdd(Int32 pCharSpacing)
        {
            if (this.charSpacing == pCharSpacing)
            {
                return;
            }
            this.GSCloneType = DradeZa.PDFGraphics.GSCloneEnum.Value;
            this.charSpacing = pCharSpacing;
        }
        /// <summary>
        /// Skips an unchanged value, otherwise raises to Value and appends SET_WORD_SPACE.
        /// </summary>
        internal void SetWordSpacing(Int32 pWordSpacing)
        {
            if (this.wordSpacing == pWordSpacing)
            {
                return;
            }
            this.GSCloneType = DradeZa.PDFGraphics.GSCloneEnum.Value;
            this.wordSpacing = pWordSpacing;
            if (this.commandList != null)
            {
                this.commandList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommand(DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommandEnum.SET_WORD_SPACE, new System.Object[]
				{
					this.wordSpacing
				}));
            }
        }
        /// <summary>
        /// Changes only the field and clone level.
        /// </summary>
        internal void SetWordSpacingNoAdd(Int32 pWordSpacing)
        {
            if (this.wordSpacing == pWordSpacing)
            {
                return;
            }
            this.GSCloneType = DradeZa.PDFGraphics.GSCloneEnum.Value;
            this.wordSpacing = pWordSpacing;
        }
        /// <summary>
        /// Leading starts at 10, so a first SetLeading(10) is skipped entirely and appends nothing.
        /// </summary>
        internal void SetLeading(Single pLeading)
        {
            if (this.leading == pLeading)
            {
                return;
            }
            this.GSCloneType = DradeZa.PDFGraphics.GSCloneEnum.Value;
            this.leading = pLeading;
            if (this.commandList != null)
            {
                this.commandList.Add(new DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommand(DradeZa.PDFGraphics.Cleanse.ParseCommandItems.GCommandEnum.SET_LEADING, new System.Object[]
				{
					this.leading
				}));
            }
        }
        /// <summary>
        /// Changes only the field and clone level.
        /// </summary>
        internal void SetLeadingNoAdd(Single pLeading)
        {
            if (this.leading == pLeading)
            {
                return;
            }
            this.GSCloneType = DradeZa.PDFGraphics.GSCloneEnum.Value;
            this.leading = pLeading;
        }
        /// <summary>
        /// Plain stored value with no side effect. Setting it does not change the clone level.
        /// </summary>
        internal Boolean Flag
        {
            get
            {
                return this.flag;
            }
            set
            {
                this.flag = value;
            }
        }
    }
}
