namespace CustomLog { }
