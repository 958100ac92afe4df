using System;
using System.Reflection;
using Quasaren.Core.Business.Models.Args;

namespace Quasaren.Core.Business.Services
{
    /// <summary>
    /// A section of a service call, used in a using block: it ends when disposed.
    /// </summary>
    public abstract class MethodCallWrapper : IDisposable
    {
        protected MethodCallWrapper(MethodBase method, BaseArgs args)
        {
        }

        protected MethodCallWrapper(MethodBase method)
        {
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// The section used when nothing is traced: it does nothing.
    /// </summary>
    internal class EmptyMethodCallWrapper : MethodCallWrapper
    {
        public EmptyMethodCallWrapper(MethodBase method, BaseArgs args)
            : base(method, args)
        {
        }

        public EmptyMethodCallWrapper(MethodBase method)
            : base(method)
        {
        }
    }
}
