// Stand-in for PoolManager (PathologicalGames): the game only imports the namespace and calls none of its members.
namespace PathologicalGames { }
