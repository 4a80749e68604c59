/*
 * Holds the result of an update check, and ToString puts the running Global.fullVersion beside the
 * offered version and flags in one line.
 */
using System.Collections.Generic;

public class VersionInfoOfUpdate
{
    public string version;
    public bool isForce;
    public string newVersionDesc;
    public bool isNeedUpdate;
    public string DownloadUrl;

    public List<ResourcePatchNode> PatchList;

    public override string ToString()
    {
        return string.Format("runVersion={0}, newVersion={1}, isForce={2}, isNeedUpdate={3}",
            Global.fullVersion, version, isForce, isNeedUpdate);
    }
}
