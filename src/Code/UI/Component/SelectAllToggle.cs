/*
 * Keeps the set of selected item indexes for a list and drives a Toggle that means "all selected".
 * Sub toggles register per-index callbacks and report their flips through OnSubToggleChange. When
 * the set becomes full, or stops being full, the toggle is changed with _changeSelectAllByItem
 * raised, so OnSelectAllChange leaves the set alone. A direct change to the toggle instead fills
 * or clears the set and calls the callback of every index below _wholeListLength. SetLength must
 * get the item count before a full set can be detected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Toggle))]
public class SelectAllMainToggle : MonoBehaviour
{
    [SerializeField] //if list length = 0, hide toggle. default is true.
    private bool _hideToggleIfEmptyList = true;

    private GameObject _gameObject;
    private Toggle _selectAllToggle;

    private bool _hasInit = false;
    private int _wholeListLength = 0;

    /// <summary>
    /// Raised just before the code itself sets the toggle, so the resulting onValueChanged event
    /// does not rewrite the selection set.
    /// </summary>
    private bool _changeSelectAllByItem = false;

    /// <summary>
    /// Keyed by item index; registering the same index again replaces its callback.
    /// </summary>
    private Dictionary<int, Action<int, bool>> _selectAllChangeCallbackDict = new Dictionary<int, Action<int, bool>>();

    private HashSet<int> _selectIndexSet = new HashSet<int>();

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (_hasInit) return;

        _changeSelectAllByItem = false;

        InitUI();

        _hasInit = true;
    }

    private void InitUI()
    {
        _gameObject = this.gameObject;
        _selectAllToggle = transform.GetComponent<Toggle>();
        _selectAllToggle.isOn = false;
        _selectAllToggle.onValueChanged.AddListener(OnSelectAllChange);
    }



    /*
     * External Function
     */

    //init subtoggle length
    public void SetLength(int wholeListLength)
    {
        // SetLength may run before Awake, so initialization happens on demand.
        if (!_hasInit) Init();

        _wholeListLength = wholeListLength;

        // Hiding deactivates the whole GameObject, not just the Toggle.
        if (_hideToggleIfEmptyList)
            SetActive(_wholeListLength > 0);
    }

    private void SetActive(bool isActive)
    {
        _gameObject.SetActive(isActive);
    }


    //set select all toggle value
    public void SetSelect(bool isSelect)
    {
        // Changing isOn fires onValueChanged, so this fills or clears the set and notifies every
        // sub toggle.
        _selectAllToggle.isOn = isSelect;
    }

    //Get sub toggle index isSelect
    public bool IsSelect(int index)
    {
        return _selectIndexSet.Contains(index);
    }

    //Get any item selected
    public bool IsSelectAny()
    {
        return _selectIndexSet.Count > 0;
    }

    //Get all item selected
    public bool IsSelectAll()
    {
        // This reads the toggle state, not the size of the set.
        return _selectAllToggle.isOn;
    }

    //set subToggle change callback
    public void SetSelectAllChangeCallback(int index, Action<int, bool> callback)
    {
        _selectAllChangeCallbackDict[index] = callback;
    }

    /*
     * Interal Function
     */

     //invoke when subToggle change its value
    public void OnSubToggleChange(int index)
    {
        
        if (_selectIndexSet.Contains(index))
        {
            _selectIndexSet.Remove(index);
            // Deselecting one item from a full selection turns the toggle off but keeps the other
            // items selected.
            if (_selectAllToggle.isOn)
            {
                _changeSelectAllByItem = true;
                _selectAllToggle.isOn = false;
                
            }

        }
        else
        {
            _selectIndexSet.Add(index);
            // Example: with length 3 and indexes 0 and 1 selected, adding 2 gives a count of 3, so
            // the toggle turns on.
            if (_selectIndexSet.Count == _wholeListLength)
            {
                _changeSelectAllByItem = true;
                _selectAllToggle.isOn = true;
            }
        }
    }

    private void OnSelectAllChange(bool isSelect)
    {
        // This change came from OnSubToggleChange, so only the flag is reset.
        if(_changeSelectAllByItem)
        {
            _changeSelectAllByItem = false;
            
        }
        else
            SetSelectAllStatus(isSelect);
    }


    private void SetSelectAllStatus(bool isSelect)
    {
        if (!isSelect)
        {
            _selectIndexSet.Clear();
        }
        else
        {
            // Only indexes from 0 to length-1 are added.
            for (int i = 0; i < _wholeListLength;i++)
            {
                if (!_selectIndexSet.Contains(i))
                    _selectIndexSet.Add(i);
            }

        }

        // Every index with a callback is notified, including those already in the new state.
        for (int i = 0; i < _wholeListLength;i++)
        {
            if (_selectAllChangeCallbackDict.ContainsKey(i) && _selectAllChangeCallbackDict[i] != null)
            {
                _selectAllChangeCallbackDict[i](i, isSelect);
            }
        }
    }

}
