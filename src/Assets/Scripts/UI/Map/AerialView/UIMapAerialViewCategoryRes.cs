/*
 * Holds three serialized scene objects for one map category. Once Initialize gets a category id,
 * it renames each assigned object to its label plus "#" and that id, and the properties only read
 * or replace the references.
 */
using UnityEngine;

public class UIMapAerialViewCategoryRes : MonoBehaviour
{
    [SerializeField]
    GameObject _bgContent;

    [SerializeField]
    GameObject _dynamicCharacter;

    [SerializeField]
    GameObject _staticCloud;

    public UIMapAerialViewCategoryRes()
    {
    }

    public GameObject BgContent
    {
        get => _bgContent;

        set
        {
            _bgContent = value;
        }
    }

    public GameObject DynamicCharacter
    {
        get => _dynamicCharacter;

        set
        {
            _dynamicCharacter = value;
        }
    }

    public GameObject StaticCloud
    {
        get => _staticCloud;

        set
        {
            _staticCloud = value;
        }
    }

    /// <summary>
    /// Unassigned references are skipped. For example, categoryId 3 gives "BgContent#3". A second
    /// call renames them again using the new id.
    /// </summary>
    public void Initialize(int categoryId)
    {
        if (_bgContent != null)
        {
            _bgContent.name = "BgContent#" + categoryId;
        }

        if (_dynamicCharacter != null)
        {
            _dynamicCharacter.name = "DynamicCharacter#" + categoryId;
        }

        if (_staticCloud != null)
        {
            _staticCloud.name = "StaticCloud#" + categoryId;
        }
    }
}
