/// <summary>
/// Picks a resource retriever by name: "http", "streaming_assets" or "resources_folder". Any other
/// name returns null.
/// </summary>
public static class I18NResourceRetrieverFactory
{
    public static II18NResourceRetriever GetRetriever(string retrieverType)
    {
        switch (retrieverType)
        {
            case "http":
                return new I18NResourceRetriever_WWW(3);

            case "streaming_assets":
                return new I18NResourceRetriever_StreamingAssets(0);

            case "resources_folder":
                return new I18NResourceRetriever_ResourcesFolder();
        }

        return null;
    }
}
