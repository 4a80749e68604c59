/*
 * Fires the Animator's load and rebound triggers, using IDs that StringToIDHelper gives for those
 * names.
 */
using UnityEngine;

public class BirdAnimation : MonoBehaviour
{
    private Animator _animator;

    /// <summary>
    /// The Animator is cached here, so OnLoad and Rebound must not run before Awake.
    /// </summary>
    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void OnLoad()
    {
        _animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("Load"));
    }

    public void Rebound()
    {
        _animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("Rebound"));
    }
}
