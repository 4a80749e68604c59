namespace UITools { }
