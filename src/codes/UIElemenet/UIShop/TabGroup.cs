using UnityEngine;
using UnityEngine.Events;

public class TabGroup : MonoBehaviour
{
    public TabButton[] Buttons;
    public UnityAction<int> onChanged;

    private int _selectedIndex = -1;

    public int ButtonCount { get { return Buttons.Length; } }

    public int SelectedIndex
    {
        get { return _selectedIndex; }
        set
        {
            if (_selectedIndex == value)
            {
                return;
            }
            _selectedIndex = value;
            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].selectedImage.gameObject.SetActive(i == value);
                // A tab's own button hidden while the tab was shown (UIShopTabShower) can be tapped again once another is chosen; a
                // whole tab its panel hides stays hidden.
                if (i != value && Buttons[i].button.gameObject != Buttons[i].gameObject)
                    Buttons[i].button.gameObject.SetActive(true);
            }
            if (onChanged != null)
            {
                onChanged(value);
            }
        }
    }

    private void Awake()
    {
        if (Buttons == null || Buttons.Length == 0)
        {
            Buttons = GetComponentsInChildren<TabButton>(true);
        }
        for (int i = 0; i < Buttons.Length; i++)
        {
            int index = i;
            Buttons[i].button.onClick.AddListener(() => SelectedIndex = index);
        }
    }
}
