/*
 * Drives shared game-state flags from object activation: enabling a component writes its
 * configured value to the chosen state, and disabling writes the negation. One
 * StateReferenceCounter per state name is created lazily and kept in a static dictionary, so every
 * component pointing at the same state goes through the same instance until ClearDict discards
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeepStateOnEnable : MonoBehaviour
{
   private enum StateName
    {
        None = 0,
        UnderPopupEnabled = 1,
        ContentEnabled = 2,
    }

    [SerializeField]
    private StateName _stateName;
    [SerializeField]
    private bool _value;

    /// <summary>
    /// Shared across all instances; an entry is added on the first lookup of each name other than
    /// None.
    /// </summary>
    private static Dictionary<StateName, StateReferenceCounter> s_stateDict = new Dictionary<StateName, StateReferenceCounter>();

    private void OnEnable()
    {
        StateReferenceCounter state = GetState(_stateName);

        if (state != null)
            state.SetValue(_value);
    }

    private void OnDisable()
    {
        StateReferenceCounter state = GetState(_stateName);

        if (state != null)
            state.SetValue(!_value);
    }

    private StateReferenceCounter GetState(StateName stateName)
    {
        // None turns the component off: both callbacks skip it.
        if (stateName == StateName.None)
            return null;

        StateReferenceCounter state = null;
        if (!s_stateDict.TryGetValue(stateName, out state))
        {
            switch (stateName)
            {
                case StateName.UnderPopupEnabled:
                    state = new StateReferenceCounter(GameStateMgr.Instance.UnderPopupEnabled, GameStateChannel.KeepStateOnEnable);
                    break;

                case StateName.ContentEnabled:
                    state = new StateReferenceCounter(GameStateMgr.Instance.ContentEnabled, GameStateChannel.KeepStateOnEnable);
                    break;

                default:
                    break;
            }

            if (state != null)
                s_stateDict[stateName] = state;
        }

        return state;
    }

    public static void ClearDict()
    {
        s_stateDict.Clear();
    }
}
