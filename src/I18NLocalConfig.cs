/*
 * Holds a local configuration entry's name, resource path and retriever type. It can be filled
 * from the protobuf message of the same name.
 */
using pb;

public class I18NLocalConfig {
    private string _name;
    private string _resourcePath;
    private string _retrieverType;

    public I18NLocalConfig() {
        
    }

    public string RetrieverType {
        get { return _retrieverType; }
        set { _retrieverType = value; }
    }

    public string Name {
        get { return _name; }
        set { _name = value; }
    }

    public string ResourcePath {
        get { return _resourcePath; }
        set { _resourcePath = value; }
    }

    /// <summary>
    /// A null message gives a config with every field left null, rather than a null result.
    /// </summary>
    public static I18NLocalConfig CopyFromProtobuf(pb.I18NLocalConfig localConfig) {
        I18NLocalConfig config = new I18NLocalConfig();
        if (localConfig != null) {
            config.RetrieverType = localConfig.retrieverType;
            config.Name = localConfig.name;
            config.ResourcePath = localConfig.resourcePath;
        }
        return config;
    }
}
