// Stand-in for the Ixvono SDK: the game's share scripts import its namespace and call none of its types.
namespace IxvonoSDK { }
