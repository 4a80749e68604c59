/*
 * Interfaces through which a project lists types for code generation: types for each direction of
 * calls between Lua and C#, excluded members, types for GC-optimized marshalling with extra
 * properties, and types reached by reflection; the two delegates cast or check a value at an index
 * on a Lua state.
 */
using System;
using System.Collections.Generic;

namespace XLua
{
    public enum GenFlag
    {
        No = 0,
        GCOptimize = 1,
    }

    public enum HotfixFlag
    {
        Stateless = 0,
        Stateful = 1,
    }

    public interface GenConfig
    {
        List<Type> LuaCallCSharp { get; }

        List<Type> CSharpCallLua { get; }

        List<List<string>> BlackList { get; }
    }

    public interface GCOptimizeConfig
    {
        List<Type> TypeList { get; }

        Dictionary<Type, List<string>> AdditionalProperties { get; }
    }

    public interface ReflectionConfig
    {
        List<Type> ReflectionUse { get; }
    }

    public delegate object ObjectCast(IntPtr L, int idx, object target);

    public delegate bool ObjectCheck(IntPtr L, int idx);
}
