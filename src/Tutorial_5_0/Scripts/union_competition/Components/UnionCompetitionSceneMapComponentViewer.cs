/*
 * On Awake, fetches the UnionCompetitionSceneMap on the same object and calls InitializeTempletes;
 * each time the object is enabled, it calls that map's ViewAll 1.5 seconds later.
 */
using UnityEngine;

public class UnionCompetitionSceneMapComponentViewer : MonoBehaviour {
	private UnionCompetitionSceneMap _unionCompetitionSceneMap;

	void Awake() {
		_unionCompetitionSceneMap = GetComponent<UnionCompetitionSceneMap>();
		_unionCompetitionSceneMap.InitializeTempletes();
	}

	void OnEnable() {
		Invoke("ViewAll", 1.5f);
	}

	private void ViewAll() {
		if (_unionCompetitionSceneMap != null) {
			_unionCompetitionSceneMap.ViewAll();
		}
	}
}
