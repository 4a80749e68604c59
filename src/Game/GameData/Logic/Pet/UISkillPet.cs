/*
 * Displays one pet's skill button: SetPet loads the pet's data, sets its icon and stores a
 * callback that receives this component on click. UpdateMp shows a lock for unowned pets, or
 * shades by spent mp.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UISkillPet : MonoBehaviour
{
    PetData data;
    public int id { get { return data.id; } }

    Action<UISkillPet> report;

    RectTransform rectTransform { get { return transform as RectTransform; } }

    Image icon;
    Button btn;
    Image mp;

    [SerializeField]
    Sprite[] icons;

    [SerializeField]
    GameObject _lock;
    [SerializeField]
    Text _mpText;

    void Awake()
    {
        btn = GetComponentInChildren<Button>();
        btn.onClick.AddListener(OnClick);
        btn.transition = Selectable.Transition.None;

        icon = btn.transform.FindChild("icon").GetComponent<Image>();
        mp = btn.transform.FindChild("mp").GetComponent<Image>();
    }
    void OnClick()
    {
        report(this);
    }

    public void SetPet(int id, Action<UISkillPet> OnClickReport)
    {
        data = PetMgr.Instance.GetData(id);
        report = OnClickReport;

        // Pet ids start at 1, so id 1 uses icons[0].
        icon.sprite = icons[this.id - 1];
        icon.SetNativeSize();

        UpdateMp();
    }

    public void UpdateMp()
    {
        if (!data.IsOwn)
        {
            mp.fillAmount = 1f;
            _lock.SetActive(true);
            _mpText.text = string.Empty;
            return;
        }
        _lock.SetActive(false);
        // The fill covers the spent share: mp 30 of mpMax 120 gives fillAmount 0.75, and the text
        // shows "25%".
        mp.fillAmount = 1f - ((float)data.mp / (float)data.mpMax);
        _mpText.text = string.Format("{0}%", (int)((float)data.mp / (float)data.mpMax * 100f));
    }
}
