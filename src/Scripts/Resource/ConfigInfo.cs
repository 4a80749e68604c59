/*
 * Serializable record holding one configuration file name, set by its constructor.
 */
using System;

[Serializable]
public class ConfigInfo
{
    public string fileName;

    public ConfigInfo(string configFileName)
    {
        fileName = configFileName;
    }
}
