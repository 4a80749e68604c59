/*
 * Starfish pet with id 5 that repairs island buildings. UseSkill needs "repairList" and "island"
 * in the hashtable. With "modelPos" it plays the ShowTime appearance there, waits 0.4 s, and
 * starts one delayed Repair per entry unless attack status 7 arrived meanwhile. Without "modelPos"
 * it lifts itself away, schedules its own destruction and repairs at once. Repairs start through
 * CoroutineProxy rather than this object's StartCoroutine. The flag they depend on is fed by the
 * listener added in Awake and removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Starfish : PetModel
{
	Vector3 modelPos;
	List<StarFishRepair> repairList;
	Island island;
	bool _isAttackCamBack = false;
	protected override void Awake()
	{
		base.Awake();
		id = 5;
		EventCenter.AddListener("AttackStatus", OnAttackStatusChange);
	}

	void OnDestroy()
	{
		EventCenter.RemoveListener("AttackStatus", OnAttackStatusChange);
	}

	void OnAttackStatusChange(object obj)
    {
		// Only status 7 sets the flag, and nothing shown clears it again.
		if ((int)obj == 7)
		{
			_isAttackCamBack = true;
		}		
	}

	public override IEnumerator UseSkill(Hashtable ht = null)
	{
		if (ht != null)
		{
			if (ht.ContainsKey("repairList") && ht.ContainsKey("island"))
			{
				repairList = (List<StarFishRepair>)ht["repairList"];
				island = (Island)ht["island"];
				if (ht.ContainsKey("modelPos"))
				{
					modelPos = (Vector3)ht["modelPos"];
					yield return StartCoroutine(ShowTime());
					yield return new WaitForSeconds(0.4f);
					// If status 7 came in during the appearance and the wait, no repair is started
					// at all.
					if (_isAttackCamBack)
					{
						yield break;
					}

					AudioPlayer.Play("PetStarFishRepair.mp3");
					foreach (StarFishRepair repair in repairList)
					{
						CoroutineProxy.Start(Repair(repair, 0.2f));
					}
				}
				else
				{
					// This path skips ShowTime: it moves the model 100 units up, destroys it after
					// 3 s, and repairs with no delay.
					transform.position += Vector3.up * 100;
					UnityEngine.Object.Destroy(this.gameObject, 3);
					AudioPlayer.Play("PetStarFishRepair.mp3");
					foreach (StarFishRepair repair in repairList)
					{
						CoroutineProxy.Start(Repair(repair));
					}
				}
			}
		}
	}

	//阶段绽放的动画
	public override IEnumerator ShowTime()
	{
		AudioPlayer.Play("PetStarFishAppear.mp3");
		transform.position = modelPos;
		transform.LookAt(Global.Camera.transform);
		this.transform.localScale = Vector3.one * 0.03703431f;
		PlaySkillMotion();
		yield return new WaitForSeconds(2.95f);
		var go = UnityEngine.Object.Instantiate(PetMgr.Instance.GetEffect(5)) as GameObject;
		go.transform.position = this.transform.position;
		// 67/1000 gives a pause of 0.067 s after the effect spawns before the starfish is removed.
		yield return new WaitForSeconds(67f / 1000f);
		UnityEngine.Object.Destroy (this.gameObject);
	}

	private IEnumerator Repair(StarFishRepair repair, float delay = 0)
	{
		if (island != null && island.data != null)
		{
			// A building of level 0 or below is logged and left alone.
			if (island.data.buildings[repair.index] <= 0)
			{
				Debug.LogError("Cannot repair. The building level is 0. buildingIndex:" + repair.index);
				yield break;
			}
			Vector3 bombTrans = Island.GetBombConfig(island.data.islandId, repair.index);
			Vector3 worldPos = island.transform.TransformPoint(bombTrans);
			// The old building is captured before CreatBuilding so it can be shrunk and destroyed
			// afterwards.
			GameObject last = island.GetBuilding(repair.index);

			// The target HP is written before CreatBuilding runs.
			island.data.buildingHps[repair.index] = repair.to;
			yield return island.CreatBuilding(repair.index, true);

			GameObject building = island.GetBuilding(repair.index);
			if (building == null)
			{
				Debug.LogError("Creat building failed.");
				yield break;
			}
			// From here the timeline runs as follows: the hidden new building waits the delay and
			// the effect load, the old one shrinks to 30% over 0.5 s, and after 1 s the old one is
			// destroyed while the new one grows from 30% to full. After 1 s more the effect is
			// destroyed and the asset unloaded.
			building.SetActive(false);
			yield return new WaitForSeconds(delay);
			GameAssetRequest loader = GameAssets.LoadAsync<GameObject>("Sync/Sync_Pet/BuildingRepair");
			yield return loader;

			GameObject reso = UnityEngine.Object.Instantiate(loader.asset as GameObject) as GameObject;
			reso.SetActive(true);
			reso.transform.position = worldPos;
			if (last != null)
			{
				last.transform.DOScale(last.transform.localScale * 0.3f, 0.5f);
			}

			yield return new WaitForSeconds(1f);
			if (last != null)
			{
				UnityEngine.Object.Destroy(last);
			}
			if (building != null)
			{
				building.SetActive(true);
				Vector3 originScale = building.transform.localScale;
				building.transform.localScale = originScale * 0.3f;
				building.transform.DOScale(originScale, 0.5f);
			}
			yield return new WaitForSeconds(1f);
			UnityEngine.Object.Destroy(reso);
			loader.Unload();
		}
	}

	public override IEnumerator PlayUIDetailShowMotion()
	{
		// The offset works out to (30, 0, -20) added to detailImgPos.
		PlayUIDetailShowMotion(detailImgPos + new Vector3(3f, 0, -2f) * 10, imgScale, 0.5f);
		yield return new WaitForSeconds(0.5f);
	}
}
