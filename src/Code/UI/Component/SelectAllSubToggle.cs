/*
 * Shows or hides this item's Image to mark it selected, mirroring the index set owned by a
 * SelectAllMainToggle. Init must run before ChangeSelect, because it links the main toggle and
 * registers a per-index callback through which select-all changes reach this item. OnEnable
 * re-reads the main toggle's set, so a re-enabled item shows the current state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class SelectAllSubToggle : MonoBehaviour
{
    private Image _selectedImage;

    private SelectAllMainToggle _mainToggle;

    private int _index = -1;

    private bool _isSelect = false;

    private bool IsSelect
    {
        get
        {
            return _isSelect;
        }
        set
        {
            _isSelect = value;
            _selectedImage.enabled = _isSelect;
        }
    }

    void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        _selectedImage = transform.GetComponent<Image>();
    }

    private void OnEnable()
    {
        if(null != _mainToggle)
        {
            IsSelect = _mainToggle.IsSelect(_index);
        }

    }

    public void Init(int index, SelectAllMainToggle mainToggle)
    {
        _mainToggle = mainToggle;
        _index = index;

        _mainToggle.SetSelectAllChangeCallback(_index, OnMainToggleChange);

        IsSelect = _mainToggle.IsSelect(_index);
    }

    //send this item select status to main toggle
    public void ChangeSelect()
    {
        // The local flag flips first. The main toggle then flips this index's membership in its
        // set, so the two stay matched.
        IsSelect = !IsSelect;

        _mainToggle.OnSubToggleChange(_index);
    }



    /*
     * Internal Function
     */

     //receive main toggle status change and change! 
    private void OnMainToggleChange(int index, bool isSelect)
    {
        // Notifications for other indexes are ignored.
        if (index != _index)
            return;

        IsSelect = isSelect;

    }
}
