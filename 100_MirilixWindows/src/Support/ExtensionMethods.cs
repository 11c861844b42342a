/*
 * Returns a copy of the array one element shorter, skipping the given index: for five items and
 * index 2, items 0–1 and then 3–4 are copied.
 */
using System;





namespace Mirilix.Windows.Support
{
   public static  class ExtensionMethods
    {
       public  static T[] RemoveAt<T>(this T[] pArray, int pIndex)
       {
           T[] newArray = new T[pArray.Length - 1];

           if (pIndex > 0)
           {
               Array.Copy(pArray, 0, newArray, 0, pIndex);
           }

           if (pIndex < pArray.Length - 1)
           {
               Array.Copy(pArray, pIndex + 1, newArray, pIndex, pArray.Length - pIndex - 1);
           }

           return newArray;

       }
    }
}
