namespace Blue.Api { }
