namespace Framework.Plugin.AT { }
