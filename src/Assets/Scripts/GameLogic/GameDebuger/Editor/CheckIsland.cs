/*
 * Debug panel for the player's own island. One button fires a find-new-island event. The other
 * steps every building through a repeating level cycle and rebuilds the island with its
 * CreatIsland coroutine.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class CheckIsland : MonoBehaviour {

    public Button islandButton;
    public Button buildingButton;

    private int level;
    Island island;
    IslandData islandData;

    // Use this for initialization
    void Start () {
        islandButton.onClick.AddListener(UpgradeIsland);
        buildingButton.onClick.AddListener(UpgradeBuilding);
        island = Global.selfIsland;
        islandData = island.data;
        islandData.islandId = 0;
        // buildingHps is not reallocated here, so it must already hold at least five entries
        // before UpgradeBuilding writes to it.
        islandData.buildings = new int[5];
    }

    private void UpgradeIsland()
    {
        EventCenter.Invoke("DirectFindNewIsland", null);
    }

    private void UpgradeBuilding()
    {
        if(level >= 10)
        {
            level = 0;
        }
        level ++;

        for (int ind = 0; ind < 5; ind ++)
        {
            // level cycles from 1 to 10. Building level is (level+1)/2, and hp is 1.0 on odd
            // levels and 0.5 on even ones. For example, level 3 gives 2 at 1.0 and level 4 gives 2
            // at 0.5.
            islandData.buildings[ind] = (level + 1) / 2;
            islandData.buildingHps[ind] = (2 - (level + 1) % 2) * 0.5f;
        }

        island.data = islandData;
        StartCoroutine(island.CreatIsland());
    }
}
