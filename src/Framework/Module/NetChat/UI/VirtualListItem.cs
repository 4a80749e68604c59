using UnityEngine;

public class VirtualListItem : MonoBehaviour
{
    public int Index;
    public int PrefabIndex;

    public RectTransform rectTransform
    {
        get { return transform as RectTransform; }
    }
}
