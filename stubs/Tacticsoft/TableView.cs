// Stand-in for Tacticsoft TableView: the game only imports the namespace and calls none of its members.
namespace Tacticsoft { }
