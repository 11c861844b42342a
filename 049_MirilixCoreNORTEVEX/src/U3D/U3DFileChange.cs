using System;
using System.Collections.Generic;
using System.Diagnostics;
using Mirilix.Core.NORTEVEX.U3D.Blocks;

namespace Mirilix.Core.NORTEVEX.U3D
{
    /// <summary>
    /// Encompasses a change to a single U3D file that occurs in memory.
    /// This would normally correspond with some user action, such as editing the color of a 3d model.
    /// </summary>
    [DebuggerDisplay("U3DFileChange({Name})")]
    public class U3DFileChange
    {
        public readonly string Name;
        public readonly U3DFileSkeleton Skeleton;
        public readonly List<U3DBlockChange> BlockChanges = new List<U3DBlockChange>();
        public readonly List<U3DBlock> NewBlocks = new List<U3DBlock>();
        public readonly HashSet<U3DBlockPointer> ModifiedBlocks = new HashSet<U3DBlockPointer>();

        private readonly List<Action> DoActions = new List<Action>();
        private readonly List<Action> UndoActions = new List<Action>();

        /// <summary>
        /// Constructing a change has no effect on the skeleton until Do is called.
        /// </summary>
        public U3DFileChange(U3DFileSkeleton skeleton, string name)
        {
            this.Skeleton = skeleton;
            this.Name = name;
        }

        /// <summary>
        /// Also records the pointer in ModifiedBlocks; adding two changes for the same block keeps
        /// one entry in the set.
        /// </summary>
        public void AddBlockChange(U3DBlockChange blockChange)
        {
            BlockChanges.Add(blockChange);
            ModifiedBlocks.Add(blockChange.BlockPointer);
        }

        public void AddNewBlock(U3DBlock newBlock)
        {
            NewBlocks.Add(newBlock);
        }

        /// <summary>
        /// Adds an action that will be performed whenever the change is applied.
        /// These actions are not set up to be undone automatically, so they should be cleanly reversible on their own.
        /// </summary>
        /// <param name="action"></param>
        public void AddDoAction(Action action)
        {
            DoActions.Add(action);
        }

        /// <summary>
        /// Adds an action that will be performed whenever the change is undone.
        /// These actions are not set up to be "Done" automatically, so it should stand on its own.
        /// </summary>
        /// <param name="action"></param>
        public void AddUndoAction(Action action)
        {
            UndoActions.Add(action);
        }

        /// <summary>
        /// Performs the actions necessary to create the contained change.
        /// </summary>
        public void Do()
        {
            foreach (System.Action action in DoActions)
                action.Invoke();
            Skeleton.AddFileChange(this);
        }

        /// <summary>
        /// Undo actions run in the order they were added, not reversed; actions that depend on each
        /// other must be added with that in mind.
        /// </summary>
        public void Undo()
        {
            foreach (System.Action action in UndoActions)
                action.Invoke();
            Skeleton.RemoveFileChange(this);
        }
    }
}
