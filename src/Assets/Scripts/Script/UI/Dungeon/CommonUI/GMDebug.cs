namespace GMDebug { }
