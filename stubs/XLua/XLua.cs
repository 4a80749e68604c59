// Stand-in for xLua: its attributes and the runtime types the generated bridges name; no Lua script ships, so no hotfix is ever registered and no Lua state exists.
using System;
using UnityEngine;

namespace XLua
{
    /// <summary>
    /// The flag is discarded, whereas xLua's attribute keeps it for its code generator.
    /// </summary>
    public class HotfixAttribute : Attribute { public HotfixAttribute(HotfixFlag e = HotfixFlag.Stateless) { } }
    public class HotFixAttribute : Attribute { }
    public class GenHotfixAttribute : Attribute { }
    public class HotfixDelegateAttribute : Attribute { }
    public class LuaCallCSharpAttribute : Attribute { public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No) { } }
    public class CSharpCallLuaAttribute : Attribute { }
    public class BlackListAttribute : Attribute { }
    public class DoNotGenAttribute : Attribute { }

    public enum AttrType { Constructor, PublicMethod }
    public class LuaOverrideOfGameClassAttribute : Attribute { public LuaOverrideOfGameClassAttribute(Type type, AttrType attrType, bool stateful) { } }

    public delegate void __Gen_Hotfix_Delegate8(object p0, bool p1);
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate70(object p0, bool p1);
    public delegate RewardData __Gen_Hotfix_Delegate72(object p0);
    public delegate void __Gen_Hotfix_Delegate77(object p0, object p1, int p2);
    public delegate bool __Gen_Hotfix_Delegate88(object p0, int p1);

    // A Lua state only exists where a LuaEnv was created over the native xLua library, which this build does not carry.
    public class LuaEnv
    {
        public readonly object luaEnvLock = new object();
        public IntPtr rawL;
        public ObjectTranslator translator = new ObjectTranslator();
        public void ThrowExceptionFromError(int oldTop) => LuaDLL.Lua.NoVm();
    }

    public class ObjectTranslator
    {
        public void Push(IntPtr L, object o) => LuaDLL.Lua.NoVm();
        public void PushAny(IntPtr L, object o) => LuaDLL.Lua.NoVm();
        public void PushUnityEngineVector2(IntPtr L, Vector2 v) => LuaDLL.Lua.NoVm();
        public void PushUnityEngineVector3(IntPtr L, Vector3 v) => LuaDLL.Lua.NoVm();
        public object GetObject(IntPtr L, int index, Type type) => LuaDLL.Lua.NoVm();
    }

    public abstract class LuaBase
    {
        protected int luaReference;
        protected LuaEnv luaEnv;
        protected LuaBase(int reference, LuaEnv luaenv) { luaReference = reference; luaEnv = luaenv; }
    }

    public class LuaTable : LuaBase { public LuaTable(int reference, LuaEnv luaenv) : base(reference, luaenv) { } }

    public class LuaFunction : LuaBase
    {
        public LuaFunction(int reference, LuaEnv luaenv) : base(reference, luaenv) { }
        public void InvokeSessionStart() => LuaDLL.Lua.NoVm();
        public void InParam<T>(T p) => LuaDLL.Lua.NoVm();
        public void Invoke(int nRet) => LuaDLL.Lua.NoVm();
        public T InvokeSessionEndWithResult<T>() => (T)LuaDLL.Lua.NoVm();
    }

    public class DelegateBridgeBase : LuaBase
    {
        protected int errorFuncRef;
        public DelegateBridgeBase(int reference, LuaEnv luaenv) : base(reference, luaenv) { }
    }
}

namespace XLua.LuaDLL
{
    public static class Lua
    {
        /// <summary>
        /// Every method of LuaEnv, ObjectTranslator, LuaFunction and Lua ends in this throw, so
        /// calling any of them raises NotSupportedException instead of running Lua as xLua does.
        /// </summary>
        internal static object NoVm() => throw new NotSupportedException("xLua: no Lua VM in this build");
        public static int load_error_func(IntPtr L, int reference) => (int)NoVm();
        public static void lua_getref(IntPtr L, int reference) => NoVm();
        public static int lua_pcall(IntPtr L, int nArgs, int nResults, int errfunc) => (int)NoVm();
        public static void lua_settop(IntPtr L, int newTop) => NoVm();
        public static void lua_pushstring(IntPtr L, string str) => NoVm();
        public static void lua_pushstring(IntPtr L, byte[] str) => NoVm();
        public static void lua_pushboolean(IntPtr L, bool value) => NoVm();
        public static void lua_pushnumber(IntPtr L, double number) => NoVm();
        public static void lua_pushint64(IntPtr L, long n) => NoVm();
        public static void xlua_pushinteger(IntPtr L, int value) => NoVm();
        public static string lua_tostring(IntPtr L, int index) => (string)NoVm();
        public static bool lua_toboolean(IntPtr L, int index) => (bool)NoVm();
        public static int xlua_tointeger(IntPtr L, int index) => (int)NoVm();
    }
}

namespace XLuaTest { }
