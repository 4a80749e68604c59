namespace pbcmd { }
