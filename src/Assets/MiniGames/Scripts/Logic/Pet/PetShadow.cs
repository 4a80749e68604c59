/*
 * Every interval seconds, bakes the current skinned pose of this object's SkinnedMeshRenderer into
 * a new mesh and spawns a hidden, unsaved GameObject that draws that snapshot with the same
 * material at the renderer's position and rotation. It then attaches FadInOut with lifeCycle, so
 * the snapshots form a trailing afterimage.
 */
using UnityEngine;

public class PetShadow : MonoBehaviour
{
    public float interval = 0.1f;
    public float lifeCycle = 2;
    float lastCombinedTime;
    SkinnedMeshRenderer skinedMeshRenderers;
    ObjectPool filterPool;

    void Start()
    {
        skinedMeshRenderers = gameObject.GetComponent<SkinnedMeshRenderer>();
    }

    void Update()
    {
        // With interval 0.1, at most one snapshot is spawned per 0.1 s of game time, however high
        // the frame rate.
        if (Time.time - lastCombinedTime > interval)
        {
            lastCombinedTime = Time.time;
            Mesh mesh = new Mesh();
            //使用BakeMesh获得带蒙皮信息的模型顶点。
            skinedMeshRenderers.BakeMesh(mesh);
            GameObject gameobject = new GameObject();
            gameobject.hideFlags = HideFlags.HideAndDontSave;
            MeshFilter meshFilter = gameobject.AddComponent<MeshFilter>(); //meshFilter组件用于显示Mesh
            MeshRenderer meshRenderer = gameobject.AddComponent<MeshRenderer>(); //meshRenderer组件用于显示材质
            meshFilter.mesh = mesh;
            meshRenderer.material = skinedMeshRenderers.material;
            InitFadeInObj(gameobject, skinedMeshRenderers.transform.position, skinedMeshRenderers.transform.rotation, lifeCycle);
        }
    }

    void InitFadeInObj(GameObject go, Vector3 position, Quaternion rotation, float lifeCycle)
    {
        go.hideFlags = HideFlags.HideAndDontSave;
        go.transform.position = position;
        go.transform.rotation = rotation;
        FadInOut fadInOut = go.AddComponent<FadInOut>();
        fadInOut.lifeCycle = lifeCycle;
    }
}
