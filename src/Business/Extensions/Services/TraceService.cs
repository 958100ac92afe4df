/*
 * Sends trace calls to two output channels and passes read, convert and context calls straight to
 * the XML file manager. Each Trace method first checks the global ShouldLog switch and then the
 * logger configuration. If both channels are enabled, the XML file manager writes first and the
 * console manager second. The read, convert and context methods ignore both ShouldLog and the
 * channel settings. The service holds no state, and every call creates fresh manager instances.
 */
using Quasaren.Core.Business.Extensions.Contract;
using Quasaren.Core.Business.Extensions.Models.Args;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Business.Services;
using Quasaren.Core.Configuration;
using Quasaren.Core.Diagnostics.ConfigModels;
using ConsoleTraceManager = Quasaren.Core.Business.Extensions.Manager.Console.TraceManager;
using XmlFileTraceManager = Quasaren.Core.Business.Extensions.Manager.XmlFile.TraceManager;

namespace Quasaren.Core.Business.Extensions.Services
{
    /// <summary>
    /// Implements the trace contract by delegating each call; a manager object lives only for the
    /// call that created it.
    /// </summary>
    public class TraceService : BaseService, ITraceContract
    {
        #region ITraceContract Members

        /// <summary>
        /// Messages reach the file manager, then the console manager, each only if its channel is
        /// enabled; with ShouldLog false nothing is written.
        /// </summary>
        public void TraceMessage(TraceMessageArgs args)
        {
            // This global switch is checked before the per-channel settings, so it turns off every
            // channel at once.
            if (ConfiguratorControler.ShouldLog)
            {
                ITraceContract traceMethodManager;
                // The file and debug settings are checked separately rather than as alternatives,
                // so one message can go to both outputs.
                if (LoggerConfigSection.Default.File.IsEnabled)
                {
                    traceMethodManager = new XmlFileTraceManager();
                    traceMethodManager.TraceMessage(args);
                }

                // The debug channel writes through the console manager and is independent of the
                // file setting.
                if (LoggerConfigSection.Default.Debug.IsEnabled)
                {
                    traceMethodManager = new ConsoleTraceManager();
                    traceMethodManager.TraceMessage(args);
                }
            }
        }


        /// <summary>
        /// SQL traces follow the same gating as messages: ShouldLog first, then file output, then
        /// console output.
        /// </summary>
        public void TraceSql(TraceSqlArgs args)
        {
            if (ConfiguratorControler.ShouldLog)
            {
                ITraceContract traceMethodManager;
                if (LoggerConfigSection.Default.File.IsEnabled)
                {
                    traceMethodManager = new XmlFileTraceManager();
                    traceMethodManager.TraceSql(args);
                }

                if (LoggerConfigSection.Default.Debug.IsEnabled)
                {
                    traceMethodManager = new ConsoleTraceManager();
                    traceMethodManager.TraceSql(args);
                }
            }
        }


        /// <summary>
        /// Timing traces use the same two-channel gating; a disabled channel skips its manager
        /// entirely.
        /// </summary>
        public void TraceTime(TraceTimeArgs args)
        {
            if (ConfiguratorControler.ShouldLog)
            {
                ITraceContract traceMethodManager;
                if (LoggerConfigSection.Default.File.IsEnabled)
                {
                    traceMethodManager = new XmlFileTraceManager();
                    traceMethodManager.TraceTime(args);
                }

                if (LoggerConfigSection.Default.Debug.IsEnabled)
                {
                    traceMethodManager = new ConsoleTraceManager();
                    traceMethodManager.TraceTime(args);
                }
            }
        }


        /// <summary>
        /// Session traces go to the file and console managers under the same configuration checks.
        /// </summary>
        public void TraceSession(TraceSessionArgs args)
        {
            if (ConfiguratorControler.ShouldLog)
            {
                ITraceContract traceMethodManager;
                if (LoggerConfigSection.Default.File.IsEnabled)
                {
                    traceMethodManager = new XmlFileTraceManager();
                    traceMethodManager.TraceSession(args);
                }

                if (LoggerConfigSection.Default.Debug.IsEnabled)
                {
                    traceMethodManager = new ConsoleTraceManager();
                    traceMethodManager.TraceSession(args);
                }
            }
        }


        /// <summary>
        /// Input traces follow the common pattern: nothing is written unless ShouldLog is true.
        /// </summary>
        public void TraceInput(TraceInputArgs args)
        {
            if (ConfiguratorControler.ShouldLog)
            {
                ITraceContract traceMethodManager;
                if (LoggerConfigSection.Default.File.IsEnabled)
                {
                    traceMethodManager = new XmlFileTraceManager();
                    traceMethodManager.TraceInput(args);
                }

                if (LoggerConfigSection.Default.Debug.IsEnabled)
                {
                    traceMethodManager = new ConsoleTraceManager();
                    traceMethodManager.TraceInput(args);
                }
            }
        }


        /// <summary>
        /// Output traces are written by whichever of the two managers their settings enable.
        /// </summary>
        public void TraceOutput(TraceOutputArgs args)
        {
            if (ConfiguratorControler.ShouldLog)
            {
                ITraceContract traceMethodManager;
                if (LoggerConfigSection.Default.File.IsEnabled)
                {
                    traceMethodManager = new XmlFileTraceManager();
                    traceMethodManager.TraceOutput(args);
                }

                if (LoggerConfigSection.Default.Debug.IsEnabled)
                {
                    traceMethodManager = new ConsoleTraceManager();
                    traceMethodManager.TraceOutput(args);
                }
            }
        }


        /// <summary>
        /// Exception traces use the same gating, so they are lost when ShouldLog is false.
        /// </summary>
        public void TraceException(TraceExceptionArgs args)
        {
            if (ConfiguratorControler.ShouldLog)
            {
                ITraceContract traceMethodManager;
                if (LoggerConfigSection.Default.File.IsEnabled)
                {
                    traceMethodManager = new XmlFileTraceManager();
                    traceMethodManager.TraceException(args);
                }

                if (LoggerConfigSection.Default.Debug.IsEnabled)
                {
                    traceMethodManager = new ConsoleTraceManager();
                    traceMethodManager.TraceException(args);
                }
            }
        }


        /// <summary>
        /// Method traces go to the file manager and then to the console manager, each only when its
        /// channel is enabled.
        /// </summary>
        public void TraceMethod(TraceMethodArgs args)
        {
            if (ConfiguratorControler.ShouldLog)
            {
                ITraceContract traceMethodManager;
                if (LoggerConfigSection.Default.File.IsEnabled)
                {
                    traceMethodManager = new XmlFileTraceManager();
                    traceMethodManager.TraceMethod(args);
                }

                if (LoggerConfigSection.Default.Debug.IsEnabled)
                {
                    traceMethodManager = new ConsoleTraceManager();
                    traceMethodManager.TraceMethod(args);
                }
            }
        }


        /// <summary>
        /// Object traces follow the same ShouldLog and per-channel checks as the other trace
        /// methods.
        /// </summary>
        public void TraceObject(TraceObjectArgs args)
        {
            if (ConfiguratorControler.ShouldLog)
            {
                ITraceContract traceMethodManager;
                if (LoggerConfigSection.Default.File.IsEnabled)
                {
                    traceMethodManager = new XmlFileTraceManager();
                    traceMethodManager.TraceObject(args);
                }

                if (LoggerConfigSection.Default.Debug.IsEnabled)
                {
                    traceMethodManager = new ConsoleTraceManager();
                    traceMethodManager.TraceObject(args);
                }
            }
        }


        /// <summary>
        /// Reads flat trace entries through the XML file manager without checking ShouldLog or the
        /// file setting, so reading works while logging is off.
        /// </summary>
        public BaseFlatTraceEntityList GetBaseFlatTraceEntityListFromFile(GetBaseFlatTraceEntityListFromFileArgs args)
        {
            ITraceContract traceMethodManager = new XmlFileTraceManager();
            return traceMethodManager.GetBaseFlatTraceEntityListFromFile(args);
        }


        /// <summary>
        /// This read is also handled by the XML file manager, with no configuration check.
        /// </summary>
        public BaseFlatTraceEntityList GetBaseFlatTraceEntityListFromDataBase(GetBaseFlatTraceEntityListFromDataBaseArgs args)
        {
            ITraceContract traceMethodManager = new XmlFileTraceManager();
            return traceMethodManager.GetBaseFlatTraceEntityListFromDataBase(args);
        }


        /// <summary>
        /// Conversion from the flat list to the entity list is done by the XML file manager and
        /// runs regardless of logging settings.
        /// </summary>
        public BaseTraceEntityList ConvertFlatTraceListToBaseTraceEntityList(ConvertFlatTraceListToBaseTraceEntityListArgs args)
        {
            ITraceContract traceMethodManager = new XmlFileTraceManager();
            return traceMethodManager.ConvertFlatTraceListToBaseTraceEntityList(args);
        }


        /// <summary>
        /// Entering a context always reaches the XML file manager, even when ShouldLog is false or
        /// file output is disabled.
        /// </summary>
        public void EnterNewContext(EnterNewContextArgs args)
        {
            ITraceContract traceMethodManager = new XmlFileTraceManager();
            traceMethodManager.EnterNewContext(args);
        }


        /// <summary>
        /// Leaving a context is likewise passed on unconditionally, so enter and leave calls reach
        /// the manager in matching pairs.
        /// </summary>
        public void LeaveCurrentContext(LeaveCurrentContextArgs args)
        {
            ITraceContract traceMethodManager = new XmlFileTraceManager();
            traceMethodManager.LeaveCurrentContext(args);
        }


        /// <summary>
        /// Reads trace entities through the XML file manager with no gating.
        /// </summary>
        public BaseTraceEntityList GetBaseTraceEntityListFromFile(GetBaseTraceEntityListFromFileArgs args)
        {
            ITraceContract traceMethodManager = new XmlFileTraceManager();
            return traceMethodManager.GetBaseTraceEntityListFromFile(args);
        }


        /// <summary>
        /// This database read is routed to the XML file manager as well, without configuration
        /// checks.
        /// </summary>
        public BaseTraceEntityList GetBaseTraceEntityListFromDataBase(GetBaseTraceEntityListFromDataBaseArgs args)
        {
            ITraceContract traceMethodManager = new XmlFileTraceManager();
            return traceMethodManager.GetBaseTraceEntityListFromDataBase(args);
        }


        /// <summary>
        /// Generator traces use the same ShouldLog and two-channel gating as the other trace
        /// methods.
        /// </summary>
        public void TraceGenerator(TraceGeneratorArgs args)
        {
            if (ConfiguratorControler.ShouldLog)
            {
                ITraceContract traceMethodManager;
                if (LoggerConfigSection.Default.File.IsEnabled)
                {
                    traceMethodManager = new XmlFileTraceManager();
                    traceMethodManager.TraceGenerator(args);
                }

                if (LoggerConfigSection.Default.Debug.IsEnabled)
                {
                    traceMethodManager = new ConsoleTraceManager();
                    traceMethodManager.TraceGenerator(args);
                }
            }
        }

        #endregion
    }
}
