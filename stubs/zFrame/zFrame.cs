// Stand-in for zFrame: the game only imports the namespaces and calls none of their members.
namespace zFrame.UI { }
