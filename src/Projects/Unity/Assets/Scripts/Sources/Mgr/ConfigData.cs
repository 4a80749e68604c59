namespace ConfigData { }
