// Stand-in for the maker's POSLib helper library, which can't be had: only IsProcessElevated,
// which FormMain.TreatException reads.
namespace POSLib
{
    using System.Security.Principal;

    public static class UacHelper
    {
        /// <summary>True when the process runs with administrator rights (under Mono, as root).</summary>
        public static bool IsProcessElevated =>
            new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
    }
}
