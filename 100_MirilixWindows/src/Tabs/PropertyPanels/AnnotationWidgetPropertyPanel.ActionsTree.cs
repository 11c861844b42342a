/*
 * Shows and edits, in a tree view, the chains of actions attached to the six triggers of the
 * active form-field widget annotation. Each trigger's actions form a singly linked list through
 * Next. RebuildTree turns each non-empty chain into a trigger node carrying a numeric ID from 0 to
 * 5, with one child node per action. Every method that changes a chain maps that same ID back to
 * the matching widget property through a switch. The button handlers wrap each change in a
 * BatchAnnotationManager Begin/End (or Cancel) pair and call widget.Edit before and widget.Rebuild
 * after the chains change, then update the tree and its selection. The layout combo box stashes or
 * restores the push button's icons and toggles which label and icon controls are enabled.
 */
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using Mirilix.Windows.Dialogs.Actions;
using Mirilix.Windows.DMS;
using Mirilix.Windows.PDF;
using Mirilix.Windows.UI.WinForms;
using Mirilix.Windows.UI.WinForms.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.PropertyPanels;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
    using Redline = Mirilix.Framework.Redline;
    using PDF = DradeZa;
    public partial class AnnotationWidgetPropertyPanel : AnnotationPropertyPanel
    {
        /// <summary>
        /// Returns without touching the tree unless the active annotation is a widget with a form
        /// field. Otherwise it clears the tree and adds one subtree per trigger in a fixed order.
        /// The integer passed with each trigger is the ID that DeleteActionFromPDF,
        /// DeleteTriggerFromPDF, InsertAction and both move methods switch on, so 0 must stay the
        /// click chain, 1 mouse down, and so on through 5 for blur.
        /// </summary>
        protected void RebuildTree()
        {
            if (!(ActiveAnnotation is DradeZa.Annotations.AnnotationWidget widget) || widget.FormField == null)
                return;
            DradeZa.Actions.AAction action;

            treeViewActions.Nodes.Clear();
            // ActionClick is shown under the mouse-up label and gets ID 0, matching the "mouse up"
            // case in every switch below.
            action = widget.ActionClick;
            AddTriggerSubTree(action, CoreLoc.Translated.StrActionMouseUp, 0);
            action = widget.ActionMouseDown;
            AddTriggerSubTree(action, CoreLoc.Translated.StrActionMouseDown, 1);
            action = widget.ActionMouseEnter;
            AddTriggerSubTree(action, CoreLoc.Translated.StrActionMouseEnter, 2);
            action = widget.ActionMouseExit;
            AddTriggerSubTree(action, CoreLoc.Translated.StrActionMouseExit, 3);
            action = widget.ActionOnFocus;
            AddTriggerSubTree(action, CoreLoc.Translated.StrActionOnFocus, 4);
            action = widget.ActionOnBlur;
            AddTriggerSubTree(action, CoreLoc.Translated.StrActionOnBlur, 5);

            treeViewActions.ExpandAll();

            // When callbackAction is set, the node whose action IsEqual to it becomes
            // SelectedNode. Setting SelectedNode raises treeViewActions_AfterSelect, which
            // re-enables the buttons that fit that node.
            if (callbackAction == null) return;
            // reselcet the action in the tree that was just updated
            foreach (TreeNodeTrigger t in treeViewActions.Nodes)
            {
                foreach (AnnotationWidgetPropertyPanel.TreeNodeAction a in t.Nodes)
                {
                    if (a.Action.IsEqual(callbackAction))
                    {
                        treeViewActions.SelectedNode = a;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Adds nothing for a null chain, so a trigger without actions gets no node and the tree
        /// may hold fewer than six top-level nodes. For a chain A→B the trigger node gets two
        /// action children labelled by TextType, in Next order. The delete and move handlers rely
        /// on this order when they read NextNode, PrevNode and Parent.
        /// </summary>
        protected void AddTriggerSubTree(DradeZa.Actions.AAction action, string text, int id)
        {
            DradeZa.Actions.AAction nextAction;

            if (action == null)
                return;

            var tnTrigger = new TreeNodeTrigger(text, action, id);
            treeViewActions.Nodes.Add(tnTrigger);

            // A do-while is enough because action was checked for null above; the loop follows
            // Next until the chain ends.
            nextAction = action;
            do
            {
                TreeNodeAction tnAction = new TreeNodeAction(nextAction.TextType, nextAction);
                tnTrigger.Nodes.Add(tnAction);

                // If a generic action, we don't know it's type.
                // Show the action's description.
                if (nextAction.TextDescription != "Unknown" && !(nextAction is DradeZa.Actions.ActionJavaScript))
                    tnAction.Nodes.Add(nextAction.TextDescription);

                nextAction = nextAction.Next;
            } while (nextAction != null);
        }
        /// <summary>
        /// The batch begins before the selection is checked, so the finally block ends it on every
        /// path, including the early return when nothing is selected.
        /// </summary>
        private void buttonActionDelete_Click(object sender, EventArgs e)
        {
            PDF.Document currentDoc = Redline.Core.ActiveDocument;
            var context = Redline.Core.ActiveDocumentCanvas.DocumentContext;

            Redline.Core.BatchAnnotationManager.Begin(currentDoc, CoreLoc.Translated.StrDeleteAction, context.GetPagePosition());
            try
            {
                var tn = treeViewActions.SelectedNode;
                if (tn == null)
                {
                    return;
                }
                else if (tn is AnnotationWidgetPropertyPanel.TreeNodeAction)
                {
                    // keep is false here, so the action is unlinked from its chain and then
                    // deleted. The trigger ID comes from the parent TreeNodeTrigger, and the
                    // returned position is not used.
                    int position;

                    // delete the selected action
                    DeleteActionFromPDF(((AnnotationWidgetPropertyPanel.TreeNodeAction)tn).Action, ((AnnotationWidgetPropertyPanel.TreeNodeTrigger)tn.Parent).ID, false, out position);

                    // The tree nodes are updated directly instead of calling RebuildTree. A
                    // trigger whose only child was this action is removed entirely, which matches
                    // RebuildTree adding no node for an empty chain.
                    var trigger = tn.Parent;
                    if (trigger.Nodes.Count == 1)
                    {
                        // no more actions, remove the trigger
                        treeViewActions.Nodes.Remove(trigger);
                    }
                    else
                    {                        
                        trigger.Nodes.Remove(tn);
                    }

                }
                else if (tn is AnnotationWidgetPropertyPanel.TreeNodeTrigger)
                {
                    // Removing a trigger deletes its whole chain and clears the widget property,
                    // so the node and all its action children go together.
                    DeleteTriggerFromPDF(((AnnotationWidgetPropertyPanel.TreeNodeTrigger)tn).ID);
                    treeViewActions.Nodes.Remove(tn);
                }
            }
            finally
            {
                // Checked in finally so the buttons are also disabled after the early return when
                // the tree is already empty.
                if (treeViewActions.Nodes.Count == 0)
                {
                    // all actions were deleted, disable the buttons
                    buttonActionEdit.Enabled = false;
                    buttonActionDelete.Enabled = false;
                    buttonActionDown.Enabled = false;
                    buttonActionUp.Enabled = false;
                }
                Redline.Core.BatchAnnotationManager.End(currentDoc);
            }            
        }
        /// <summary>
        /// Unlinks action from the chain of the trigger named by triggerID and reports where it
        /// sat. position is -1 when action is null or the annotation is not a form-field widget. It
        /// is 0 when the action was the chain head, in which case the head property becomes
        /// action.Next; otherwise RemoveFromList sets it to the action's zero-based index.
        /// keep=true leaves the detached action alive so EditAction can reinsert it, while
        /// keep=false calls Delete on it after unlinking.
        /// </summary>
        protected void DeleteActionFromPDF(PDF.Actions.AAction action, int triggerID, bool keep, out int position)
        {
            var widget = ActiveAnnotation as DradeZa.Annotations.AnnotationWidget;

            position = -1;
            if (action == null) return;
            if (widget == null || widget.FormField == null) return;
            widget.Edit();

            position = 0;
            switch (triggerID)
            {
                case 0: // mouse up
                    // Example: with chain A→B and A selected, ActionClick becomes B and position
                    // stays 0; with B selected, RemoveFromList relinks A.Next and sets position to
                    // 1.
                    if (widget.ActionClick != null && widget.ActionClick.IsEqual(action))
                        widget.ActionClick = action.Next;
                    else
                        RemoveFromList(widget.ActionClick, action, out position);
                    break;
                case 1: // mouse down
                    if (widget.ActionMouseDown != null && widget.ActionMouseDown.IsEqual(action))
                        widget.ActionMouseDown = action.Next;
                    else
                        RemoveFromList(widget.ActionMouseDown, action, out position);
                    break;
                case 2: // mouse enter
                    if (widget.ActionMouseEnter != null && widget.ActionMouseEnter.IsEqual(action))
                        widget.ActionMouseEnter = action.Next;
                    else
                        RemoveFromList(widget.ActionMouseEnter, action, out position);
                    break;
                case 3: // mouse exit
                    if (widget.ActionMouseExit != null && widget.ActionMouseExit.IsEqual(action))
                        widget.ActionMouseExit = action.Next;
                    else
                        RemoveFromList(widget.ActionMouseExit, action, out position);
                    break;
                case 4: // on focus
                    if (widget.ActionOnFocus != null && widget.ActionOnFocus.IsEqual(action))
                        widget.ActionOnFocus = action.Next;
                    else
                        RemoveFromList(widget.ActionOnFocus, action, out position);
                    break;
                case 5: // on blur
                    if (widget.ActionOnBlur != null && widget.ActionOnBlur.IsEqual(action))
                        widget.ActionOnBlur = action.Next;
                    else
                        RemoveFromList(widget.ActionOnBlur, action, out position);
                    break;
                default:
                    break;
            }
            // Delete runs only after the unlink, so the deleted action can no longer be reached
            // from the widget's chain.
            if (!keep)
                action.Delete();

            widget.Rebuild();
        }
        /// <summary>
        /// Unlinks action from a chain that does not start with it and returns its zero-based index
        /// in position. position stays -1 for null inputs or when root itself matches, because the
        /// caller handles the head case by reassigning the head property. Example: in A→B→C,
        /// removing C first sees A (position 1, whose Next is B), then B (position 2, whose Next is
        /// C). It sets B.Next to C's Next and stops with position 2.
        /// </summary>
        protected void RemoveFromList(DradeZa.Actions.AAction root, DradeZa.Actions.AAction action, out int position)
        {
            position = -1;
            if (root == null || action == null)
                return;
            if (root.IsEqual(action))
                return;

            position = 0;
            DradeZa.Actions.AAction a = root, next;
            while (a != null)
            {
                position++;
                next = a.Next;
                if (a.Next.IsEqual(action))
                {
                    a.Next = action.Next;
                    return;
                }
                a = next;
            }
        }
        /// <summary>
        /// Clears a whole trigger: every action in its chain is deleted and the head property is
        /// set to null, so RebuildTree adds no node for it afterwards. An ID outside 0–5 leaves
        /// every chain alone but still runs Edit and Rebuild.
        /// </summary>
        protected void DeleteTriggerFromPDF(int triggerID)
        {
            var widget = ActiveAnnotation as DradeZa.Annotations.AnnotationWidget;

            if (widget == null || widget.FormField == null) return;
            widget.Edit();

            switch (triggerID)
            {
                case 0: // mouse up
                    DeleteActionList(widget.ActionClick);
                    widget.ActionClick = null;
                    break;
                case 1: // mouse down
                    DeleteActionList(widget.ActionMouseDown);
                    widget.ActionMouseDown = null;
                    break;
                case 2: // mouse enter
                    DeleteActionList(widget.ActionMouseEnter);
                    widget.ActionMouseEnter = null;
                    break;
                case 3: // mouse exit
                    DeleteActionList(widget.ActionMouseExit);
                    widget.ActionMouseExit = null;
                    break;
                case 4: // on focus
                    DeleteActionList(widget.ActionOnFocus);
                    widget.ActionOnFocus = null;
                    break;
                case 5: // on blur
                    DeleteActionList(widget.ActionOnBlur);
                    widget.ActionOnBlur = null;
                    break;
                default:
                    break;
            }
            widget.Rebuild();
        }
        /// <summary>
        /// Next is read before Delete is called on each action, so the walk never depends on what a
        /// deleted action still holds. A null head does nothing.
        /// </summary>
        protected void DeleteActionList(DradeZa.Actions.AAction action)
        {
            DradeZa.Actions.AAction nextAction;

            if (action == null) return;
            nextAction = action;
            while (nextAction != null)
            {
                var currentAction = nextAction;
                nextAction = nextAction.Next;
                currentAction.Delete();
            }
        }
        private void treeViewActions_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // disable all the buttons and enable as needed below...
            buttonActionEdit.Enabled = false;
            buttonActionDelete.Enabled = false;
            buttonActionDown.Enabled = false;
            buttonActionUp.Enabled = false;

            var tn = e.Node;
            // A trigger node can only be deleted as a whole; edit and the moves apply to single
            // actions.
            if (tn is AnnotationWidgetPropertyPanel.TreeNodeTrigger)
            {
                buttonActionDelete.Enabled = true;                
            }
            else if (tn is TreeNodeAction)
            {
                buttonActionEdit.Enabled = true;
                buttonActionDelete.Enabled = true;

                // NextNode and PrevNode are siblings under the same trigger. Down is therefore
                // offered only when a later action exists in the same chain, and Up only when an
                // earlier one does, which keeps MoveActionDown off the last action and
                // MoveActionUp off the head.
                if (tn.NextNode != null)              
                    buttonActionDown.Enabled = true;
                if (tn.PrevNode != null)               
                    buttonActionUp.Enabled = true;
            }
        }
        /// <summary>
        /// Edits the selected action in its chain and returns true, or returns false when the
        /// selection is not an action node. The action is first detached with keep=true, so it is
        /// not deleted and position records its index. Afterwards either the dialog's result or,
        /// when there is none, the original action is inserted back at that index.
        /// </summary>
        public bool EditAction()
        {
            // should only be able to edit actions, not trigger types as the parent
            var tn = treeViewActions.SelectedNode;
            if (!(tn is AnnotationWidgetPropertyPanel.TreeNodeAction))
                return false;

            // Saved before the dialog so it can be compared with the current interaction once the
            // batch has closed.
            string oldInteractionKey = _inputManager.CurrentInteraction.Key;
            DradeZa.Actions.AAction newAction = null;
            int position;
            // Remove that action from whatever Trigger it was in.
            // Call the ActionsDialog to edit the action.
            PDF.Document currentDoc = Redline.Core.ActiveDocument;
            var context = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            // The detach and the reinsert both happen inside this one batch.
            Redline.Core.BatchAnnotationManager.Begin(currentDoc, CoreLoc.Translated.StrEditAction, context.GetPagePosition());
            try
            {
                int oldTriggerIndex = TriggerIndex;
                int triggerID = ((TreeNodeTrigger)tn.Parent).ID;
                // TriggerIndex is switched to this trigger while the dialog runs. It is restored
                // once the dialog returns.
                TriggerIndex = triggerID;
                DeleteActionFromPDF(((TreeNodeAction)tn).Action, triggerID, true, out position);

                // GetAction receives the current action. Both branches below reinsert at the
                // recorded position, so the chain keeps its length and the edited slot keeps its
                // place.
                newAction = ActionsViewModel.GetAction(currentDoc, ((TreeNodeAction)tn).Action, ActionsViewModel.Tabs.TabsSubmit, _messageManager, null);
                if (newAction != null)
                {
                    InsertAction(newAction, triggerID, position);
                    TriggerIndex = oldTriggerIndex;
                }
                else
                {
                    // Reinserting the original is required because DeleteActionFromPDF has already
                    // unlinked it from the chain with keep=true.
                    InsertAction(((TreeNodeAction)tn).Action, triggerID, position);
                    TriggerIndex = oldTriggerIndex;
                }
            }
            
            finally
            {
                // A null newAction cancels the batch rather than ending it. It is also null if an
                // exception left the try before GetAction returned.
                if (newAction == null)
                {
                    Redline.Core.BatchAnnotationManager.Cancel(currentDoc);
                }
                else
                {
                    Redline.Core.BatchAnnotationManager.End(currentDoc);
                }
            }
            

            // finally, restore the interaction the user had the document
            if (_inputManager.CurrentInteraction.Key != oldInteractionKey)
                _inputManager.SetCurrentInteraction(oldInteractionKey);

            return true;
        }
        private void buttonActionEdit_Click(object sender, EventArgs e)
        {
            EditAction();
        }
        /// <summary>
        /// Puts newAction into the chain for triggerID at index position, then rebuilds the widget,
        /// the tree and the selection. An empty chain takes newAction as its head whatever position
        /// is. Position 0 makes it the head in front of the old one. A larger position goes through
        /// the list overload, which appends at the tail when position exceeds the chain length.
        /// Returns early, leaving the tree as it is, when newAction is null or the annotation is
        /// not a form-field widget.
        /// </summary>
        protected void InsertAction(PDF.Actions.AAction newAction, int triggerID, int position)
        {
            var widget = ActiveAnnotation as DradeZa.Annotations.AnnotationWidget;

            if (newAction == null) return;
            if (widget == null || widget.FormField == null) return;
            widget.Edit();

            switch (triggerID)
            {
                case 0: // mouse up
                    if (widget.ActionClick == null)
                        widget.ActionClick = newAction;
                    else if (position == 0)
                    {
                        newAction.Next = widget.ActionClick;
                        widget.ActionClick = newAction;
                    }
                    else
                        InsertAction(widget.ActionClick, newAction, position);
                    break;
                case 1: // mouse down
                    if (widget.ActionMouseDown == null)
                        widget.ActionMouseDown = newAction;
                    else
                    {
                        if (position == 0)
                        {
                            newAction.Next = widget.ActionMouseDown;
                            widget.ActionMouseDown = newAction;
                        }
                        InsertAction(widget.ActionMouseDown, newAction, position);
                    }
                    break;
                case 2: // mouse enter
                    if (widget.ActionMouseEnter == null)
                        widget.ActionMouseEnter = newAction;
                    else
                    {
                        if (position == 0)
                        {
                            newAction.Next = widget.ActionMouseEnter;
                            widget.ActionMouseEnter = newAction;
                        }
                        InsertAction(widget.ActionMouseEnter, newAction, position);
                    }
                    break;
                case 3: // mouse exit
                    if (widget.ActionMouseExit == null)
                        widget.ActionMouseExit = newAction;
                    else
                    {
                        if (position == 0)
                        {
                            newAction.Next = widget.ActionMouseExit;
                            widget.ActionMouseExit = newAction;
                        }
                        InsertAction(widget.ActionMouseExit, newAction, position);
                    }
                    break;
                case 4: // on focus
                    if (widget.ActionOnFocus == null)
                        widget.ActionOnFocus = newAction;
                    else
                    {
                        if (position == 0)
                        {
                            newAction.Next = widget.ActionOnFocus;
                            widget.ActionOnFocus = newAction;
                        }
                        InsertAction(widget.ActionOnFocus, newAction, position);
                    }
                    break;
                case 5: // on blur
                    if (widget.ActionOnBlur == null)
                        widget.ActionOnBlur = newAction;
                    else
                    {
                        if (position == 0)
                        {
                            newAction.Next = widget.ActionOnBlur;
                            widget.ActionOnBlur = newAction;
                        }
                        InsertAction(widget.ActionOnBlur, newAction, position);
                    }
                    break;
                default:
                    break;
            }
            widget.Rebuild();

            // RebuildTree must run before SelectActionInTree because it clears and recreates every
            // node.
            RebuildTree();

            // select the newly inserted action in the tree
            SelectActionInTree(newAction);
        }

        /// <summary>
        /// Splices newAction after the node at index position-1 of the chain starting at action, so
        /// newAction ends up at index position. The walk stops early at the tail, so an oversized
        /// position appends. Example: for A→B→C with position 2, it steps once to B (i becomes 1,
        /// then 1 &lt; 1 fails) and gives A→B→new→C. A position of 1 or less inserts straight after
        /// the head, which is why the caller handles position 0 itself.
        /// </summary>
        protected void InsertAction(
             DradeZa.Actions.AAction action,
            DradeZa.Actions.AAction newAction, int position)
        {
            DradeZa.Actions.AAction placeHolder;

            if (action == null || newAction == null) return;
            var currentAction = action;

            int i = 0;
            while (currentAction.Next != null)
            {
                if (i < position - 1)
                {
                    currentAction = currentAction.Next;
                    i++;
                }
                else
                    break;
            }

            // placeHolder keeps the old successor, which becomes newAction's Next; it is null when
            // inserting at the tail.
            placeHolder = currentAction.Next;
            currentAction.Next = newAction;
            newAction.Next = placeHolder;
        }
        /// <summary>
        /// Moves the selected action one place earlier in its trigger's chain inside its own batch.
        /// Edit and Rebuild are called here because MoveActionUp only relinks. action is declared
        /// outside the try so it can be reselected after RebuildTree replaces the nodes.
        /// </summary>
        private void buttonActionUp_Click(object sender, EventArgs e)
        {
            var tn = treeViewActions.SelectedNode;
            if (!(tn is AnnotationWidgetPropertyPanel.TreeNodeAction))
                return;

            var widget = ActiveAnnotation as DradeZa.Annotations.AnnotationWidget;
            if (widget == null || widget.FormField == null) return;
            DradeZa.Actions.AAction action = null;
            var context = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Redline.Core.BatchAnnotationManager.Begin(widget.Document, CoreLoc.Translated.StrTransactionMoveActionUp, context.GetPagePosition());
            try
            {
                widget.Edit();
                action = ((AnnotationWidgetPropertyPanel.TreeNodeAction)tn).Action;
                MoveActionUp(action, ((TreeNodeTrigger)tn.Parent).ID);
                widget.Rebuild();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(widget.Document);
            }

            RebuildTree();

            // select the newly moved action in the tree
            SelectActionInTree(action);
        }
        /// <summary>
        /// Swaps action with its predecessor in the chain headed by parent and returns the head to
        /// store back. parent must be non-null with a Next, which the UI ensures by enabling Up
        /// only when a previous sibling exists. If action is second, the first two swap and the old
        /// second becomes the new head. Otherwise a1, a2 and a0 walk as grandparent, parent and
        /// current. Example: moving C in A→B→C→D sets A.Next=C, B.Next=D and C.Next=B, giving
        /// A→C→B→D, and the old head is returned.
        /// </summary>
        protected DradeZa.Actions.AAction MoveActionUp(
            DradeZa.Actions.AAction parent, DradeZa.Actions.AAction action)
        {
            DradeZa.Actions.AAction temp = parent;
            DradeZa.Actions.AAction a0 = parent.Next, a1, a2;

            if (a0.IsEqual(action))
            {   // need to move to the top
                temp.Next = a0.Next;
                a0.Next = temp;
                return a0;
            }
            a1 = parent;
            a2 = a0;
            a0 = a0.Next;
            while (a0 != null)
            {
                if (a0.IsEqual(action))
                {
                    a1.Next = a0;
                    a2.Next = a0.Next;
                    a0.Next = a2;
                    break;
                }
                a1 = a2;
                a2 = a0;
                a0 = a0.Next;
            }
            // Reached when action was not second in the chain; if it was never found, the chain is
            // unchanged.
            return temp;
        }
        /// <summary>
        /// Writes the returned head back into the trigger's property, which is how a swap involving
        /// the first action takes effect. An ID outside 0–5 does nothing.
        /// </summary>
        protected void MoveActionUp(DradeZa.Actions.AAction action, int triggerID)
        {
            var widget = ActiveAnnotation as DradeZa.Annotations.AnnotationWidget;

            if (widget == null || widget.FormField == null) return;

            switch (triggerID)
            {
                case 0: // mouse up
                    widget.ActionClick = MoveActionUp(widget.ActionClick, action);
                    break;
                case 1: // mouse down
                    widget.ActionMouseDown = MoveActionUp(widget.ActionMouseDown, action);
                    break;
                case 2: // mouse enter
                    widget.ActionMouseEnter = MoveActionUp(widget.ActionMouseEnter, action);
                    break;
                case 3: // mouse exit
                    widget.ActionMouseExit = MoveActionUp(widget.ActionMouseExit, action);
                    break;
                case 4: // on focus
                    widget.ActionOnFocus = MoveActionUp(widget.ActionOnFocus, action);
                    break;
                case 5: // on blur
                    widget.ActionOnBlur = MoveActionUp(widget.ActionOnBlur, action);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Swaps action with its successor and returns the head to store back. A null or one-action
        /// chain is returned as it is. If action is the head, the first two swap and the old second
        /// is returned. Otherwise a1 trails a0. Example: moving B in A→B→C→D sets B.Next=D,
        /// A.Next=C and C.Next=B, giving A→C→B→D. An action that is not matched before the tail
        /// leaves the chain unchanged.
        /// </summary>
        protected DradeZa.Actions.AAction MoveActionDown(
          DradeZa.Actions.AAction parent, DradeZa.Actions.AAction action)
        {
            DradeZa.Actions.AAction temp = parent;
            DradeZa.Actions.AAction a0 = parent, a1;

            if (a0 == null || a0.Next == null)
                return parent;

            if (a0.IsEqual(action))
            {   // moving the root up(i.e.next in the chain)
                a1 = a0.Next;
                a0.Next = a1.Next;
                a1.Next = a0;
                return a1;
            }

            a1 = a0;
            a0 = a0.Next;
            while (a0 != null && a0.Next != null)   // cannot move the last item down             
            {
                if (a0.IsEqual(action))
                {   // we know a0 (the passed in action) is not the root
                    DradeZa.Actions.AAction b0 = a0.Next;
                    a0.Next = b0.Next;
                    a1.Next = b0;
                    b0.Next = a0;
                    break;
                }
                a1 = a0;
                a0 = a0.Next;
            }
            return temp;
        }
        /// <summary>
        /// Same role as the ID-based MoveActionUp: the head returned by the list overload is
        /// written back, so a swap at the front updates the widget.
        /// </summary>
        protected void MoveActionDown(DradeZa.Actions.AAction action, int triggerID)
        {
            var widget = ActiveAnnotation as DradeZa.Annotations.AnnotationWidget;

            if (widget == null || widget.FormField == null) return;

            switch (triggerID)
            {
                case 0: // mouse up
                    widget.ActionClick = MoveActionDown(widget.ActionClick, action);
                    break;
                case 1: // mouse down
                    widget.ActionMouseDown = MoveActionDown(widget.ActionMouseDown, action);
                    break;
                case 2: // mouse enter
                    widget.ActionMouseEnter = MoveActionDown(widget.ActionMouseEnter, action);
                    break;
                case 3: // mouse exit
                    widget.ActionMouseExit = MoveActionDown(widget.ActionMouseExit, action);
                    break;
                case 4: // on focus
                    widget.ActionOnFocus = MoveActionDown(widget.ActionOnFocus, action);
                    break;
                case 5: // on blur
                    widget.ActionOnBlur = MoveActionDown(widget.ActionOnBlur, action);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Mirror of buttonActionUp_Click with its own batch label. Down is enabled only when the
        /// node has a next sibling, so from this path the list overload is not asked to move the
        /// tail.
        /// </summary>
        private void buttonActionDown_Click(object sender, EventArgs e)
        {
            var tn = treeViewActions.SelectedNode;
            if (!(tn is AnnotationWidgetPropertyPanel.TreeNodeAction))
                return;

            var widget = ActiveAnnotation as DradeZa.Annotations.AnnotationWidget;
            if (widget == null || widget.FormField == null) return;
            DradeZa.Actions.AAction action = null;
            var context = Redline.Core.ActiveDocumentCanvas.DocumentContext;
            Redline.Core.BatchAnnotationManager.Begin(widget.Document, CoreLoc.Translated.StrTransactionMoveActionDown, context.GetPagePosition());
            try
            {
                widget.Edit();
                action = ((AnnotationWidgetPropertyPanel.TreeNodeAction)tn).Action;
                MoveActionDown(action, ((TreeNodeTrigger)tn.Parent).ID);
                widget.Rebuild();
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(widget.Document);
            }

            RebuildTree();

            // select the newly moved action in the tree
            SelectActionInTree(action);
        }
        /// <summary>
        /// Expands the node, then goes through EditAction, which returns false with no further
        /// effect for a trigger node. Application.DoEvents lets queued window messages be processed
        /// before the dialog runs.
        /// </summary>
        private void treeViewActions_DoubleClick(object sender, EventArgs e)
        {
            var tn = treeViewActions.SelectedNode;
            if (tn != null)
            {
                tn.Expand();
                Application.DoEvents();
                EditAction();
            }
        }
        /// <summary>
        /// This handler does not set e.Cancel, so it does not block collapsing.
        /// </summary>
        private void treeViewActions_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
        }
        /// <summary>
        /// Applies the layout combo box choice to the active widget. Index 0 copies the three
        /// current icons into m_oIconNormal, m_oIconDown and m_oIconRollover before clearing them,
        /// so a later switch away from index 0 can put them back. It then disables the icon
        /// controls and enables the label controls. Any other index restores each stashed icon that
        /// is non-null. Index 1 then enables only the icon controls, and any other index enables
        /// both the icon and the label controls.
        /// </summary>
        private void EnablePushButtonOptions()
        {
            var widget = ActiveAnnotation as AnnotationWidget;

            if (widget == null || widget.FormField == null) return;

            if (comboBoxLayout.SelectedIndex == 0) // LabelOnly
            {
                // remove the icon if one is set
                m_oIconNormal = widget.IconNormal;
                m_oIconDown = widget.IconDown;
                m_oIconRollover = widget.IconRollover;
                widget.SetIcon(null, AnnotationWidget.AppearanceStreamEnu.Normal);
                widget.SetIcon(null, AnnotationWidget.AppearanceStreamEnu.Down);
                widget.SetIcon(null, AnnotationWidget.AppearanceStreamEnu.Rollover);

                EnableButtonIconControls(false);

                EnableButtonLabelControls(true);

            }
            else
            {
                // restore icon if one was removed
                if (m_oIconNormal != null)
                    widget.SetIcon(m_oIconNormal, AnnotationWidget.AppearanceStreamEnu.Normal);
                if (m_oIconDown != null)
                    widget.SetIcon(m_oIconDown, AnnotationWidget.AppearanceStreamEnu.Down);
                if (m_oIconRollover != null)
                    widget.SetIcon(m_oIconRollover, AnnotationWidget.AppearanceStreamEnu.Rollover);

                if (comboBoxLayout.SelectedIndex == 1) // IconOnly
                {
                    EnableButtonIconControls(true);

                    EnableButtonLabelControls(false);
                }
                else
                {
                    EnableButtonIconControls(true);

                    EnableButtonLabelControls(true);
                }
            }
        }
        /// <summary>
        /// The controls and icons are updated first, so UpdateButtonWidget runs against the icons
        /// that were just set or cleared.
        /// </summary>
        private void comboBoxLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnablePushButtonOptions();

            UpdateButtonWidget();
        }
    }
}
