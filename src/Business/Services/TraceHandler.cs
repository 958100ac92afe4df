/*
 * A Unity interception handler that traces service-layer calls around the rest of the handler
 * pipeline. Invoke opens a method call scope. Then, as each logger filter flag and
 * ConfiguratorControler.ShouldLog allow, it enters a trace context and logs the method name and
 * the input arguments. It calls the next handler, then logs the return value, the output values
 * and any exception the call reported, and finally leaves the context. GetInputParameters turns an
 * argument collection into InputParameterEntity items for CustomXmlDescriptor to describe. Any
 * exception thrown inside Invoke is published and rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using Microsoft.Practices.Unity.InterceptionExtension;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Diagnostics;
using Quasaren.Core.Diagnostics.ConfigModels;
using Quasaren.Core.Exceptions;
using Quasaren.Core.Runtime.Serialization;


namespace Quasaren.Core.Business.Services
{
    class TraceHandler : ICallHandler
    {
        #region ICallHandler Members

        /// <summary>
        /// Position of this handler in the Unity handler chain; this class only stores it.
        /// </summary>
        private int _order;
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        public IMethodReturn Invoke(Microsoft.Practices.Unity.InterceptionExtension.IMethodInvocation input, GetNextHandlerDelegate getNext)
        {
            // Stays null only when an exception escapes, and in that case it is never returned.
            IMethodReturn result = null;

            try
            {
                // The scope created from the intercepted method is disposed when Invoke leaves,
                // after the finally block below has left the trace context.
                using (ServiceHelper.CreateMethodCall(input.MethodBase))
                {
                    try
                    {
                        if (LoggerConfigSection.Default.File.Filter.IsMethodEnabled && Quasaren.Core.Configuration.ConfiguratorControler.ShouldLog)
                        {
                            // Entering and leaving the context both depend on the same IsMethodEnabled
                            // and ShouldLog checks, so they must stay paired; a change of setting
                            // during the call can unbalance them. The leave runs even if a logging
                            // step throws.
                            TraceLogger.EnterNewContext(input.MethodBase.DeclaringType.Name, SectionKind.Method);
                            TraceLogger.LogMethod(input.MethodBase.DeclaringType.Name, input.MethodBase.Name);
                        }

                        // Each logging step checks its own filter flag along with ShouldLog, so
                        // input logging can be on while method-name logging is off.
                        if (LoggerConfigSection.Default.File.Filter.IsMethodInputEnabled && Quasaren.Core.Configuration.ConfiguratorControler.ShouldLog)
                        {
                            TraceLogger.LogInputParameters(CustomXmlDescriptor.Describe(GetInputParameters(input.Arguments)));
                        }

                        // The returned IMethodReturn carries the return value, the out and ref
                        // values in Outputs, and any exception the call reported in Exception.
                        result = getNext()(input, getNext);

                        if (LoggerConfigSection.Default.File.Filter.IsMethodOutputEnabled && Quasaren.Core.Configuration.ConfiguratorControler.ShouldLog)
                        {
                            // Output logging describes the return value and the Outputs
                            // collection, reusing the same GetInputParameters conversion as the
                            // inputs.
                            string outputXml = CustomXmlDescriptor.Describe(result.ReturnValue);

                            TraceLogger.LogMethodOutput(outputXml, CustomXmlDescriptor.Describe(GetInputParameters(result.Outputs)));
                        }

                        // The reported exception is only logged here, not thrown, so the caller
                        // still receives it through the returned result.
                        if (result.Exception != null && LoggerConfigSection.Default.File.Filter.IsExceptionEnabled && Quasaren.Core.Configuration.ConfiguratorControler.ShouldLog)
                        {
                            TraceLogger.LogException(result.Exception, "Couche service", ExceptionLogger.GetXmlVersion(result.Exception));
                        }
                    }
                    finally
                    {
                        // Also runs when the next handler throws, so the context opened above is
                        // left before the exception reaches the outer catch.
                        if (LoggerConfigSection.Default.File.Filter.IsMethodEnabled && Quasaren.Core.Configuration.ConfiguratorControler.ShouldLog)
                        {
                            TraceLogger.LeaveCurrentContext();
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // A bare throw after publishing keeps the original exception and its stack trace
                // for the caller.
                ExceptionLogger.Publish(ex, "TraceHandler");

                throw;
            }
            return result;
        }


        #endregion

        #region methods static

        /// <summary>
        /// Builds one entry per parameter in collection order, holding its type, value, name and
        /// declared position.
        /// </summary>
        private List<InputParameterEntity> GetInputParameters(IParameterCollection parameters)
        {
            List<InputParameterEntity> result = new List<InputParameterEntity>();

            for (int i = 0; i < parameters.Count; i++)
            {
                // The type recorded is the runtime type of each argument value, or the parameter's
                // type for a null argument (an out parameter before the call, for one).
                result.Add(new InputParameterEntity(parameters[i] == null ? parameters.GetParameterInfo(i).ParameterType : parameters[i].GetType(), parameters[i], parameters.GetParameterInfo(i).Name, parameters.GetParameterInfo(i).Position));
            }
            return result;
        }


        /// <summary>
        /// Serializes obj with SoapFormatter into memory and decodes the bytes as UTF-8; null gives
        /// an empty string.
        /// </summary>
        private static string GetObjectXmlSerialization(Object obj)
        {
            if (obj != null)
            {
                SoapFormatter formatter = new SoapFormatter();

                using (MemoryStream stream = new MemoryStream())
                {
                    formatter.Serialize(stream, obj);
                    return Encoding.UTF8.GetString(stream.ToArray());
                }

            }

            return string.Empty;
        }

        #endregion
    }
}
