// Stand-in for In-game Debug Console: the game only imports the namespace and calls none of its members.
namespace IngameDebugConsole { }
