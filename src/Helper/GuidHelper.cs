/*
 * Formats a Guid as 32 hex digits without hyphens or braces.
 */
using System;

namespace Quasaren.Core.Helper
{
	public static class GuidHelper
	{
        public static string RemoveIllegalCharacter(Guid guid)
        {
            return guid.ToString("N");
        }
	}
}
