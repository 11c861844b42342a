/*
 * Declares a delegate type taking three arguments plus a fourth passed by reference.
 */
using Mirilix.SelraTra.Properties;
using System.Windows.Forms;

namespace Mirilix.SelraTra
{
    internal delegate TResult HandleTagRestoreResultsFunc<T1, T2, T3, T4, TResult>(T1 arg1, T2 arg2, T3 arg3, ref T4 arg4);
}
