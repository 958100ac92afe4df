using System;
using System.Diagnostics;
using System.Reflection;

using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

using Quasaren.Core.Business.Contract;
using Quasaren.Core.Business.Models.Args;
using Quasaren.Core.Business.Models.Entities;
using Quasaren.Core.Business.Validation.Asserter;

using Quasaren.Core.Collections.Generic;
using Quasaren.Core.Configuration;
using Quasaren.Core.Exceptions;

using Quasaren.Core.Business.Services.ConfigModels;
using Quasaren.Core.Business.Manager;
using Quasaren.Core.Diagnostics.ConfigModels;

namespace Quasaren.Core.Business.Services
{
    /// <summary>
    /// Defines a service helper that will make service calls easier .
    /// </summary>
    public static class ServiceHelper
    {
        /// <summary>
        /// These statics are shared by every caller in the process. _initializedServices records
        /// which contracts already have an interceptor and a registration in the container.
        /// </summary>
        private static readonly Set<Type> _initializedServices = new Set<Type>();
        private static readonly IUnityContainer _servicesContainer = new UnityContainer();

        static ServiceHelper()
        {
            // Every method call on a resolved service passes through TraceHandler, because the
            // matching rule accepts all members.
            _servicesContainer
                .AddNewExtension<Interception>()
                .Configure<Interception>()
                .AddPolicy("Trace Services Logger")
                    .AddMatchingRule<AlwaysMatchingRule>()
                    .AddCallHandler<TraceHandler>();
        }
        
        /// <summary>
        /// Creates a method call object with the log configuration management .
        /// </summary>
        /// <param name="method">Invoking method of the current method call.</param>
        /// <param name="args">Arguments of the invoking method call (<see cref="BaseArgs"/>).</param>
        /// <returns>The method call wrapper (<see cref="MethodCallWrapper"/>).</returns>
        public static MethodCallWrapper CreateMethodCall(MethodBase method, BaseArgs args)
        {
            // When logging is off, an empty wrapper keeps the calling pattern the same without
            // tracing.
            if (ConfiguratorControler.ShouldLog)
            {
                return new DisposableMethodCallWrapper(method, args);
            }
            else
            {
                return new EmptyMethodCallWrapper(method, args);
            }
        }

		/// <summary>
        /// Creates a method call object with the log configuration management .
        /// </summary>
        /// <param name="method">Invoking method of the current method call.</param>
        /// <returns>The method call wrapper (<see cref="MethodCallWrapper"/>).</returns>
        public static MethodCallWrapper CreateMethodCall(MethodBase method)
        {
            // This overload, with no args, also requires timing to be enabled in the file filter
            // of the logger configuration.
            if (ConfiguratorControler.ShouldLog && LoggerConfigSection.Default.File.Filter.IsTimeEnabled)
            {
                return new DisposableMethodCallWrapper(method);
            }
            else
            {
                return new EmptyMethodCallWrapper(method); 
            }
        }

        /// <summary>
        /// Manage the creation of the new manager .
        /// </summary>
        /// <typeparam name="TDefaultManager">The default manager type.</typeparam>
        /// <typeparam name="TContract">The contract of basic manager type.</typeparam>
        /// <param name="methodBase">Invoking method of the current method to obtain the manager.</param>
        /// <returns>The validation service object instance (<typeparamref name="TContract"/>).</returns>
        public static TContract CreateManager<TContract, TDefaultManager>(MethodBase methodBase)
            where TDefaultManager : BaseManager, TContract, new()
            where TContract : IBaseContract
        {
            TContract manager = default(TContract);
            try
            {
                // A configured contract handler can supply another manager. When none is
                // configured or it returns null, TDefaultManager is used.
                ServiceManagerConfigSection serviceManagerConfigSection = new ServiceManagerConfigSection();

                if (serviceManagerConfigSection.ContractHandlers != null)
                {
                    manager = serviceManagerConfigSection.ContractHandlers.CreateManager<TContract, TDefaultManager>(methodBase);
                }
                
                if (manager == null)
                {
                    manager = new TDefaultManager();
                }
            }
            catch (Exception e)
            {
                // Exceptions are published, then reach the caller.
                ExceptionLogger.Publish(e, "Core");
                throw;
            }

            return manager;
        }

        /// <summary>
        /// Manage a services that is initialized for interception .
        /// </summary>
        /// <typeparam name="TContract">The contract of basic service type.</typeparam>
        /// <typeparam name="TService">The basic service type.</typeparam>
        /// <returns>A specialized business service implementation (<typeparamref name="TService"/>).</returns>
        [DebuggerStepThrough]
        public static TContract ResolveService<TContract, TService>() where TContract : IBaseContract where TService : BaseService, TContract
        {
            // The check-then-add on the shared set is locked, so concurrent first calls configure
            // and register a contract once.
            lock (_initializedServices)
            {
                if (!_initializedServices.Contains(typeof(TContract)))
                {
                    _servicesContainer
                        .Configure<Interception>()
                        .SetInterceptorFor<TContract>(new InterfaceInterceptor());

                    // Configures an interface interceptor for the contract before registering it, so
                    // resolved instances are proxies that carry the trace policy.
                    _servicesContainer.RegisterType<TContract, TService>();

                    _initializedServices.Add(typeof(TContract));
                }
            }

            // Resolves a new TService through the container on each call, since the registration
            // gives no lifetime manager.
            return _servicesContainer.Resolve<TContract>();
        }
    }
}
