namespace GameModule { }
