/*
 * Holds one PDF object under an ID together with the time it was last replaced. The constructors
 * and SetObject store either a Clone of the given object or one parsed from a string, and stamp it
 * with the current local time. SetObjectWithTime replaces the object only when the supplied time
 * is later than the stored one, so older updates are ignored. GetObject hands out the stored
 * instance itself.
 */
using System;
using DradeZa.PDFTypes;

namespace DradeZa.Util
{
    internal class GlobalPDFResItem
    {

        private String mID;
        private PDFObject mPDFObject;
        /// <summary>
        /// The time of the last replacement, which SetObjectWithTime compares against.
        /// </summary>
        private System.DateTime mTime;

        internal GlobalPDFResItem(String pID, PDFObject pPDFObject)
        {
            mID = pID;
            mPDFObject = pPDFObject.Clone();
            mTime = System.DateTime.Now;
        }

        internal GlobalPDFResItem(String pID, String pPDFObject)
        {
            mID = pID;
            mPDFObject = PDFObject.ParseData(pPDFObject);
            mTime = System.DateTime.Now;
        }

        internal void SetObject(PDFObject pPDFObject)
        {
            mPDFObject = pPDFObject.Clone();
            mTime = System.DateTime.Now;
        }

        internal void SetObject(String pPDFObject)
        {
            mPDFObject = PDFObject.ParseData(pPDFObject);
            mTime = System.DateTime.Now;
        }

        internal String GetID() { return mID; }
        internal PDFObject GetObject() { return mPDFObject; }
        internal System.DateTime GetTime() { return mTime; }

        internal bool SetObjectWithTime(String pPDFObject, System.DateTime pTime)
        {
            // The comparison is strict, so an update with an equal timestamp is rejected and
            // returns false.
            if (pTime > mTime)
            {
                mPDFObject = PDFObject.ParseData(pPDFObject);
                mTime = pTime;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same time rule as the string overload, but stores a Clone instead of parsing.
        /// </summary>
        internal bool SetObjectWithTime(PDFObject pPDFObject, System.DateTime pTime)
        {
            if (pTime > mTime)
            {
                mPDFObject = pPDFObject.Clone();
                mTime = pTime;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
