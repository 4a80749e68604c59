namespace Dorsatec { }
