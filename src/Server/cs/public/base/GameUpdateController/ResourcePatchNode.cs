/// <summary>
/// One patch entry: download url, md5 used as its file name, and size.
/// </summary>
public class ResourcePatchNode
{
    public string url;
    public string md5;
    public int size;

    public ResourcePatchNode(string url, string md5, int size)
    {
        this.url = url;
        this.md5 = md5;
        this.size = size;
    }
}
