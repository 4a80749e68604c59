/*
 * Exposes the RaycastHelper found on the same object in Awake and toggles the highlight animator's
 * object, doing nothing when none is assigned.
 */
using UnityEngine;

public class RelationNetMessageBottleRefStub : MonoBehaviour
{
    [SerializeField] private Animator _highlightAnimator = null;
    public RaycastHelper RaycastHelper { get; private set; }

    private void Awake()
    {
        RaycastHelper = GetComponent<RaycastHelper>();
    }

    public void EnableHighlightAnimator(bool enable)
    {
        if(_highlightAnimator != null)
        {
            _highlightAnimator.gameObject.SetActive(enable);
        }
    }
}
