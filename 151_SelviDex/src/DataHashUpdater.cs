using System;

namespace SelviDex
{
    /// <summary>
    /// Provides a mechanism to create snapshots of a <see cref="DataHash"/> so that
    /// we can compare diffs.
    /// </summary>
    public class DataHashUpdater
    {
        /// <summary>Stores an immutable snapshot of the data hash.</summary>
        private IDataHash m_oSnapshot;

        /// <summary>Stores the data so that the snapshot can be retaken.</summary>
        private IDataHash m_oData;

        /// <summary>
        /// Constructs a <see cref="DataHashUpdater"/>
        /// </summary>
        /// <param name="pDataHash">Data you want to diff.</param>
        public DataHashUpdater(IDataHash pDataHash)
        {
            // The snapshot is taken before storing the live hash, so diffs start from the state at
            // construction.
            m_oSnapshot = pDataHash.Snapshot();
            m_oData = pDataHash;
        }

        /// <summary>
        /// Gets the underlying <see cref="DataHash"/> that is being watched.
        /// This <see cref="DataHash"/> is mutable.
        /// </summary>
        public IDataHash Data
        {
            get { return m_oData; }
        }

        /// <summary>
        /// Gets an immutable snapshot of the <see cref="DataHash"/> that is being watched.
        /// </summary>
        public IDataHash Snapshot
        {
            get { return m_oSnapshot; }
        }

        /// <summary>
        /// Takes a snapshot of the underlying <see cref="DataHash"/>. This snapshot will be used
        /// for diffs in the future.
        /// </summary>
        public void TakeSnapshot()
        {
            m_oSnapshot = m_oData.Snapshot();
        }

        /// <summary>
        /// Takes a snapshot of an arbitrary <see cref="DataHash"/>. Thit snapshot will be used for
        /// diffs in the future.
        /// </summary>
        /// <param name="pDataHash">Arbitrary <see cref="DataHash"/> you want to watch.</param>
        public void TakeSnapshot(IDataHash pDataHash)
        {
            // The watched hash and the snapshot are replaced together so that later diffs compare
            // the same object.
            m_oData = pDataHash;
            m_oSnapshot = pDataHash.Snapshot();
        }

        /// <summary>
        /// Tells the caller if the <see cref="DataHash "/> has differences from the
        /// snapshot.
        /// </summary>
        /// <param name="key">Key to the object you want to test if different.</param>
        /// <param name="valueToCompare">The value you want to compare to the snapshot with.
        /// This value 'can' be null, but the corresponding key in the snapshot 'cannot'.
        /// </param>
        /// <returns>True if different. False if it is not different,
        /// or if there is no comparison
        /// function (Comparable) for this given object.</returns>
        public bool DiffersFromSnapshot(string key, object valueToCompare)
        {
            // The comparer is chosen by the new value's type, so the snapshot value is converted
            // to that type; a null new value throws here.
            Func<object, object, bool> comparer = CompareUtilities.GetComparer(valueToCompare);

            // A type with no comparer never counts as different, so such values are never set
            // through the snapshot path.
            if (comparer != null && !comparer(m_oSnapshot.Get(key), valueToCompare))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates an entry only if it is different.
        /// </summary>
        /// <param name="key">Key you want to insert.</param>
        /// <param name="newValue">New entry that will be inserted.</param>
        public void UpdateEntry(string key, object newValue)
        {
            //This function uses the snpashot to update different data. If there is
            //no change from the snapshot, make another attempt and see if there is a difference.
            if (DiffersFromSnapshot(key, newValue))
            {
                m_oData.Set(key, newValue);
                return;
            }

            // If the value equals the snapshot, it is still written when the live hash has drifted
            // from the snapshot.
            object prev = m_oData.Get(key);
            Func<object, object, bool> comparer = CompareUtilities.GetComparer(newValue);
            // comparer is null for types without a comparer; such values are always written.
            bool changed = comparer == null || !comparer(prev, newValue);

            // Check to see if we should update.
            if ((prev == null && newValue != null) || changed)
            {
                // A stored null is treated as different from any non-null value; otherwise the
                // comparer result decides.
                m_oData.Set(key, newValue);
            }
        }

        /// <summary>
        /// Performs an Update Entry based on a specific condition. Useful for 
        /// using delegates to test for different inputs.
        /// </summary>
        /// <param name="key">Key of the object you want to update.</param>
        /// <param name="newValue">New value to put in.</param>
        /// <param name="condition">Condition that will be tested.</param>
        public void UpdateEntry(string key, object newValue, Func<bool> condition)
        {
            // A null condition means no update.
            if (condition != null && condition())
            {
                UpdateEntry(key, newValue);
            }
        }

        /// <summary>
        /// A wrapper around calling the data hash's set method.
        /// </summary>
        /// <param name="key">Key of the object you want to insert.</param>
        /// <param name="newValue">New value you want to insert.</param>
        public void Set(string key, object newValue)
        {
            // Unlike UpdateEntry, this writes with no diff check; a null value is ignored by
            // DataHash.Set.
            m_oData.Set(key, newValue);
        }

        /// <summary>
        /// A wrapper around calling the data hash's set method, and also
        /// it takes in a condition that determines the behavior of whether to
        /// perform the operation or not.
        /// </summary>
        /// <param name="key">Key you want to insert.</param>
        /// <param name="newValue">New value you want to insert.</param>
        /// <param name="condition">Condition whose evaluation deicdes whether to call the set
        /// function or not.</param>
        public void Set(string key, object newValue, Func<bool> condition)
        {
            // A null condition skips the set.
            if (condition != null && condition())
            {
                Set(key, newValue);
            }
        }

        /// <summary>
        /// A wrapper around calling the data hash's set function with an additional
        /// method to set it with a string type.
        /// </summary>
        /// <param name="key">Key you want to insert.</param>
        /// <param name="o">Object you want to use as a string.</param>
        public void SetString(string key, object o)
        {
            m_oData.SetString(key, o);
        }
    }
}
