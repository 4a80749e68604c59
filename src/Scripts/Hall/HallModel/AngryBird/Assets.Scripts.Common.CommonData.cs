namespace Assets.Scripts.Common.CommonData { }
