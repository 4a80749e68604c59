/*
 * Loads a Spine material and skeleton data asset at runtime, then plays them on a SkeletonGraphic:
 * first a starting clip, then each follow-up clip in turn. The static helpers create or reuse the
 * component on a GameObject and pass on to the instance Play coroutine. Play stores the config and
 * runs LoadResource, which loads the material first and the skeleton only if the material arrived;
 * Play stops early if either is missing. Each load request is kept in _loadedAssetList, reused on
 * a later load of the same path, and unloaded in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

public class DynamicSpine : MonoBehaviour
{
	/// <summary>
	/// Creating the list in the constructor means the cache exists even before Awake runs.
	/// </summary>
	public DynamicSpine()
	{
		_loadedAssetList = new List<GameAssetRequest>();
	}

	private Material _spineMaterial;
	private SkeletonDataAsset _spineSkelData;
	private List<GameAssetRequest> _loadedAssetList;

	private DynamicSpineConfig _spineConfig;
	private SkeletonGraphic _spineGraphic;

	/// <summary>
	/// 动态创建spine动画
	/// </summary>
	/// <param name="parent"></param>
	public static DynamicSpine CreateWithParent(GameObject parent)
	{
		GameObject go = new GameObject("DynamicSpine");
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go.AddComponent<DynamicSpine>();
	}

	public static IEnumerator PlayWithParent(GameObject parent, DynamicSpineConfig spineCfg, bool isDestroyOnFinish = false)
	{
		var component = CreateWithParent(parent);
		yield return component.Play(spineCfg, isDestroyOnFinish);
	}

	public static IEnumerator Play(GameObject go, DynamicSpineConfig spineCfg, bool isDestroyOnFinish = false)
	{
		var component = go.GetComponent<DynamicSpine>();
		if (null != component)
		{ 
			// The graphic is cleared only when the new config names a different skeleton path, so
			// replaying the same skeleton keeps the current setup.
			component.ResetLastSpineOnDifferent(spineCfg);
		}
		else
		{ // 不存在则创建
			component = go.AddComponent<DynamicSpine>();
		}
		yield return component.Play(spineCfg, isDestroyOnFinish);
	}

	public static IEnumerator PlayCommonRewardSpine(GameObject go, string spineName)
	{
		yield return Play(go, DynamicSpineConfig.CreateByName(spineName));
	}

	private void Awake()
	{
		_spineGraphic = gameObject.GetComponent< SkeletonGraphic >();
		// A SkeletonGraphic already on the object is stripped and disabled, so nothing renders
		// until Play assigns the loaded assets.
		ClearSpineSetting();
	}

	private void ClearSpineSetting()
	{
		if(null != _spineGraphic){
			_spineGraphic.material = null;
			_spineGraphic.skeletonDataAsset = null;
			_spineGraphic.enabled = false;
		}
	}

	public void ResetLastSpineOnDifferent(DynamicSpineConfig curCfg)
	{
		if(_spineConfig != null && _spineConfig.skelDataPath != curCfg.skelDataPath){
			ClearSpineSetting();
		}
	}

	public IEnumerator Play(DynamicSpineConfig spineCfg, bool isDestroyOnFinish = false)
	{
		_spineConfig = spineCfg;
		bool isResOK = false;
		// isResOK becomes true only through the callback, which LoadResource calls once both
		// assets are non-null.
		yield return LoadResource( () => { isResOK = true; });
		if (! isResOK)
		{
			yield break;
		}

		yield return new WaitForEndOfFrame();
		gameObject.SetActive(true);
		if(null == _spineGraphic)
		{
			_spineGraphic = gameObject.AddComponent< SkeletonGraphic >();
		}
		_spineGraphic.skeletonDataAsset = _spineSkelData;
		_spineGraphic.material = _spineMaterial;
		// The premultiplied-alpha shader is detected by its exact name; any other shader leaves
		// the vertex color flag as it was.
		if (_spineGraphic.material.shader.name == "Spine/SkeletonGraphic (Premultiply Alpha)")
        {
            _spineGraphic.UsePremultiplyVertexColors = true;
        }
		_spineGraphic.enabled = true;
		_spineGraphic.startingLoop = _spineConfig.isStartLoop;
		_spineGraphic.startingAnimation = _spineConfig.startAnimationName;
		// 播cfg的初始clip
		_spineGraphic.Initialize(true);

		// 看cfg是否需要Event回调
		_spineGraphic.AnimationState.Event += _spineConfig.OnAnimationEvent;
		_spineConfig.OnPlay();

		// Playback waits for the starting clip to complete, then for each follow-up clip in list
		// order.
		yield return _spineGraphic.WaitForCompletion();

		// 播 follow clip
		for(int i = 0; i < _spineConfig.followUpClipList.Count; ++ i)
		{ 
			SpineAnimationNode curFollowUpClip = _spineConfig.followUpClipList[i];
			_spineGraphic.ChangeAnimation(curFollowUpClip.name, curFollowUpClip.isLoop);
			yield return _spineGraphic.WaitForCompletion();
		}

		if (isDestroyOnFinish)
		{
			// Destroying the object triggers OnDestroy, which unloads every cached request.
			Destroy(gameObject);
		}
	}

	UnityEngine.Object TryGetAssetFromLoaded(string path) 
	{
		for (int i = 0; i < _loadedAssetList.Count; ++ i)
		{
			var curAssetRequest = _loadedAssetList[i];
			// Entries can be null after OnDestroy, and an entry with no asset is never reused, so
			// a load that failed is requested again.
			if(null != curAssetRequest && curAssetRequest.path == path && (null != curAssetRequest.asset)){
				return curAssetRequest.asset;
			}
		}
		return null;
	}

	IEnumerator LoadSpineAsset<T> (string path, System.Action<UnityEngine.Object> onAssetLoaded) where T : UnityEngine.Object
	{
		var loadedAsset = TryGetAssetFromLoaded(path);
		if(null != loadedAsset){
			onAssetLoaded( loadedAsset );
		}
		else
		{
			GameAssetRequest request = GameAssets.LoadAsync<T>(path);
			yield return request;
			if (request == null)
			{
				Debug.LogError("load spine asset fail:"+ path);
			}
			// Recording the request lets later loads of this path reuse it and lets OnDestroy
			// unload it.
			_loadedAssetList.Add(request);
			onAssetLoaded( request.asset );
		}
	}

	IEnumerator LoadResource(Action onOK)
	{

		yield return LoadSpineAsset<Material>(_spineConfig.materialPath, (obj) => { _spineMaterial = obj as Material; } );
		if(null != _spineMaterial){
			// Skeleton data is only requested when the material resolved, so a failed material
			// skips the second load.
			yield return LoadSpineAsset<SkeletonDataAsset>(_spineConfig.skelDataPath, (obj) => { _spineSkelData = obj as SkeletonDataAsset; } );
		}
		if(null != _spineSkelData)
		{
			onOK();
		}
	}

	private void OnDestroy()
	{
		for (int i = 0; i < _loadedAssetList.Count; ++i)
		{
			if (_loadedAssetList[i] != null)
			{
				_loadedAssetList[i].Unload();
				_loadedAssetList[i] = null;
			}
		}
	}
}
