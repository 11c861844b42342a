using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;

namespace SelviDex
{
    /// <remarks>
    /// An override of the DataHash class that adds a new HashTable
    /// of entries that represent the neutrality of each setting.  A hash set is used here
    /// because the only way for an object to become neutral, from linking up with another object,
    /// is to compare it.  This means that the only way an object becomes neutral, is if one of its
    /// entries is different than every other object it has been compared to.  Once neutral,
    /// an object will never become non-neutral, because the preference will have been previously neutralized.  
    ///  
    /// Using this pattern we can keep track of neutrality and minimize the number of hash checks.
    /// </remarks>
    public class IntersectedDataHash : DataHash, IDataHash, IDeepCopyable<IntersectedDataHash>
    {
        private HashSet<string> m_oNeutralSettings;

        public IntersectedDataHash()
        {
            // Neutral keys match case-insensitively in the current culture, while the settings
            // table is case-sensitive.
            m_oNeutralSettings = new HashSet<string>(System.StringComparer.CurrentCultureIgnoreCase);
        }

        private void UpdateHash(string key)
        {
            // Remove and then Add keep the set to one copy of the key with the latest casing; a
            // plain Add would keep the old one.
            m_oNeutralSettings.Remove(key);
            m_oNeutralSettings.Add(key);
        }

        /// <summary>
        /// Returns a HashSet of neutral setting names.
        /// </summary>
        public HashSet<string> NeutralSettings
        {
            get { return m_oNeutralSettings; }
            // A null value makes IsNeutral throw.
            set { m_oNeutralSettings = value; }
        }

        /// <summary>
        /// Tests if the pKey is a neutral setting by checking the m_oNeutralSettings HashTable
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Returns True if neutral, False if not.</returns>
        public override bool IsNeutral(string key)
        {
            if (m_oNeutralSettings.Contains(key))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Updates the neutrality HashTable by comparing each key in  the pDataHash to this.
        /// </summary>
        /// <param name="pDataHash">The settings to intersect with this.</param>
        public void Intersect(IDataHash data)
        {
            // Keys present only here are left as they are; keys only in the other hash are added,
            // and keys present in both with differing values become neutral.
            if (data != null)
            {
                foreach (string key in data.Table.Keys)
                {
                    if (Table.Contains(key))
                    {
                        object thisObj = Table[key];
                        object otherObj = data.Table[key];

                        if (thisObj == null && otherObj != null)
                        {
                            // A null on only one side counts as a difference.
                            Update(key);
                        }
                        else if (thisObj != null && otherObj == null)
                        {
                            Update(key);
                        }
                        else if (thisObj == null && otherObj == null)
                        {
                            // Set ignores null, so this leaves both sides as they are.
                            Set(key, null);
                        }
                        else
                        {
                            Type t1 = thisObj.GetType();
                            Type t2 = otherObj.GetType();

                            //We only want to know if there is a difference between two items
                            //with the same type.
                            if (t1 == t2)
                            {
                                var comparer = CompareUtilities.GetComparer(t1);

                                //Null check because even though they are of the same type, there might not be a
                                //registered comparison function for that type.
                                if (comparer != null)
                                {
                                    //If there is a difference, update the hashed table of differences
                                    //and make sure that the key mentions null because this is what is considered
                                    //differences in this implementation.
                                    if (!comparer(thisObj, otherObj))
                                    {
                                        UpdateHash(key);
                                        // A neutral key stores null so TransferTo skips it and
                                        // controls show no value.
                                        OverrideEntry(key, null);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Set skips null, so a null in the other hash does not add the key.
                        Set(key, data.Table[key]);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a key into the hash table and subsequently sets the value to null.
        /// </summary>
        /// <param name="key">The key of the object.</param>
        private void Update(string key)
        {
            UpdateHash(key);
            OverrideEntry(key, null);
        }

        /// <summary>
        /// Transfers the entries in the current <see cref="IntersectedDataHash"/> to the specified
        /// input settings.
        /// </summary>
        /// <param name="settings">The settings to update with changes.</param>
        public void TransferTo(IDataHash settings, System.Func<int> update)
        {
            foreach (string key in Table.Keys)
            {
                // "Index" identifies the source page setup, so it is never pushed to the target.
                if (key == "Index") continue;

                object value = Table[key];

                // Null marks a neutral entry, so the target keeps its own value for that key.
                if (value != null)
                {
                    settings.Set(key, value);
                }
            }

            if (update != null)
            {
                // The return value of update is not used.
                update();
            }
        }

        /// <summary>
        /// Returns a deep copy of this class.
        /// </summary>
        /// <returns>A deep copy of this class.</returns>
        public new IntersectedDataHash DeepCopy()
        {
            IntersectedDataHash deepCopy = new IntersectedDataHash();
            deepCopy.m_oNeutralSettings = CopyUtilities.DeepCopy(this.m_oNeutralSettings);
            deepCopy.m_oSettings = CopyUtilities.DeepCopy(this.m_oSettings);

            return deepCopy;
        }

        public override IDataHash Snapshot()
        {
            return this.DeepCopy();
        }
    }
}
