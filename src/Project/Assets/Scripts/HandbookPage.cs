using UnityEngine;
using UnityEngine.UI;
using XLua;

/// <summary>
/// 图鉴界面
/// </summary>
[Hotfix]
public class HandbookPage : MonoBehaviour
{
    /// <summary>
    /// 每一个预制件对应的页码
    /// </summary>
    [SerializeField]
    private int _page;

    /// <summary>
    /// 每个预制件上对应的头像框集合
    /// </summary>
    [SerializeField]
    private Image[] items;

    /// <summary>
    /// 每个头像框对应的角色的光效
    /// </summary>
    [SerializeField]
    private Sprite[] awakeEffect;

    /// <summary>
    /// 图鉴索引
    /// </summary>
    public int PageNum
    {
        get { return _page; }
    }

    /// <summary>
    /// 每页头像框的数量
    /// </summary>
    public int Count
    {
        get { return items.Length; }
    }

    /// <summary>
    /// 根据索引获取角色照片
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public Sprite GetRole(int index)
    {
        if (index < 0 || index >= items.Length) return null;
        return items[index].sprite;
    }

    /// <summary>
    /// 根据索引获取角色光照的特效
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public Sprite GetRoleEffect(int index)
    {
        if (index < 0 || index >= awakeEffect.Length) return null;
        return awakeEffect[index];
    }

    /// <summary>
    /// 设置每页的头像框的材质，以及未点亮时的颜色
    /// 实际的点亮与未点亮都是通过发亮材质来设置，如果要修改图鉴材质，只需修改相应的材质
    /// 默认材质为null（图鉴的材质，角色角度的变化就会变换不同的角色描绘，点亮效果就通过变灰以及发亮材质来实现）
    /// </summary>
    /// <param name="material"></param>
    public void SetImgsColor(Material material)
    {
        for (int i = 0, iMax = items.Length; i < iMax; i++)
        {
            int islandId = HandbookMgr.Instance.TransformPageNum2Islandid(PageNum, i);

            items[i].color = !HandbookMgr.Instance.IsLighten(islandId)
                             ? new Color(0.3f, 0.3f, 0.3f)
                             : Color.white;

            items[i].material = !HandbookMgr.Instance.IsLighten(islandId) ? null : material;
        }
    }
}
