/*
 * Fetches i18n resources from StreamingAssets by prefixing the streaming assets URL and handing
 * off to the WWW retriever.
 */
using System.Collections;
using System.IO;

public class I18NResourceRetriever_StreamingAssets : I18NResourceRetriever_WWW
{
    public I18NResourceRetriever_StreamingAssets(int retryTimes) : base(retryTimes)
    {

    }

    public override IEnumerator RetriveResourceByPath(string resourcePath, bool readWriteCache, System.Action<bool, string, byte[]> onComplete)
    {
        // Passes false, so the HTTP cache is neither read nor written, whatever the caller asked.
        yield return base.RetriveResourceByPath(Path.Combine(Utils.GetStreamingAssetsURL(), resourcePath), false, onComplete);

    }
}
