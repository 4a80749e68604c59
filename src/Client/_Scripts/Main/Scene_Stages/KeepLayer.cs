/*
 * Records the object's layer on Awake and puts it back in any LateUpdate that finds it changed.
 */
using UnityEngine;

/**
 * 保持层级模块
 */
public class KeepLayer : MonoBehaviour {

	/** layer */
	private int layer;
	
	/** gameObject */
	private GameObject _gameObject;
	
	/**
	 * 创建完成
	 */
	private void Awake() {
		_gameObject = gameObject;
		layer = _gameObject.layer;
	}
	
	/** 创建完成后下一周期 */
	private void LateUpdate() {
		if (_gameObject.layer != layer) {
			_gameObject.layer = layer;
		}
	}
}
