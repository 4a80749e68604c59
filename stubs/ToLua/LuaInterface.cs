// Stand-in for ToLua (LuaInterface): the game only imports the namespace and calls none of its members.
namespace LuaInterface { }
