// Stand-in for DoozyUI: the game only imports the namespace and calls none of its members.
namespace DoozyUI { }
