using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Mirilix.Plugin.Localization;
using RuntimeException = Autodesk.AutoCAD.Runtime.Exception;

using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Mirilix.AcadAddin
{
    /// <summary>
    /// Explodes visible model-space text into polylines through queued editor commands, counting
    /// every step it sends so that UndoPreConvert can roll the same number back.
    /// </summary>
    public class PreConverter
    {
        // AutoCAD system variables
        const string INSUNITS = "INSUNITS";

        Database _database = null;
        Editor _editor  = null;

        /// <summary>
        /// Number of UNDO steps that UndoPreConvert will request; every method that queues an
        /// undoable command must add to it.
        /// </summary>
        private int _stepsForUndo = 0;

        internal PreConverter(Database database, Editor editor)
        {
            _database = database;
            _editor = editor;
            _stepsForUndo = 0;
        }

        /// <summary>
        /// Method to explode DBText into polylines.
        /// </summary>
        /// <returns>return true if exploded</returns>
        internal bool ExplodeDBText()
        {
            try
            {
                // Returns null when the selection does not succeed, so the length check below must
                // stay guarded by the null check.
                var ObjectIdCollection = _editor.SelectTextEntitesInModelSpace();
                DBText currentDBText = null;
                //Check to see if model space contains DBTexts and the contained DBTexts are on the same plane
                if (ObjectIdCollection != null && ObjectIdCollection.Length != 0)
                {
                    using (OpenCloseTransaction tr = _database.TransactionManager.StartOpenCloseTransaction())
                    {
                        for (int i = 0; i < ObjectIdCollection.Length; i++)
                        {
                            DBText CurrentText = tr.GetObject(ObjectIdCollection[i], OpenMode.ForRead) as DBText;
                            if (CurrentText != null && CurrentText.Visible)
                            {
                                // The first visible text sets the reference plane that every later
                                // text must share.
                                if (currentDBText == null)
                                {
                                    currentDBText = CurrentText;
                                }
                                else if (!CurrentText.Normal.IsEqualTo(currentDBText.Normal))
                                {
                                    //If the text objects are not on the same plane then stop within the transaction
                                    currentDBText = null;
                                    // Clearing the reference before leaving the loop means text on
                                    // more than one plane is never exploded.
                                    break;
                                }
                            }
                        }
                    }
                    // Only one text is passed on because the queued explode command selects all
                    // text at once; this one only fixes the UCS plane.
                    if (currentDBText != null)
                    {
                        ExplodeToPolylines(currentDBText);
                    }
                }
            }
            catch (Exception ex)
            {
                SelviDex.PushbuttonPub.log.Err(this.GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Exception during U3D generation", ex);
                // The error is only logged and false returned; any UCS or command steps counted
                // before the failure stay in _stepsForUndo.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Method to align UCS and explode the DBText into polylines.
        /// </summary>
        private void ExplodeToPolylines(DBText pText)
        {
            // The command lines are built here and sent in a single SendStringToExecute call at
            // the end, so they run after this method returns and in the order appended.
            string commands = string.Empty;

            Vector3d textNormal = pText.Normal;
            Vector3d textVector = textNormal.GetPerpendicularVector();

            // A plane's normal is the normal it is built from, so PlaneNormal equals textNormal
            // and the aligned Z axis is the text normal.
            Vector3d PlaneNormal = new Plane(pText.Position, textNormal, textVector).Normal;

            //align ucs with plane the DBText is on.
            _editor.CurrentUserCoordinateSystem = Matrix3d.AlignCoordinateSystem(
                               Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis,Vector3d.ZAxis,
                               pText.Position, textVector, PlaneNormal, pText.Normal);

            // Setting the UCS adds an undo step even though no command string is sent for it.
            _stepsForUndo++; //count UCS command for undo


            //the view direction cannot be one of the text plane's normal
            Vector3d viewDirection = _editor.GetCurrentView().ViewDirection;
            Vector3d normalizedViewDirection = viewDirection.GetNormal();
            // Compared against the text normal, so any view not looking straight down onto the
            // text plane gets a plan view first.
            bool isXYPlaneView = normalizedViewDirection.IsEqualTo(textNormal.GetNormal());

            if (isXYPlaneView == false)
            {
                //put in plan view to avoid complications
                commands = CoreLoc.Translated.StrPLAN + "\n"
                    + CoreLoc.Translated.StrCurrent + "\n";

                // The plan view and the zoom back to the previous view below are both added only
                // when this flag is false, so their counts stay paired.
                _stepsForUndo++; //count plan command for undo
            }

            var insUnits = (short)Application.GetSystemVariable(INSUNITS);
            // Values 0 and 1 run the explode directly; any other value goes through the switch
            // branch, which costs two extra undo steps.
            if (insUnits < 2)
            {
                commands += CoreLoc.Translated.StrTXTEXP + "\n"
                    + CoreLoc.Translated.RadioButtonPlotAll + "\n\n";
                _stepsForUndo++; //count explode command for undo. Only one since all text is exploded with one selection set.
            }
            else
            { /*The following condition is for drawings are measured in foreign units other than inches.
               *Setting the unit and reverting the unit back to user's preference for explodetext command.
               *Setting the unit to inches for explodetext command.
               *Setting it back to user preference for other texts
               */
                commands += string.Format("{0}\n" + "{1}\n" + "1\n" + "{2}\n" + "{3}\n\n" + "{4}\n" + "{5}\n" + "{6}\n",
                                        CoreLoc.Translated.StrSETVAR, INSUNITS, CoreLoc.Translated.StrTXTEXP, CoreLoc.Translated.RadioButtonPlotAll,
                                        CoreLoc.Translated.StrSETVAR, INSUNITS, insUnits);
                // The count of 3 covers setting INSUNITS to 1, the explode, and restoring the
                // saved value; it must match the SETVAR lines in the format string above.
                _stepsForUndo += 3; /*insunits, explode, insunits
                                     */
            }

            if (isXYPlaneView == false)
            {
                //change back to initial view
                commands += CoreLoc.Translated.StrZOOM + "\n"
                    + CoreLoc.Translated.StrZOOM_PREV + "\n";

                _stepsForUndo++; //count updated view command for undo
            }

            // Queued commands run asynchronously once control returns to AutoCAD, so the undo
            // count is already final before they run.
            _editor.Document.SendStringToExecute(commands, false, false, false);
        }

        /// <summary>
        /// Sends single line command to editor for echo prior to other commands
        /// </summary>
        /// <param name="pCommand">Single line command</param>
        internal void SendCommand(string pCommand)
        {
            // The trailing space ends the command line in the same way as a newline.
            _editor.Document.SendStringToExecute(pCommand + " ", false, false, false);
            _stepsForUndo++; //count command for undo
        }
        /// <summary>
        /// Method to undo explode and the UCS tricks. Needs steps incremented in each command to support this.
        /// </summary>
        internal void UndoPreConvert()
        {
            // Escape closes the UNDO prompt after the step count; the counter is not reset, so
            // calling this again repeats the same count.
            _editor.Document.SendStringToExecute(string.Format("{0}\n" + "{1}\n\n\x1b", CoreLoc.Translated.StrUNDO, _stepsForUndo), false, false, false);
        }
    }

    public static class EditorExtensions
    {
        /// <summary>
        /// Configures selection filter and makes the selection in the Autocad editor
        /// </summary>
        /// <param name="editor">Autocad Editor Instance.</param>
        /// <returns>Returns ObjectIdCollection for queried object types in model space.</returns>
        public static ObjectId[] SelectTextEntitesInModelSpace(this Editor editor, List<TypedValue> additionalTypedValues = null)
        {
            //the GroupCodes are used to filter the contents of model space
            List<TypedValue> typedValues = new List<TypedValue>()
            {
                 new TypedValue((int) DxfCode.LayoutName,"MODEL"),
                 new TypedValue((int) DxfCode.Start,"TEXT")
            };
            if (additionalTypedValues != null)
            {
                typedValues.AddRange(additionalTypedValues);
            }

            // SelectAll with a filter limited to TEXT entities in the MODEL layout, plus any extra
            // filter values the caller passes.
            PromptSelectionResult selResult = editor.SelectAll(new SelectionFilter(typedValues.ToArray()));
            if (selResult.Status == PromptStatus.OK)
            {
                return selResult.Value.GetObjectIds();
            }

            return null;
        }

    }
}
