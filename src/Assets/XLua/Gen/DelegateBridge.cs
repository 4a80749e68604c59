/*
 * Lets C# delegates call a Lua function, which is held by the registry reference luaReference in
 * the environment luaEnv. Each method follows one pattern while holding luaEnv.luaEnvLock. It
 * pushes the error handler, the referenced function and the arguments, then runs lua_pcall. A
 * nonzero status is handed to luaEnv.ThrowExceptionFromError. Any results are read from the slots
 * just above the handler, and the stack is cut back to its height before the call. The methods
 * differ only in how each argument is pushed and how many results come back.
 */
namespace XLua
{
	using System;
	using System.Collections.Generic;
	using LuaAPI = XLua.LuaDLL.Lua;

	public partial class DelegateBridge : DelegateBridgeBase
	{
		/// <summary>
		/// Both values go straight to the base class; the methods below reach the Lua function
		/// through luaReference and the environment through luaEnv, errorFuncRef and luaEnv.rawL.
		/// </summary>
		public DelegateBridge(int reference, LuaEnv luaenv)
			: base(reference, luaenv)
		{
		}

		/// <summary>
		/// Static, so one object is shared by every bridge instance and every environment; the
		/// methods in this class lock luaEnv.luaEnvLock instead.
		/// </summary>
		public static object DelegateBridgeLock = new object();

		/// <summary>
		/// Invokes the Lua function with one object argument and discards any return values; the
		/// later methods repeat these same steps, so the stack reasoning here applies to all of
		/// them.
		/// </summary>
		public void __Gen_Delegate_Imp0(global::Lean.LeanFinger obj)
		{
	        // One Lua state has a single stack, so the lock keeps another thread's bridge call
	        // from pushing onto it between this call's pushes, pcall and reset.
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				// errFunc is the stack index of the error handler; for example, with 5 slots in
				// use the handler lands at 6, the function at 7 and the argument at 8, so errFunc
				// - 1 = 5 is the height to restore.
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				// The function must be pushed before its arguments, because lua_pcall finds the
				// callee below the given number of arguments.
				LuaAPI.lua_getref(L, luaReference);
				// Reference-type arguments go through the translator, which maps the C# object to
				// a Lua value.
				translator.Push(L, obj);
				
                
				// Passes 1 argument and asks for 0 results; Lua pops the function and the argument
				// whether or not the call fails.
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				// Only a zero status means success; on failure the index errFunc - 1 tells the
				// environment where the stack stood before this call.
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				// Drops the handler and anything left above it, so after each call the stack is
				// back at its starting height.
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp1(int obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				

				LuaAPI.lua_getref(L, luaReference);
				// Ints use the integer push, so Lua receives an integer rather than a number built
				// from the translator.
				LuaAPI.xlua_pushinteger(L, obj);
				
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp2(UnityEngine.Vector2 obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				// Vector2 has its own translator push method rather than the general Push used for
				// class types.
				translator.PushUnityEngineVector2(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp3(float obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				

				LuaAPI.lua_getref(L, luaReference);
				// The float is widened to a Lua number when it is pushed.
				LuaAPI.lua_pushnumber(L, obj);
				
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		/// <summary>
		/// With no arguments, pcall is told 0 arguments, so the callee is the top slot.
		/// </summary>
		public void __Gen_Delegate_Imp4()
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				

				LuaAPI.lua_getref(L, luaReference);
				
                
				// 0 arguments and 0 results: the call is run only for its effects.
				int __gen_error = LuaAPI.lua_pcall(L, 0, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp5(UnityEngine.GameObject arg0)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, arg0);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp6(global::HTTPCallback callback, HTTPOperation operation)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				// Arguments are pushed in parameter order, so the Lua function receives callback
				// first and operation second.
				translator.Push(L, callback);
				translator.Push(L, operation);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		/// <summary>
		/// Simulates ref parameters: both values go to Lua, and the function's first two return
		/// values are written back into url and wwwForm.
		/// </summary>
		public void __Gen_Delegate_Imp7(ref string url, ref UnityEngine.WWWForm wwwForm)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				LuaAPI.lua_pushstring(L, url);
				translator.Push(L, wwwForm);
				
                
				// Asks for exactly 2 results; Lua pads with nil if the function returns fewer and
				// drops any extras, so slots errFunc + 1 and errFunc + 2 always exist.
				int __gen_error = LuaAPI.lua_pcall(L, 2, 2, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				
				// The first result replaces the slot the function occupied, one above the handler;
				// with the handler at 6, url is read from 7 and wwwForm from 8.
				url = LuaAPI.lua_tostring(L, errFunc + 1);
				// GetObject converts the Lua value at errFunc + 2 to a WWWForm, and the cast fixes
				// the static type for the ref parameter.
				wwwForm = (UnityEngine.WWWForm)translator.GetObject(L, errFunc + 2, typeof(UnityEngine.WWWForm));
				// The reset must come after both reads, because it discards the result slots.
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp8(UnityEngine.Vector3 obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				// Vector3 is pushed with its dedicated translator method, as Vector2 is above.
				translator.PushUnityEngineVector3(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		/// <summary>
		/// Returns the Lua function's first result as a C# bool.
		/// </summary>
		public bool __Gen_Delegate_Imp9()
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				

				LuaAPI.lua_getref(L, luaReference);
				
                
				// 0 arguments, 1 result: the single return value, or nil if none, sits at errFunc
				// + 1.
				int __gen_error = LuaAPI.lua_pcall(L, 0, 1, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
					// lua_toboolean follows Lua truthiness, so nil and false give false and any
					// other value, including 0, gives true.
					bool __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
				// The result is already copied into a C# local, so the stack can be reset before
				// returning.
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
			
	        }
		}
		
		public void __Gen_Delegate_Imp10(bool obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				

				LuaAPI.lua_getref(L, luaReference);
				// Bools map straight to Lua booleans with no translator.
				LuaAPI.lua_pushboolean(L, obj);
				
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp11(UnityEngine.Vector3 arg1, int arg2)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				// Mixed arguments use different push routes: the vector goes through the
				// translator and the int through the integer push, in parameter order.
				translator.PushUnityEngineVector3(L, arg1);
				LuaAPI.xlua_pushinteger(L, arg2);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		/// <summary>
		/// Three arguments with three push routes: the set and the callback go through Push, while
		/// the parameter typed object goes through PushAny.
		/// </summary>
		public void __Gen_Delegate_Imp12(System.Collections.Generic.HashSet<string> selectedPropertyKeySet, object callbackParam, System.Action<LitJson.JsonData> requestResultCallback)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, selectedPropertyKeySet);
				// PushAny picks the conversion from the runtime type of the value, since the
				// static type object says nothing about it.
				translator.PushAny(L, callbackParam);
				translator.Push(L, requestResultCallback);
				
                
				// 3 arguments and 0 results; the stack above errFunc holds the function and all
				// three arguments until pcall pops them.
				int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp13(global::FriendShareResult result)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, result);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp14(pb.ChatMsg obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp15(string obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				

				LuaAPI.lua_getref(L, luaReference);
				// Strings use the direct string push, so the translator is not fetched in this
				// method.
				LuaAPI.lua_pushstring(L, obj);
				
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp16(global::MyWWW www, bool isTimeout)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, www);
				// The bool is pushed after the object, so it is the second argument in Lua.
				LuaAPI.lua_pushboolean(L, isTimeout);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp17(UnityEngine.WWW obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp18(UnityEngine.Texture2D obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp19(byte[] obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				

				LuaAPI.lua_getref(L, luaReference);
				// Calls the lua_pushstring overload that takes a byte array, so the bytes reach
				// Lua as a Lua string.
				LuaAPI.lua_pushstring(L, obj);
				
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp20(UnityEngine.Object obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp21(object arg0)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				// PushAny is used because the parameter is typed object; the Lua value depends on
				// what arg0 holds at run time.
				translator.PushAny(L, arg0);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp22(LitJson.JsonData json, object resultObject)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, json);
				// The JSON value uses Push and the object uses PushAny, matching the static type
				// of each parameter.
				translator.PushAny(L, resultObject);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp23(global::VirtualListItem obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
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
		/// Returns the Lua function's first result converted to a C# int.
		/// </summary>
		public int __Gen_Delegate_Imp24(int arg1)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				

				LuaAPI.lua_getref(L, luaReference);
				LuaAPI.xlua_pushinteger(L, arg1);
				
				// 1 argument, 1 result; the int result replaces the function's slot at errFunc +
				// 1.
				int __gen_error = LuaAPI.lua_pcall(L, 1, 1, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
					// The result is read as an integer before the reset below discards it.
					int __gen_ret = LuaAPI.xlua_tointeger(L, errFunc + 1);
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
			
	        }
		}
		
		public void __Gen_Delegate_Imp25(LitJson.JsonData obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp26(RewardDetailData obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp27(bool arg1, string arg2)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				

				LuaAPI.lua_getref(L, luaReference);
				// Bool then string, in parameter order, both through direct pushes.
				LuaAPI.lua_pushboolean(L, arg1);
				LuaAPI.lua_pushstring(L, arg2);
				
				int __gen_error = LuaAPI.lua_pcall(L, 2, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp28(StartPlayAttackParams obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp29(global::RewardDisplayInfo obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp30(CarnivalCollectCoinsItemConfig obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp31(global::VersionInfoOfUpdate obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp32(System.Collections.Generic.List<global::CronyFriendData> arg0)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				// Generic lists are handed to the translator like any other object.
				translator.Push(L, arg0);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp33(System.Collections.Generic.List<string> arg0)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, arg0);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp34(global::System.Collections.Generic.List<global::RelationData> obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp35(global::RelationData obj)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.Push(L, obj);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 1, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		public void __Gen_Delegate_Imp36(bool arg1, string arg2, object arg3)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				// Three arguments through three routes: boolean push, string push, then PushAny
				// for the value typed object.
				LuaAPI.lua_pushboolean(L, arg1);
				LuaAPI.lua_pushstring(L, arg2);
				translator.PushAny(L, arg3);
				
                
				int __gen_error = LuaAPI.lua_pcall(L, 3, 0, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
				LuaAPI.lua_settop(L, errFunc - 1);
			
	        }
		}
		
		/// <summary>
		/// Returns the Lua function's first result as a C# string.
		/// </summary>
		public string __Gen_Delegate_Imp37(object arg1, string arg2)
		{
	        lock (luaEnv.luaEnvLock)
	        {
				var L = luaEnv.rawL;
				var errFunc = LuaAPI.load_error_func(L, errorFuncRef);
				var translator = luaEnv.translator;

				LuaAPI.lua_getref(L, luaReference);
				translator.PushAny(L, arg1);
				LuaAPI.lua_pushstring(L, arg2);
				
				// 2 arguments, 1 result; the returned string lands at errFunc + 1.
				int __gen_error = LuaAPI.lua_pcall(L, 2, 1, errFunc);
				if (__gen_error != 0)
				    luaEnv.ThrowExceptionFromError(errFunc - 1);
					// Converted into a C# string while still on the stack; after the reset below
					// the slot is gone.
					string __gen_ret = LuaAPI.lua_tostring(L, errFunc + 1);
				LuaAPI.lua_settop(L, errFunc - 1);
				return __gen_ret;
			
	        }
		}
		/// <summary>
		/// Starts false in its declaration, and the static constructor below sets it to true when
		/// the type is initialized.
		/// </summary>
		internal static bool Gen_Flag = false;
		
		/// <summary>
		/// Runs once, before the class is first used, so code that reads Gen_Flag after that point
		/// sees true.
		/// </summary>
		static DelegateBridge()
		{
	        Gen_Flag = true;
		}
	}
}
