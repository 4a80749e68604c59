/*
 * Plays a finish effect and a sound at the player's own team ship when the ship manager raises its
 * finish-line event. Initialize stores the model and the ship manager, hides the effect,
 * subscribes to the event and reports success at once. OnDestroy unsubscribes, so the handler
 * stays registered only while this object lives.
 */
using System;
using System.Collections;
using UnityEngine;

public class UnionCompetitionSceneEffectController : MonoBehaviour
{
    [SerializeField]
    private GameObject _finishEffect;

    private UnionCompetitionModel _competitionModel;
    private UnionCompetitionSceneShipManager _shipManager;

    public IEnumerator Initialize(UnionCompetitionModel competitionModel, UnionCompetitionSceneShipManager shipManager, Action<bool> onInitializeResult)
    {
        _competitionModel = competitionModel;
        _shipManager = shipManager;
        _finishEffect.SetActive(false);
        _shipManager.OnReachFinishLineEvent += OnReachFinishLine;
        // Setup has nothing to wait for, so success is reported in the coroutine's first step.
        onInitializeResult(true);
        yield break;
    }

    private void OnReachFinishLine()
    {
        UnionCompetitionSceneShip myShip = _shipManager.GetShipTeam(_competitionModel.GetMyTeamId());
        // No ship for the player's team means no effect is played.
        if (myShip == null)
        {
            return;
        }
        _finishEffect.transform.position = myShip.transform.position;
        // Turning the object off and on restarts its effect even while an earlier one is still
        // active.
        _finishEffect.SetActive(false);
        _finishEffect.SetActive(true);
        AudioPlayer.Play(AudioNames.UnionCompetitionEndEffect);
    }

    private void OnDestroy()
    {
        if (_shipManager != null)
        {
            _shipManager.OnReachFinishLineEvent -= OnReachFinishLine;
        }
    }
}
