namespace Framework.Hotfix { }
