using System;
using System.Data;
using System.Data.Linq;
using Quasaren.Core.Business.Contract;
using Quasaren.Core.Business.Manager.Data;
using Quasaren.Core.Configuration;
using Quasaren.Core.Diagnostics;
using Quasaren.Core.Diagnostics.ConfigModels;
using Quasaren.Core.Business.Models.Entities;
using Quasaren.Core.Exceptions;

namespace Quasaren.Core.Business.Manager.Data.Linq
{
  public abstract class BaseLinqManager : BaseDataManager
  {
    private bool _logDataContext = false;

    public BaseLinqManager()
    {
    }

    public bool LogDataContext
    {
      get { return _logDataContext; }
      set { _logDataContext = value; }
    }

    /// <summary>
    /// A supplied context is returned as is; only a newly created one gets ConnectionString.
    /// </summary>
    public TDbContext CreateDataContext<TDbContext>(TDbContext dbContext) where TDbContext : System.Data.Linq.DataContext, new()
    {
      if (dbContext == null)
      {
        var dataContext = new TDbContext();
        dataContext.Connection.ConnectionString = ConnectionString;
        return dataContext;
      }
      return dbContext;
    }

    public abstract string ConnectionString { get; }

    /// <summary>
    /// Executes the delegate method.
    /// </summary>
    /// <param name="executionDelegate">The execution delegate.</param>
    /// <param name="args">The args.</param>
    public ReturnType ExecuteDelegateMethod<ReturnType, TArgs, TDbContext>(
      TryDelegate<ReturnType, TArgs, TDbContext> executionDelegate, TArgs args, TDbContext dbContext) where TDbContext : System.Data.Linq.DataContext, new()
    {
      return this.ExecuteDelegateMethod(executionDelegate, args, dbContext, false);
    }

    /// <summary>
    /// Wraps the void delegate so it can share the value-returning path; the dummy true result is
    /// dropped.
    /// </summary>
    public void ExecuteDelegateMethod<TArgs, TDbContext>(TryDelegate<TArgs, TDbContext> executionDelegate, TArgs args, TDbContext dbContext) where TDbContext : System.Data.Linq.DataContext, new()
    {
      TryDelegate<bool, TArgs, TDbContext> executionDelegateCast = (y, z) =>
                                                              {
                                                                executionDelegate(y, z);
                                                                return true;
                                                              };
      ExecuteDelegateMethod(executionDelegateCast, args, dbContext);
    }

    /// <summary>
    /// Runs the delegate against a context; one created here is disposed here, a supplied one stays
    /// open and belongs to the caller.
    /// </summary>
    public virtual ReturnType ExecuteDelegateMethod<ReturnType, TArgs, TDbContext>(TryDelegate<ReturnType, TArgs, TDbContext> executionDelegate, TArgs args, TDbContext dbContext, bool createTransaction) where TDbContext : System.Data.Linq.DataContext, new()
    {
      //pick up the given datacontext or create new one
      var context = CreateDataContext(dbContext);
      
      // if the database has been changed by the configuration then set the context
      if (args is IConnectionStringOverrideArgs)
      {
        var overrideArgs = args as IConnectionStringOverrideArgs;

        if(!string.IsNullOrEmpty(overrideArgs.ConnectionStringOverride))
          context.Connection.ConnectionString = overrideArgs.ConnectionStringOverride;
      }

      //save whether this instance is disposable (created locally and will be disposed here)
      bool isDisposable = dbContext == null;
      bool hasTransaction = false;
      DataContextTraceWriter logWriter = null;

      if (LoggerConfigSection.Default.File.Filter.IsSqlEnabled && ConfiguratorControler.ShouldLog)
      {
        logWriter = DataContextTraceWriter.Create(context);  
      }

      try
      {
        //if a transaction needs to be created then do this here
        if (createTransaction)
        {
          if (context.Connection.State == ConnectionState.Closed)
          {
            context.Connection.Open();
          }

          // An existing transaction on the context is joined, not nested; only a transaction begun
          // here is committed here, and taken off the context once it is finished.
          if (context.Transaction == null)
          {
            context.Transaction = context.Connection.BeginTransaction();
            hasTransaction = true;
          }

        }

        var result = executionDelegate(args, context);

        if (createTransaction)
        {
          if (hasTransaction)
          {
            context.Transaction.Commit();
            context.Transaction.Dispose();
            context.Transaction = null;
          }
        }

        return result;
      }
      catch (Exception ex)
      {
        // Rollback runs only for a supplied context in transaction mode that holds a transaction,
        // where the caller's transaction may be the one rolled back; a locally created context is
        // just disposed.
        if (!isDisposable && createTransaction && context.Transaction != null)
        {
          context.Transaction.Rollback();
          if (hasTransaction)
          {
            context.Transaction.Dispose();
            context.Transaction = null;
          }
        }

        ExceptionLogger.Publish(ex, "Base linq manager");
        throw;
      }
      finally
      {
        // The log is flushed even on failure so the SQL sent before the error is kept. Closing the
        // writer traces the SQL; a supplied context is taken off it, so its next call gets a new
        // one.
        if (logWriter != null)
        {
          logWriter.Flush();
          logWriter.Close();
          logWriter.Dispose();
          context.Log = null;
        }

        if (isDisposable)
        {
          context.Connection.Close();
          context.Connection.Dispose();
          context.Dispose();
        }
      }
    }

    public delegate void TryDelegate<TArgs, TDbContext>(TArgs args, TDbContext dbContext) where TDbContext : System.Data.Linq.DataContext, new();
    public delegate ReturnType TryDelegate<ReturnType, TArgs, TDbContext>(TArgs args, TDbContext dbContext) where TDbContext : System.Data.Linq.DataContext, new();
  }
}
