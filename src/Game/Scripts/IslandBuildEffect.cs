using System.Collections;
using UnityEngine;

public class IslandBuildEffect : MonoSingleton<IslandBuildEffect>
{
    private GameAssetRequest _request;

    public IEnumerator ShowBuildEffect(Island island, int index, bool isRecover, bool focusCamera, bool isShowStar)
    {
        Vector3 position = island.transform.TransformPoint(Island.GetBuildConfig(island.data.islandId, index));
        if (focusCamera)
        {
            Global.Camera.Focus(position);
        }
        if (_request == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("Sync/Sync_Pet/BuildingRepair");
            yield return _request;
        }
        GameObject effect = Instantiate(_request.asset as GameObject);
        effect.transform.position = position;
        AudioPlayer.Play("BuildEffect.mp3");
        yield return island.CreatBuilding(index);
        if (isShowStar)
        {
            EventCenter.Invoke("StarFly", position);
        }
        yield return new WaitForSeconds(1f);
        Destroy(effect);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_request != null)
        {
            _request.Unload();
        }
    }
}
