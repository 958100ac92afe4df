/*
 * Abstract data-manager base that adds only a protected constructor to BaseManager, so only
 * subclasses can create it.
 */
using Quasaren.Core.Business.Contract;
using Quasaren.Core.Business.Models.Entities;
using Quasaren.Core.Diagnostics;
using Quasaren.Core.Diagnostics.ConfigModels;
using Quasaren.Core.Exceptions;

namespace Quasaren.Core.Business.Manager.Data
{
  public abstract class BaseDataManager : BaseManager
  {
    protected BaseDataManager()
    {
    }
  }
}
