/*
 * Tells whether a value of one DbType can be converted to another. Fixed-length ANSI strings and
 * 16-, 32- and 64-bit integers have widening targets, and every other type converts only to
 * itself.
 */
using System.Data;
using System;
using System.Web.UI.WebControls;

namespace Quasaren.Core.Helper
{
  public static class DataHelper
  {
    private static bool IsTypeInParams(DbType myType, params DbType[] types)
    {
      foreach (DbType type in types)
      {
        if (myType == type)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// For example, Int32 to Int64 gives true, Int64 to Int32 gives false, and String to AnsiString
    /// gives false.
    /// </summary>
    public static bool CanConvertType(DbType from, DbType to)
    {
      switch (from)
      {
        case DbType.AnsiStringFixedLength:
          return IsTypeInParams(to, DbType.AnsiString, DbType.AnsiStringFixedLength);
        case DbType.Int16:
          return IsTypeInParams(to, DbType.Int16, DbType.Int32, DbType.Int64, DbType.Single, DbType.Decimal, DbType.Double);
        case DbType.Int32:
          return IsTypeInParams(to, DbType.Int32, DbType.Int64, DbType.Single, DbType.Decimal, DbType.Double);
        case DbType.Int64:
          return IsTypeInParams(to, DbType.Int64, DbType.Single, DbType.Decimal, DbType.Double);
      }
      return from == to;
    }
  }
}
