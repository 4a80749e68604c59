/*
 * Signature for a C# function called from Lua: state pointer in, count of pushed results out.
 */
using System;

namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(IntPtr L);
}
