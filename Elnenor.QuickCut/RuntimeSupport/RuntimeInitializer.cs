/*
 * Declares empty initialization hooks marked NoInlining, so every call stays a real call, plus a
 * static string-to-int dictionary on its own type.
 */
using System.Runtime.CompilerServices;

namespace RuntimeSupport
{
    internal class RuntimeInitializer
    {
        private static bool initialized;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RuntimeInitializer() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static RuntimeInitializer() { }
    }
}
internal class LookupTable { internal static System.Collections.Generic.Dictionary<string, int> entries; }
