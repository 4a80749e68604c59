/*
 * Maps bundle type names to classes and builds a new instance for each request through reflection.
 */
using System;
using System.Collections.Generic;

public class I18NResourceBundleFactory
{
    private static Dictionary<string, Type> _dicUnpackerMap = new Dictionary<string, Type>
    {
        { "zip", typeof(I18NResourceBundleZip) },
        { "stringtable", typeof(I18NResourceBundleStringTable) },
        { "assetbundle", typeof(I18NResourceBundleAssetBundle) },
    };

    public static Dictionary<string, Type>.KeyCollection SupportedUnpackerTypes
    {
        get
        {
            return _dicUnpackerMap.Keys;
        }
    }

    public static II18NResourceBundle GetUnpacker(string unpackerType)
    {
        // Matching is case-sensitive, and unknown names return null.
        if (_dicUnpackerMap.ContainsKey(unpackerType))
        {
            Type unpacker = _dicUnpackerMap[unpackerType];
            // Needs a public parameterless constructor on the mapped class.
            return (II18NResourceBundle)Activator.CreateInstance(unpacker);
        }
        return null;
    }
}
