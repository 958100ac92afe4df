/*
 * Gives service classes protected shortcuts for building method-call wrappers, creating managers
 * and checking arguments. Every member forwards to ServiceHelper or DebugHelper and adds no logic
 * of its own. Subclasses call these helpers inside their operations instead of referring to the
 * helpers directly.
 */
using System;
using System.Reflection;
using Quasaren.Core.Business.Contract;
using Quasaren.Core.Business.Manager;
using Quasaren.Core.Business.Models.Args;
using Quasaren.Core.Diagnostics;


namespace Quasaren.Core.Business.Services
{
	/// <summary>
	/// Abstract, so it is used only through derived services that also implement IBaseContract.
	/// </summary>
	public abstract class BaseService : IBaseContract
	{
        #region Protected Methods

		protected MethodCallWrapper CreateMethodCallWrapper(MethodBase method, BaseArgs args)
		{
			return ServiceHelper.CreateMethodCall(method, args);
		}

        /// <summary>
        /// The constraints require TDefaultManager to be a BaseManager that implements TContract
        /// and has a parameterless constructor, which lets ServiceHelper build it for the calling
        /// method.
        /// </summary>
        protected TContract CreateManager<TContract, TDefaultManager>(MethodBase methodBase)
            where TContract : IBaseContract
            where TDefaultManager : BaseManager, TContract, new ()
		{
            return ServiceHelper.CreateManager<TContract, TDefaultManager>(methodBase);
		}

        protected void AssertNotNull(object o, string name)
        {
            DebugHelper.AssertNotNull(o, name);
        }

        /// <summary>
        /// Passes the number and parameter name on, so any failure message can name the argument
        /// that was checked.
        /// </summary>
        protected void AssertNoneZeroPositive(int number, string name)
        {
            DebugHelper.AssertNoneZeroPositive(number, name);
        }

        protected void AssertNotNullNorEmpty(string s, string name)
        {
            DebugHelper.AssertNotNullNorEmpty(s, name);
        }

        protected void AssertNotNullNorEmpty(Guid guid, string name)
        {
            DebugHelper.AssertNotNullNorEmpty(guid, name);
        }

        /// <summary>
        /// T is the type the value is checked against, supplied by the caller rather than inferred
        /// from value.
        /// </summary>
        protected void AssertIsDefined<T>(object value, string name)
        {
            DebugHelper.AssertIsDefined<T>(value, name);
        }

        protected void Assert<T>(T t, Predicate<T> pred, string name)
        {
            DebugHelper.Assert(t, pred, name);
        }

        #endregion
	}
}
