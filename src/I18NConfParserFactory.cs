/*
 * Maps a format name to a parser class and builds parsers by reflection. The Protobuf parser is
 * the only one given the caller's extra arguments, because it needs the message type to decode
 * into.
 */
using System;
using System.Collections.Generic;

public class I18NConfParserFactory {
    /// <summary>
    /// Lookups use the default string comparer, so "JSON" or "Xml" are not found.
    /// </summary>
    private static Dictionary<string, Type> _dicParserMap = new Dictionary<string, Type> {
        { "json", typeof(I18NConfParser_Json) },
        { "xml", typeof(I18NConfParser_Xml) },
        { "properties", typeof(I18NConfParser_Properties) },
        { "pbbytes", typeof(I18NConfParser_Protobuf) },
    };

    public static Dictionary<string, Type>.KeyCollection SupportedParserTypes {
        get { return _dicParserMap.Keys; }
    }

    public static bool CheckIfSupportType(string parserType) {
        return _dicParserMap.ContainsKey(parserType);
    }

    /// <summary>
    /// Returns null for an unknown format name. For "pbbytes", paramObjects must match a
    /// constructor, which here means a single Type argument.
    /// </summary>
    public static II18NConfParser GetParser(string parserType, params object[] paramObjects) {
        if (_dicParserMap.ContainsKey(parserType)) {
            Type parserClz = _dicParserMap[parserType];
            if (parserType == "pbbytes") {
                return (II18NConfParser) Activator.CreateInstance(parserClz, paramObjects);
            } else {
                return (II18NConfParser) Activator.CreateInstance(parserClz);
            }
        }
        return null;
    }
}
