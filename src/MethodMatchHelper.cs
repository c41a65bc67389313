/*
 * Recognizes property getters by their special name and "get_" prefix.
 */
using System.Reflection;

namespace OX.Strongbind
{
    internal static class MethodMatchHelper
    {
        public static bool IsGetter(MethodBase method)
        {
            return method.IsSpecialName && method.Name.StartsWith("get_");
        }

        public static string PropertyNameFromGetter(MethodBase method)
        {
            // Drops the four-character "get_" prefix, e.g. "get_Name" gives "Name".
            return method.Name.Substring(4);
        }
    }
}
