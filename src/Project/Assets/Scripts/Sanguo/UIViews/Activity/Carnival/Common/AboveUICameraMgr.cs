/*
 * Sets up a camera that draws only the serialized layers without clearing, so it overlays what is
 * already in its target; callers switch rendering on and off.
 */
using UnityEngine;
using XLua;


[Hotfix]
public class AboveUICameraMgr : MonoBehaviour
{
    [SerializeField]
    private LayerMask _layerMask;

    private Camera _camera;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        SetLayerMask();
    }

    private void SetLayerMask()
    {
        _camera.cullingMask = _layerMask;
        _camera.clearFlags = CameraClearFlags.Nothing;
    }

    public void StartRender()
    {
        _camera.enabled = true;
    }

    public void StopRender()
    {
        _camera.enabled = false;
        // This requires a target texture to be assigned; releasing it frees the texture's hardware
        // contents.
        _camera.targetTexture.Release();
    }
}
