/*
 * Shows a medal's level as text and stars, and reports clicks on its icon with the medal's world
 * position and level. Awake wires the button and SetItem fills the display. The callback fires
 * only after SetupPressTipsEnable(true) and only when a handler is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CurseMedalItem : MonoBehaviour
{
    [SerializeField]
    private Button _iconButton;
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private Image[] _stars;

    private int _level;
    private bool _pressTipsEnable;

    public Action<Vector3, int> onIconButtonClick { get; set; }

    private void Awake()
    {
        _iconButton.onClick.AddListener(OnIconButtonClick);
    }

    public void SetItem(int level, int greyLevel = 0)
    {
        _level = level;
        _levelText.text = level.ToString();
        for (int i = 0; i < _stars.Length; i++)
        {
            // The first level stars are white, the next greyLevel stars are grey and the rest are
            // hidden. Example: level 2 with greyLevel 1 shows stars 0 and 1 white and star 2 grey.
            _stars[i].gameObject.SetActive(i < level + greyLevel);
            _stars[i].color = i < level ? Color.white : Color.gray;
        }
    }

    public void SetupPressTipsEnable(bool enable)
    {
        _pressTipsEnable = enable;
    }

    private void OnIconButtonClick()
    {
        if (_pressTipsEnable && onIconButtonClick != null)
        {
            onIconButtonClick(transform.position, _level);
        }
    }
}
