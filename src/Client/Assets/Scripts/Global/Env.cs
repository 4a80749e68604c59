/*
 * dataPath returns Unity's persistent data path with a trailing slash for appending names.
 */
using UnityEngine;

public static class Env
{
    public static string dataPath
    {
        get { return Application.persistentDataPath + "/"; }
    }
}
