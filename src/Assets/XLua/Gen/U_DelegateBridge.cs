/*
 * Bridges C# delegate calls into the Lua function held by luaReference. Each method locks the
 * shared Lua environment, pushes the error handler and then the referenced function, puts its C#
 * arguments on the Lua stack, and calls the function in protected mode. Strings, booleans, ints
 * and longs are pushed with direct LuaAPI calls, while other objects go through the environment's
 * translator. A nonzero pcall status is handed to ThrowExceptionFromError; on success the stack is
 * cut back to the height it had on entry. Methods with a return type read the single result from
 * the slot just above the error handler before trimming.
 */
namespace XLua
{
    using System;
	using System.Collections.Generic;
	using UnityEngine;
	using LuaAPI = XLua.LuaDLL.Lua;
	
	
    public partial class DelegateBridge : DelegateBridgeBase
    {
		
        /// <summary>
        /// Calls the Lua function with one I18NConfItem and discards anything it returns. Stack
        /// trace for an entry height of 3: the handler lands at 4 (errFunc = 4), the function at 5
        /// and obj at 6; lua_pcall consumes 5 and 6, and lua_settop(3) leaves the stack as the
        /// caller found it.
        /// </summary>
        public void __Gen_Delegate_Imp38(I18NConfItem obj)
        {
		    // The lock spans the whole push, call and trim sequence, so another thread cannot put
		    // its own values on this Lua stack and shift the absolute indices computed from
		    // errFunc.
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    // load_error_func pushes the handler stored under errorFuncRef and returns its
                    // absolute index; every later index (errFunc - 1 for the entry height, errFunc
                    // + 1 for the first result) is computed from it.
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    // The referenced Lua function goes directly above the handler and the
                    // arguments go above it, the layout lua_pcall expects.
                    LuaAPI.lua_getref(L, luaReference);
                    // Values that are not simple primitives go through the translator, which
                    // chooses how the C# object is represented on the Lua side.
                    translator.Push(L, obj);
                    // One argument and zero results, so Lua drops whatever the function returns;
                    // passing errFunc makes Lua run that handler when the call raises.
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    // A nonzero status means the Lua function raised; ThrowExceptionFromError is
                    // given the entry height errFunc - 1, the same height the success path
                    // restores below.
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    // Removes the handler, the only slot left since no results were requested;
                    // without this trim the stack would grow by one slot on every call.
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Same one-argument, no-result call as the method above, with an I18NResBundleConfigItem
        /// handed to the translator.
        /// </summary>
        public void __Gen_Delegate_Imp39(I18NResBundleConfigItem obj)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, obj);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Calls the Lua function with two strings and returns its single result as a bool. Because
        /// lua_pcall asks for exactly one result, a function that returns nothing still leaves nil
        /// in that slot, which reads as false.
        /// </summary>
        public bool __Gen_Delegate_Imp40(string arg1, string arg2)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				
				// Strings are pushed directly; the translator is not fetched in this method
				// because no argument needs it.
				LuaAPI.lua_pushstring(L, arg1);
				
				LuaAPI.lua_pushstring(L, arg2);
				
                // Two arguments, one result: after the call the function and both strings are gone
                // and the single result occupies errFunc + 1.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                    // Lua truthiness applies: only nil and false give false, so a returned 0 or
                    // empty string yields true. Example: handler at 4, function at 5, arguments at
                    // 6 and 7; the result lands at 5, which is errFunc + 1.
                    bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
                    // The value is copied into a C# bool before this trim, because settop drops
                    // the result slot together with the handler.
                    LuaAPI.lua_settop(L, errFunc - 1);
                    // Returning from inside the lock block releases the lock; an exception thrown
                    // above releases it too.
                    return __gen_ret;
				
		    }
        }
        
        /// <summary>
        /// Calls the Lua function with a bool, a string and a byte array, in that order, and
        /// ignores any result.
        /// </summary>
        public void __Gen_Delegate_Imp41(bool arg1, string arg2, byte[] arg3)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.lua_pushboolean(L, arg1);
				
				LuaAPI.lua_pushstring(L, arg2);
				
				// The byte array goes through a lua_pushstring overload, so Lua receives it as a
				// string holding those bytes.
				LuaAPI.lua_pushstring(L, arg3);
				
                // nargs is 3 to match the three pushes above; a different count would make Lua
                // treat the function slot or a stray value as an argument.
                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Two-string call like the bool-returning one above, but nresults is 0, so nothing is read
        /// back and the trim alone clears the handler.
        /// </summary>
        public void __Gen_Delegate_Imp42(string arg0, string arg1)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.lua_pushstring(L, arg0);
				
				LuaAPI.lua_pushstring(L, arg1);
				
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Passes a UISkillPet through the translator as the single argument; no result is read.
        /// </summary>
        public void __Gen_Delegate_Imp43(UISkillPet obj)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, obj);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Passes one LoginUserDataBase object to the Lua function and discards any return values.
        /// </summary>
        public void __Gen_Delegate_Imp44(LoginUserDataBase arg0)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, arg0);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Forwards an object typed by the IAppRequestResult interface to Lua as the single
        /// argument; the translator decides how it appears in Lua.
        /// </summary>
        public void __Gen_Delegate_Imp45(Facebook.Unity.IAppRequestResult result)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, result);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Same shape for an IShareResult argument: one translator push, no result.
        /// </summary>
        public void __Gen_Delegate_Imp46(Facebook.Unity.IShareResult result)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, result);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// The whole object array is pushed as one argument, so Lua receives a single value for it,
        /// not its elements as separate arguments; nargs stays 1 whatever the array length.
        /// </summary>
        public void __Gen_Delegate_Imp47(object[] args)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, args);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// One RewardItem in, nothing out.
        /// </summary>
        public void __Gen_Delegate_Imp48(RewardItem obj)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, obj);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Calls the Lua function with an int and a RewardDetailData and returns its single result
        /// as an IEnumerator.
        /// </summary>
        public System.Collections.IEnumerator __Gen_Delegate_Imp49(int index, RewardDetailData reward)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				// xlua_pushinteger pushes the int as a Lua integer without going through the
				// translator.
				LuaAPI.xlua_pushinteger(L, index);
				
                translator.Push(L, reward);
                        
                // Two arguments, one result; the result replaces the function slot at errFunc + 1.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                    // GetObject reads slot errFunc + 1 with IEnumerator as the requested type and
                    // the cast narrows what it returns; the value is taken before lua_settop
                    // discards that slot.
                    System.Collections.IEnumerator __gen_ret = (System.Collections.IEnumerator)translator.GetObject(L, errFunc + 1, typeof(System.Collections.IEnumerator));
                    LuaAPI.lua_settop(L, errFunc - 1);
                    return __gen_ret;
				
		    }
        }
        
        /// <summary>
        /// Same arguments as the IEnumerator-returning method above, but nresults is 0, so any
        /// value the Lua function returns is dropped.
        /// </summary>
        public void __Gen_Delegate_Imp50(int index, RewardDetailData reward)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.xlua_pushinteger(L, index);
				
                translator.Push(L, reward);
                        
                // With no result requested, the stack after the call holds only the handler, which
                // the next trim removes.
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Mixes a direct boolean push with a translator push for SavingPotData; pushes follow
        /// parameter order, which is the order Lua sees them in.
        /// </summary>
        public void __Gen_Delegate_Imp51(bool arg0, SavingPotData arg1)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.lua_pushboolean(L, arg0);
				
                translator.Push(L, arg1);
                        
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Pushes a RewardData and a List&lt;bool&gt; as two separate translator arguments; the
        /// list goes over as one argument.
        /// </summary>
        public void __Gen_Delegate_Imp52(RewardData arg1, System.Collections.Generic.List<bool> arg2)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, arg1);
                    translator.Push(L, arg2);
                    int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// int then bool, both pushed with direct LuaAPI calls, so the translator is never fetched.
        /// </summary>
        public void __Gen_Delegate_Imp53(int arg1, bool arg2)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.xlua_pushinteger(L, arg1);
				
				LuaAPI.lua_pushboolean(L, arg2);
				
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// One FriendData in, no result.
        /// </summary>
        public void __Gen_Delegate_Imp54(FriendData arg0)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, arg0);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// The whole List&lt;FriendData&gt; is a single Lua argument.
        /// </summary>
        public void __Gen_Delegate_Imp55(System.Collections.Generic.List<FriendData> obj)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, obj);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// The ArrayList is passed as a single value through the translator.
        /// </summary>
        public void __Gen_Delegate_Imp56(System.Collections.ArrayList arg0)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, arg0);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Three primitives: bool via lua_pushboolean, int via xlua_pushinteger and long via
        /// lua_pushint64, so the long keeps its 64-bit value instead of passing through the int
        /// push.
        /// </summary>
        public void __Gen_Delegate_Imp57(bool arg0, int arg1, long arg2)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.lua_pushboolean(L, arg0);
				
				LuaAPI.xlua_pushinteger(L, arg1);
				
				LuaAPI.lua_pushint64(L, arg2);
				
                // nargs 3 matches the bool, int and long pushed above.
                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// The GameObject array goes over as one argument.
        /// </summary>
        public void __Gen_Delegate_Imp58(UnityEngine.GameObject[] obj)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, obj);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Calls the Lua function with no arguments and returns its result as CheckIslandInfo. With
        /// nargs 0 only the function sits above the handler, so the one requested result lands at
        /// errFunc + 1, the slot the function occupied.
        /// </summary>
        public CheckIslandInfo __Gen_Delegate_Imp59()
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                    // GetObject is given the target type so it can convert the Lua value; the
                    // explicit cast then narrows the returned object.
                    CheckIslandInfo __gen_ret = (CheckIslandInfo)translator.GetObject(L, errFunc + 1, typeof(CheckIslandInfo));
                    LuaAPI.lua_settop(L, errFunc - 1);
                    // The result was read before the trim, so returning it after lua_settop is
                    // valid; the lock is released on leaving the block.
                    return __gen_ret;
				
		    }
        }
        
        /// <summary>
        /// Zero-argument call returning HeadClickInfo, read the same way from errFunc + 1.
        /// </summary>
        public HeadClickInfo __Gen_Delegate_Imp60()
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
                int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
                    HeadClickInfo __gen_ret = (HeadClickInfo)translator.GetObject(L, errFunc + 1, typeof(HeadClickInfo));
                    LuaAPI.lua_settop(L, errFunc - 1);
                    return __gen_ret;
				
		    }
        }
        
        /// <summary>
        /// Takes a GameObject and an untyped object and passes both, in order, as two arguments
        /// with no result.
        /// </summary>
        public void __Gen_Delegate_Imp61(UnityEngine.GameObject arg1, object arg2)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, arg1);
                    // PushAny is used because the parameter's static type is object, so how it is
                    // pushed has to be chosen from the value itself.
                    translator.PushAny(L, arg2);
                    int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// One AssetBundleOperation in, no result.
        /// </summary>
        public void __Gen_Delegate_Imp62(AssetBundleOperation obj)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, obj);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Pushes a GameAssetRequest then a GameObject through the translator: two arguments, no
        /// result.
        /// </summary>
        public void __Gen_Delegate_Imp63(GameAssetRequest arg1, UnityEngine.GameObject arg2)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, arg1);
                    translator.Push(L, arg2);
                    int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Two ints pushed as Lua integers, no result.
        /// </summary>
        public void __Gen_Delegate_Imp64(int arg1, int arg2)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.xlua_pushinteger(L, arg1);
				
				LuaAPI.xlua_pushinteger(L, arg2);
				
                int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Single UIMapAerialView argument, no result.
        /// </summary>
        public void __Gen_Delegate_Imp65(UIMapAerialView obj)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, obj);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Single UIMapAerialViewIsland argument, no result.
        /// </summary>
        public void __Gen_Delegate_Imp66(UIMapAerialViewIsland obj)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, obj);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Single MenuFunctionNoticeInfo argument, no result.
        /// </summary>
        public void __Gen_Delegate_Imp67(MenuFunctionNoticeInfo obj)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, obj);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Three arguments of three kinds: a string pushed directly, a ReportModules value through
        /// the translator, and an int pushed directly; nargs 3 counts all of them.
        /// </summary>
        public void __Gen_Delegate_Imp68(string arg0, ReportModules arg1, int arg2)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
				LuaAPI.lua_getref(L, luaReference);
				
				LuaAPI.lua_pushstring(L, arg0);
				
                translator.Push(L, arg1);
                        
				LuaAPI.xlua_pushinteger(L, arg2);
				
                int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
                if (__gen_error != 0)
                    luaEnv.ThrowExceptionFromError(errFunc - 1);
                LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// One GroupResult in, no result.
        /// </summary>
        public void __Gen_Delegate_Imp69(GroupResult result)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, result);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// The List&lt;ApplyUnionInfo&gt; goes over as one argument.
        /// </summary>
        public void __Gen_Delegate_Imp70(System.Collections.Generic.List<ApplyUnionInfo> obj)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, obj);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// A UnionInfoData and a list of the same type, pushed as two separate arguments.
        /// </summary>
        public void __Gen_Delegate_Imp71(UnionInfoData arg1, System.Collections.Generic.List<UnionInfoData> arg2)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, arg1);
                    translator.Push(L, arg2);
                    int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// Passes a pb.UnionCompetitionApplyInfoRsp object as the single argument.
        /// </summary>
        public void __Gen_Delegate_Imp72(pb.UnionCompetitionApplyInfoRsp obj)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, obj);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// One UIUnionFlagItem in, nothing out.
        /// </summary>
        public void __Gen_Delegate_Imp73(UIUnionFlagItem arg0)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, arg0);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
        /// <summary>
        /// One UIUnionItem in, nothing out; like the other methods here it holds the environment
        /// lock until the stack is trimmed back to its entry height.
        /// </summary>
        public void __Gen_Delegate_Imp74(UIUnionItem arg0)
        {
		    object lua_env_lock = luaEnv.luaEnvLock;
		    lock(lua_env_lock)
		    {
                    IntPtr L = luaEnv.rawL;
                    int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
                    var translator = luaEnv.translator;
                    LuaAPI.lua_getref(L, luaReference);
                    translator.Push(L, arg0);
                    int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
                    if (__gen_error != 0)
                        luaEnv.ThrowExceptionFromError(errFunc - 1);
                    LuaAPI.lua_settop(L, errFunc - 1);
				
		    }
        }
        
		
    }
	
    
}
