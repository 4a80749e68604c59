// Stand-in for Anti-Cheat Toolkit (CodeStage): the game only imports the obscured-types namespace and uses none of its types.
namespace CodeStage.AntiCheat.ObscuredTypes { }
