// Stand-in for FairyGUI: the game only imports the namespace and calls none of its members.
namespace FairyGUI { }
