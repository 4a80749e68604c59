namespace DragonDefence.LeaderboardItem { }
