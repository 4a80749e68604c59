/*
 * Drives a tab bar: each button selects its own index, and Select hides and deactivates the old
 * page, turns on only the matching mark, activates and shows the new page, then raises
 * OnTabSelectChanged. Buttons, marks and pages pair by index; an index outside the page array
 * skips the page step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TabSelectMain : MonoBehaviour
{
    [SerializeField]
    private Button[] _tabButtons;
    [SerializeField]
    private GameObject[] _selectedMarks;
    [SerializeField]
    private TabSelectItem[] _items;

    public Action<int> OnTabSelectChanged;

    public int SelectedIndex { get; private set; }

    private void Awake()
    {
        // -1 means no selection, so the first Select of any index, including 0, is not skipped.
        SelectedIndex = -1;
        for (int i = 0; i < _tabButtons.Length; i++)
        {
            // Copied per iteration because a for loop shares i, and every lambda would otherwise
            // see its final value.
            int index = i;
            _tabButtons[i].onClick.AddListener(() => Select(index));
        }
    }

    public void SetDefaultSelectIndex(int index)
    {
        Select(index);
    }

    private void Select(int index)
    {
        if (index == SelectedIndex)
        {
            return;
        }
        if (SelectedIndex >= 0 && SelectedIndex < _items.Length)
        {
            _items[SelectedIndex].Hide();
            _items[SelectedIndex].gameObject.SetActive(false);
        }
        SelectedIndex = index;
        for (int i = 0; i < _selectedMarks.Length; i++)
        {
            _selectedMarks[i].SetActive(i == index);
        }
        if (index >= 0 && index < _items.Length)
        {
            _items[index].gameObject.SetActive(true);
            _items[index].Show();
        }
        if (OnTabSelectChanged != null && index >= 0)
        {
            OnTabSelectChanged(index);
        }
    }
}
