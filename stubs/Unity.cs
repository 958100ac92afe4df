// Stand-in for the Unity 2/3 container (Microsoft.Practices.Unity) and its interception extension
// (Microsoft.Practices.Unity.InterceptionExtension), which no package registry serves here.
// Registration and resolution hand on to the served Unity 5 package (namespace Unity); the
// interception (policies, matching rules, the call-handler pipeline and the interface
// interceptor, a RealProxy over the contract) is this file's own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer
    {
        IUnityContainer AddNewExtension<TExtension>() where TExtension : UnityContainerExtension, new();

        TConfigurator Configure<TConfigurator>() where TConfigurator : UnityContainerExtension;

        IUnityContainer RegisterType<TFrom, TTo>() where TTo : TFrom;

        T Resolve<T>();
    }

    public abstract class UnityContainerExtension
    {
        /// <summary>
        /// Gives the extension its say over an object the container has just resolved as type.
        /// </summary>
        protected internal virtual object OnResolved(Type type, object resolved)
        {
            return resolved;
        }
    }

    public class UnityContainer : IUnityContainer
    {
        private readonly global::Unity.IUnityContainer _container = new global::Unity.UnityContainer();
        private readonly List<UnityContainerExtension> _extensions = new List<UnityContainerExtension>();

        public IUnityContainer AddNewExtension<TExtension>() where TExtension : UnityContainerExtension, new()
        {
            _extensions.Add(new TExtension());
            return this;
        }

        public TConfigurator Configure<TConfigurator>() where TConfigurator : UnityContainerExtension
        {
            return _extensions.OfType<TConfigurator>().FirstOrDefault();
        }

        public IUnityContainer RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            global::Unity.UnityContainerExtensions.RegisterType<TFrom, TTo>(_container);
            return this;
        }

        public T Resolve<T>()
        {
            object resolved = global::Unity.UnityContainerExtensions.Resolve<T>(_container);
            foreach (UnityContainerExtension extension in _extensions)
            {
                resolved = extension.OnResolved(typeof(T), resolved);
            }
            return (T)resolved;
        }
    }
}

namespace Microsoft.Practices.Unity.InterceptionExtension
{
    public delegate IMethodReturn InvokeHandlerDelegate(IMethodInvocation input, GetNextHandlerDelegate getNext);

    public delegate InvokeHandlerDelegate GetNextHandlerDelegate();

    public interface ICallHandler
    {
        int Order { get; set; }

        IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext);
    }

    public interface IMatchingRule
    {
        bool Matches(MethodBase member);
    }

    public interface IInterceptor
    {
    }

    public interface IParameterCollection
    {
        int Count { get; }

        object this[int index] { get; }

        ParameterInfo GetParameterInfo(int index);
    }

    /// <summary>
    /// Unity's IMethodInvocation also offers CreateMethodReturn and CreateExceptionMethodReturn.
    /// This one lacks them, so a handler here can only pass on the result that getNext returns.
    /// </summary>
    public interface IMethodInvocation
    {
        MethodBase MethodBase { get; }

        IParameterCollection Arguments { get; }

        object Target { get; }
    }

    /// <summary>
    /// Read-only here. In Unity a handler can set ReturnValue and Exception to change what the
    /// caller gets.
    /// </summary>
    public interface IMethodReturn
    {
        object ReturnValue { get; }

        IParameterCollection Outputs { get; }

        Exception Exception { get; }
    }

    public class AlwaysMatchingRule : IMatchingRule
    {
        public bool Matches(MethodBase member)
        {
            return true;
        }
    }

    /// <summary>
    /// Intercepts the calls made through the contract interface.
    /// </summary>
    public class InterfaceInterceptor : IInterceptor
    {
    }

    public class PolicyDefinition
    {
        private readonly List<IMatchingRule> _rules = new List<IMatchingRule>();
        private readonly List<ICallHandler> _handlers = new List<ICallHandler>();

        public PolicyDefinition AddMatchingRule<TRule>() where TRule : IMatchingRule, new()
        {
            _rules.Add(new TRule());
            return this;
        }

        public PolicyDefinition AddCallHandler<THandler>() where THandler : ICallHandler, new()
        {
            _handlers.Add(new THandler());
            return this;
        }

        internal IEnumerable<ICallHandler> HandlersFor(MethodBase method)
        {
            return _rules.Count > 0 && _rules.All(r => r.Matches(method)) ? _handlers : Enumerable.Empty<ICallHandler>();
        }
    }

    /// <summary>
    /// The container extension that wraps resolved contracts in a proxy running the policies'
    /// call handlers around every call.
    /// </summary>
    public class Interception : UnityContainerExtension
    {
        private readonly List<PolicyDefinition> _policies = new List<PolicyDefinition>();
        private readonly Dictionary<Type, IInterceptor> _interceptors = new Dictionary<Type, IInterceptor>();

        /// <summary>
        /// policyName is not kept here, so every call adds another policy. Unity registers each
        /// policy under its name.
        /// </summary>
        public PolicyDefinition AddPolicy(string policyName)
        {
            var policy = new PolicyDefinition();
            _policies.Add(policy);
            return policy;
        }

        public Interception SetInterceptorFor<T>(IInterceptor interceptor)
        {
            _interceptors[typeof(T)] = interceptor;
            return this;
        }

        protected internal override object OnResolved(Type type, object resolved)
        {
            if (resolved == null || !type.IsInterface || !(_interceptors.ContainsKey(type) && _interceptors[type] is InterfaceInterceptor))
                return resolved;
            return new InterceptingProxy(type, resolved, _policies).GetTransparentProxy();
        }

        private class InterceptingProxy : RealProxy
        {
            private readonly object _target;
            private readonly List<PolicyDefinition> _policies;

            public InterceptingProxy(Type contract, object target, List<PolicyDefinition> policies)
                : base(contract)
            {
                _target = target;
                _policies = policies;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var input = new MethodInvocation(_target, call.MethodBase, call.Args);
                List<ICallHandler> handlers = _policies.SelectMany(p => p.HandlersFor(call.MethodBase)).OrderBy(h => h.Order).ToList();

                int next = 0;
                GetNextHandlerDelegate getNext = null;
                getNext = () =>
                {
                    if (next < handlers.Count)
                    {
                        ICallHandler handler = handlers[next++];
                        return handler.Invoke;
                    }
                    return (invocation, ignored) => ((MethodInvocation)invocation).InvokeTarget();
                };
                IMethodReturn result = getNext()(input, getNext);

                if (result.Exception != null)
                    return new ReturnMessage(result.Exception, call);
                return new ReturnMessage(result.ReturnValue, input.Values, input.Values.Length, call.LogicalCallContext, call);
            }
        }

        private class MethodInvocation : IMethodInvocation
        {
            public MethodInvocation(object target, MethodBase method, object[] values)
            {
                Target = target;
                MethodBase = method;
                Values = values;
                Arguments = new ParameterCollection(values, method.GetParameters(), p => true);
            }

            public object Target { get; private set; }

            public MethodBase MethodBase { get; private set; }

            public IParameterCollection Arguments { get; private set; }

            internal object[] Values { get; private set; }

            internal IMethodReturn InvokeTarget()
            {
                try
                {
                    object returnValue = MethodBase.Invoke(Target, Values);
                    return new MethodReturn(returnValue, new ParameterCollection(Values, MethodBase.GetParameters(), p => p.ParameterType.IsByRef), null);
                }
                catch (TargetInvocationException ex)
                {
                    return new MethodReturn(null, new ParameterCollection(Values, MethodBase.GetParameters(), p => false), ex.InnerException);
                }
            }
        }

        private class MethodReturn : IMethodReturn
        {
            public MethodReturn(object returnValue, IParameterCollection outputs, Exception exception)
            {
                ReturnValue = returnValue;
                Outputs = outputs;
                Exception = exception;
            }

            public object ReturnValue { get; private set; }

            public IParameterCollection Outputs { get; private set; }

            public Exception Exception { get; private set; }
        }

        private class ParameterCollection : IParameterCollection
        {
            private readonly object[] _values;
            private readonly ParameterInfo[] _parameters;
            private readonly int[] _indexes;

            public ParameterCollection(object[] values, ParameterInfo[] parameters, Func<ParameterInfo, bool> include)
            {
                _values = values;
                _parameters = parameters;
                _indexes = parameters.Where(include).Select(p => p.Position).ToArray();
            }

            public int Count
            {
                get { return _indexes.Length; }
            }

            public object this[int index]
            {
                get { return _values[_indexes[index]]; }
            }

            public ParameterInfo GetParameterInfo(int index)
            {
                return _parameters[_indexes[index]];
            }
        }
    }
}
