// Stand-in for the DragonU3DSDK: the union competition panels import its namespace and call none of its types.
namespace DragonU3DSDK { }
