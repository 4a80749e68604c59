/*
 * Exposes four Inspector-assigned scene objects (sky cylinder, sea, front and middle clouds)
 * through read-only properties. On Awake it registers itself in Global.mainSceneStaticAssets, so
 * other code can reach them without a scene lookup.
 */
using UnityEngine;

public class MainSceneStaticAssets : MonoBehaviour
{
    [SerializeField]
    private GameObject _skyCylinder;
    public GameObject SkyCylinder { get { return _skyCylinder; } }

    [SerializeField]
    private GameObject _sea;
    public GameObject Sea { get { return _sea; } }

    [SerializeField]
    private GameObject _frontCloud;
    public GameObject FrontCloud { get { return _frontCloud; } }

    [SerializeField]
    private GameObject _middleCloud;
    public GameObject MiddleCloud { get { return _middleCloud; } }

    private void Awake()
    {
        // A later instance's Awake would replace this reference.
        Global.mainSceneStaticAssets = this;
    }
}
