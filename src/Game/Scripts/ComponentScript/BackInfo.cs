using UnityEngine.Events;

public class BackInfo
{
    public string name;
    public UnityAction close;
    public UnityAction open;
    public bool isCleanList;

    public BackInfo(string name)
    {
        this.name = name;
    }
}
