/*
 * Keeps the constructor's object for a type test through Utilities.Is and for As, which builds a T
 * around it.
 */
using System;
namespace Mirilix.Interop.acad
{
    public class InteropMirilixBase
    {
        private object m_oThis;
        public InteropMirilixBase(object thisObj)
        {
            m_oThis = thisObj;
        }
        public bool Is<T>()
        {
            return Utilities.Is<T>(m_oThis);
        }
        public T As<T>()
        {
            return (T)Activator.CreateInstance(typeof(T), m_oThis);
        }
    }
}
