using System;
using System.Collections;
using System.Collections.Generic;

namespace SelviDex
{
    /// <summary>
    /// Copies by looking up an exact runtime type in Copiers; unregistered reference types are
    /// dropped as null.
    /// </summary>
    public static class CopyUtilities
    {
        /// <summary>
        /// Captures a "Deep" copy of the object by copying the object references
        /// instead of sharing them between objects.
        /// </summary>
        /// <typeparam name="T">The type of the source.</typeparam>
        /// <param name="source">Source object to be copied.</param>
        /// <returns>"Deep" copy of the source object. If a "Deep" copy could not
        /// be made, null will be returned. Exceptions will not be thrown.</returns>
        public static T DeepCopy<T>(T source)
        {
            //If the object is null, then there is nothing to copy.
            if (source == null)
                return default(T);

            //Ensure that we have the correct copier.
            Type t = source.GetType();

            //If this is a value type than it is encapsulated by the higher level copier.
            if (t.IsValueType)
                return source;

            // Value types are returned as-is because boxing already copies them; only registered
            // reference types are copied.
            Func<object, object> copier = Copiers.GetCopier(t);
            if (copier != null)
            {
                return (T)copier(source);
            }

            return default(T);
        }
    }

    /// <summary>
    /// This class contains all of the lamba objects needed to get a
    /// copier without multiple levels of inheritance. Future Mirilix
    /// developers may use this class as a guide to how to perform
    /// copies on existing Mirilix objects.
    /// </summary>
    public static class Copiers
    {
        private static Dictionary<Type, Func<object, object>> m_oCopiers = new Dictionary<Type, Func<object, object>>();

        static Copiers()
        {
            // This table is the only place that decides which reference types survive a deep copy.
            m_oCopiers.Add(typeof(SupportedFileType), CopySupportedFileType);
            m_oCopiers.Add(typeof(SupporedColorDepth), CopySupportedColorDepth);
            m_oCopiers.Add(typeof(string), CopyString);
            m_oCopiers.Add(typeof(string[]), CopyStringArray);
            m_oCopiers.Add(typeof(Hashtable), CopyHashTable);
            // Each closed List type needs its own entry because the lookup uses exact types; a
            // List<Media> is not listed, so it is not copied.
            m_oCopiers.Add(typeof(List<SupportedFileType>), CopyList);
            m_oCopiers.Add(typeof(List<SupporedColorDepth>), CopyList);
            m_oCopiers.Add(typeof(List<string>), CopyList);
            m_oCopiers.Add(typeof(Media), CopyMedia);
            m_oCopiers.Add(typeof(HashSet<string>), CopyHashSet);
        }

        public static object CopySupportedFileType(object supportedFileType)
        {
            SupportedFileType f = supportedFileType as SupportedFileType;
            SupportedFileType copy = new SupportedFileType(f);
            return copy;
        }

        public static object CopySupportedColorDepth(object supportedColorDepth)
        {
            SupporedColorDepth c = supportedColorDepth as SupporedColorDepth;
            SupporedColorDepth copy = new SupporedColorDepth(c);
            return copy;
        }

        public static object CopyString(object str)
        {
            // string.Copy makes a new instance even though strings are immutable.
            return string.Copy((string)str);
        }

        public static object CopyStringArray(object stringArray)
        {
            string[] stringArr = (string[])stringArray;
            string[] copy = new string[stringArr.Length];
            // Strings are immutable, so copying the array references is enough for a deep copy.
            stringArr.CopyTo(copy, 0);
            return copy;
        }

        public static object CopyMedia(object media)
        {
            Media m = media as Media;
            Media copy = new Media(m);

            return copy;
        }

        /// <summary>
        /// It is not possible to clone a recursively instantiated generic.
        /// This is the work around for making a deep copy of lists.
        /// </summary>
        /// <param name="list">Generic object.</param>
        /// <returns>A deep copy.</returns>
        public static object CopyList(object list)
        {
            Type[] generic = GetGenericParameter(list);

            // A list of an unsupported element type gives null.
            if (generic.Length > 0)
            {
                Type t = generic[0];

                //There is no way to switch on a type...So we have if-else blocked clauses here.
                if (t == typeof(SupportedFileType))
                {
                    return CopyListItems<SupportedFileType>((List<SupportedFileType>)list);
                }
                else if (t == typeof(SupporedColorDepth))
                {
                    return CopyListItems<SupporedColorDepth>((List<SupporedColorDepth>)list);
                }
                else if (t == typeof(string))
                {
                    return CopyListItems<string>((List<string>)list);
                }
                else if (t == typeof(Media))
                {
                    return CopyListItems<Media>((List<Media>)list);
                }
            }

            return null;
        }

        /// <summary>
        /// Extracts the generic object of the list so that it casting
        /// is done in the right place.
        /// </summary>
        /// <param name="list">The list being copied.</param>
        /// <returns>The type of the generic object in the list.</returns>
        private static Type[] GetGenericParameter(object list)
        {
            Type t = list.GetType();
            Type[] generics = t.GetGenericArguments();

            return generics;
        }

        /// <summary>
        /// Copies items in the list for deep copying.
        /// </summary>
        /// <typeparam name="T">Type of the List.</typeparam>
        /// <param name="list">List to be copied into a deep copy.</param>
        /// <returns>A deep copy of the list.</returns>
        private static List<T> CopyListItems<T>(List<T> list)
        {
            List<T> ls = list;
            List<T> deepCopy = new List<T>();

            foreach (T item in ls)
            {
                // Each item is copied by its own registered copier; items with no copier become
                // null but keep their position.
                deepCopy.Add(CopyUtilities.DeepCopy<T>(item));
            }

            return deepCopy;
        }

        public static object CopyHashTable(object hashTable)
        {
            Hashtable ht = hashTable as Hashtable;
            Hashtable copy = new Hashtable();

            // Every key must be a string or the foreach cast throws; values without a copier are
            // kept as null entries.
            foreach (string key in ht.Keys)
            {
                copy.Add(key, CopyUtilities.DeepCopy<object>(ht[key]));
            }

            return copy;
        }

        /// <summary>
        /// A set of any element type other than string gives null.
        /// </summary>
        public static object CopyHashSet(object hashSet)
        {
            Type[] generic = GetGenericParameter(hashSet);

            if (generic.Length > 0)
            {
                Type t = generic[0];

                if (t == typeof(string))
                {
                    return CopyHashSetItems<string>((HashSet<string>)hashSet);
                }
            }

            return null;
        }

        private static HashSet<T> CopyHashSetItems<T>(HashSet<T> hashSet)
        {
            HashSet<T> hs = hashSet;
            // The copy keeps the source's comparer, so a case-insensitive set stays case-insensitive.
            HashSet<T> deepCopy = new HashSet<T>(hs.Comparer);

            foreach (T item in hs)
            {
                deepCopy.Add(CopyUtilities.DeepCopy<T>(item));
            }

            return deepCopy;
        }

        /// <summary>
        /// Returns a copier given a type.
        /// </summary>
        /// <param name="t">Copier used to create deep copes.</param>
        /// <returns></returns>
        public static Func<object, object> GetCopier(Type t)
        {
            Func<object, object> copier;
            // The lookup is by exact type, so subclasses of a registered type get null.
            if (m_oCopiers.TryGetValue(t, out copier))
            {
                return copier;
            }

            return null;
        }
    }
}
