using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Caldaria.WorkOrganizer.Tests.BusinessLayout
{
    /// <summary>
    /// A test double of an interface: each member answers what the test set for its name (a
    /// property getter is named get_X), every other member the default of its return type. The
    /// names of the members called are recorded in Calls.
    /// </summary>
    internal class TestDouble<T> : RealProxy where T : class
    {
        private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();

        public TestDouble() : base(typeof(T))
        {
        }

        public List<string> Calls { get; } = new List<string>();

        public T Object => (T)GetTransparentProxy();

        public TestDouble<T> Answer(string memberName, Func<object[], object> answer)
        {
            _answers[memberName] = answer;
            return this;
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            Calls.Add(call.MethodName);
            object result = _answers.TryGetValue(call.MethodName, out var answer)
                ? answer(call.Args)
                : returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
