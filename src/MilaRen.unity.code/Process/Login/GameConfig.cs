namespace GameConfig { }
