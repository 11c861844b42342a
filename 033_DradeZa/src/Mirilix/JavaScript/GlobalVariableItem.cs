/*
 * Holds one global script value together with a persistence flag, and keeps VarType in step with
 * the value. Every assignment to Value reclassifies it, and the constructor assigns through that
 * property, so VarType is set from the start.
 */
using System;

namespace Mirilix.JavaScript
{

    #region GlobalVariableItem

    public class GlobalVariableItem
    {
        
        #region Enumerators

        public enum VarTypeEnum
        {
            Object,
            String,
            Number,
            Boolean,
        }

        #endregion

        
        #region Backing Store

        private object mValue;
        private VarTypeEnum mVarType;
        private bool mPersistant;

        #endregion

        
        #region Constructor

        public GlobalVariableItem(object pObject, bool pPeristant)
        {
            Value = pObject;
            Persistant = pPeristant;
        }

        #endregion


        #region Read-only Properties
        
        public VarTypeEnum VarType
        {
            get
            {
                return mVarType;
            }
            private set
            {
                mVarType = value;
            }
        }

        #endregion

        #region Public Properties

        public object Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
                // Only string, double and bool get their own type. Null, an int or any other value
                // is classed as Object, since "is" fails on null and does not convert between
                // numeric types.
                if (mValue is string)
                {
                    VarType = VarTypeEnum.String;
                }
                else if (mValue is double)
                {
                    VarType = VarTypeEnum.Number;
                }
                else if (mValue is bool)
                {
                    VarType = VarTypeEnum.Boolean;
                }
                else
                {
                    VarType = VarTypeEnum.Object;
                }
            }
        }

        /// <summary>
        /// Stored as given; nothing in this class reads it.
        /// </summary>
        public bool Persistant
        {
            get
            {
                return mPersistant;
            }
            set
            {
                mPersistant = value;
            }
        }

        #endregion

    }

    #endregion

}   //namespace Mirilix.JavaScript
