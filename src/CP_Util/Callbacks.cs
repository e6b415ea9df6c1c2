/*
 * Generic callback delegates that take zero to three arguments and return nothing.
 */
using UnityEngine;

namespace CP_Util
{
    public delegate void Callback<T>(T arg1);
    public delegate void Callback<T1, T2>(T1 arg1, T2 arg2);
    public delegate void Callback<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
    public delegate void Callback();
}
