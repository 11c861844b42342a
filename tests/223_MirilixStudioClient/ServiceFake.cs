using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// An interface of the collaboration client answered by name: the given members answer from their
    /// arguments, the others return their type's default; every call is recorded with its arguments (as the answer left
    /// them) and its name last.
    /// </summary>
    internal sealed class ServiceFake<T> : RealProxy
    {
        private readonly List<object[]> m_oCalls;
        private readonly Dictionary<string, Func<object[], object>> m_oAnswers;

        private ServiceFake(List<object[]> pCalls, Dictionary<string, Func<object[], object>> pAnswers) : base(typeof(T))
        {
            m_oCalls = pCalls;
            m_oAnswers = pAnswers;
        }

        public static T Make(List<object[]> pCalls, Dictionary<string, Func<object[], object>> pAnswers)
        {
            return (T)new ServiceFake<T>(pCalls, pAnswers).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage pMessage)
        {
            var call = (IMethodCallMessage)pMessage;
            var recorded = new object[call.ArgCount + 1];
            Array.Copy(call.Args, recorded, call.ArgCount);
            recorded[call.ArgCount] = call.MethodName;
            lock (m_oCalls) m_oCalls.Add(recorded);
            Func<object[], object> answer;
            if (!m_oAnswers.TryGetValue(call.MethodName, out answer))
                return new ReturnMessage(Default(((MethodInfo)call.MethodBase).ReturnType), null, 0, call.LogicalCallContext, call);
            try
            {
                return new ReturnMessage(answer(recorded), null, 0, call.LogicalCallContext, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }

        private static object Default(Type pType)
        {
            return pType.IsValueType && pType != typeof(void) ? Activator.CreateInstance(pType) : null;
        }
    }
}
