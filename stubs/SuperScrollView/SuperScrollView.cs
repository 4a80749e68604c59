// Stand-in for SuperScrollView: the game only imports the namespace and calls none of its members.
namespace SuperScrollView { }
