namespace GM.Utility { }
