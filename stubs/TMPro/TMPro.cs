// Stand-in for TextMesh Pro: the game only imports the namespace and calls none of its members.
namespace TMPro { }
