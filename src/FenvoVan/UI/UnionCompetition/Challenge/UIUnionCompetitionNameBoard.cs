/*
 * Keeps a name label over a ship in the scene. FollowTarget binds the ship and the scene camera,
 * writes the team name, and shows either the own-team text or the other-team text. Each LateUpdate
 * projects the ship's world position to the screen through the scene camera, then back into world
 * space through the UI camera. SetNameShortenState switches between the full name and a shortened
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using DragonU3DSDK;

namespace FenvoVan.UI.UnionCompetition.Challenge
{
    public class UIUnionCompetitionNameBoard : MonoBehaviour
    {
        [SerializeField]
        private Text _textNameOthers = null;
        [SerializeField]
        private Text _textMyTeam = null;

        private Transform _targeTransform = null;
        private Transform _transThis = null;
        private UnityEngine.Camera _targetCamera = null;

        private UnionCompetitionSceneShip _shipItem = null;

        private bool _needShorten = false;
        
        private void Awake()
        {
            _transThis = transform;
        }

        private void OnDestroy()
        {

        }
        
        public void FollowTarget(
            UnionCompetitionSceneShip shipItem, UnityEngine.Camera targetCamera)
        {
            _targetCamera = targetCamera;

            _shipItem = shipItem;
            if (_shipItem != null)
            {
                _targeTransform = _shipItem.transform;
                RefreshNameText();

                bool isMyTeam = _shipItem.IsMyTeam();
                MapUtil.SetGameObjectActiveStateSafe(!isMyTeam, _textNameOthers);
                MapUtil.SetGameObjectActiveStateSafe(isMyTeam, _textMyTeam);
            }
            else
            {
                _targeTransform = null;
                // With no ship the board stops following and hides itself.
                gameObject.SetActive(false);
            }
        }

        private void LateUpdate()
        {
            // Running in LateUpdate places the label after this frame's ship movement.
            if (_targeTransform != null && _targetCamera != null)
            {
                var pos = _targetCamera.WorldToScreenPoint(_targeTransform.position);
                _transThis.position = Global.uiCamera.ScreenToWorldPoint(pos);
            }
        }

        public void SetNameShortenState(bool needShorten)
        {
            _needShorten = needShorten;
            RefreshNameText();
        }

        private void RefreshNameText()
        {
            if (_shipItem != null)
            {
                var name = _shipItem.GetTeamName();
                if (_needShorten)
                {
                    // Both texts receive the same string; FollowTarget keeps only one of them
                    // active.
                    name = Utils.ShortenNick(name, 4);
                }
                MapUtil.SetTextSafe(_textNameOthers, name);
                MapUtil.SetTextSafe(_textMyTeam, name);
            }            
        }
    }
}
