using Microsoft.VisualBasic.CompilerServices;

namespace LORREZO
{
    /// <summary>
    /// The current financial year and branch, set by the program that uses the modules.
    /// </summary>
    [StandardModule]
    internal sealed class DLLModule
    {
        /// <summary>The financial year's table suffix, e.g. "2026".</summary>
        public static string sYearTag;
        /// <summary>The current branch, a plain number.</summary>
        public static string sBranCode;
    }
}
