namespace Engine.Utility { }
