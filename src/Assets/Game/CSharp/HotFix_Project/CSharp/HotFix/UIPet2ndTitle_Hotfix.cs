/*
 * Fills a pet's title with its name, its level, and its patch progress as "current/needed" text
 * plus slider fill. The level badge shows only for owned pets, and Awake hands the patch slider to
 * the guide system as a target.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPet2ndTitle : MonoBehaviour
{
    [SerializeField]
    private Text _nick;
    [SerializeField]
    private Text _patchNum;
    [SerializeField]
    private Slider _patchSlider;
    [SerializeField]
    private GameObject _lv;
    [SerializeField]
    private Text _lvText;

    private PetData _data;

    private void Awake()
    {
        GuideMgr.Instance.SetTarget(GuideTargetID.PetPatch, _patchSlider.transform, GuideTargetType.UI);
    }

    public void Init(PetData data)
    {
        if (data == null)
        {
            return;
        }
        _data = data;
        _nick.text = data.name;
        _patchNum.text = string.Format("{0}/{1}", _data.PatchData.ValueInt, _data.levelUpConsume);
        // For example, 3 patches of 10 needed give a fill of 0.3.
        _patchSlider.value = (float)_data.PatchData.Value / (float)_data.levelUpConsume;
        if (_patchSlider.value == 0f)
        {
            _patchSlider.value = -1f;
        }
        _lv.SetActive(PetMgr.Instance.OwnPet(_data.id));
        _lvText.text = _data.level.ToString();
    }
}
