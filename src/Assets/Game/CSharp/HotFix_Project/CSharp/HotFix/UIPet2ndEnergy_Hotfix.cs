/*
 * Shows a pet's energy as "current/max" text and slider fill, and reads it back through curEnergy.
 * Init binds the PetData and sets the lock, energy icons and carry light by ownership. Update then
 * redraws from data.mp at most once a second unless DisableUpdateEnergy is set, and
 * UpdateEnergyDynamic tweens the shown value toward data.mp instead of jumping.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIPet2ndEnergy : MonoBehaviour
{
    [SerializeField]
    private Text _mpText;
    [SerializeField]
    private RectTransform btnFeed;
    [SerializeField]
    private Slider _mpSlider;
    [SerializeField]
    private Image _energyBar;
    [SerializeField]
    private GameObject _lock;
    [SerializeField]
    private GameObject _carryLight;
    [SerializeField]
    private GameObject[] _mpObjs = new GameObject[0];

    private PetData _data;
    private float time;

    public bool DisableUpdateEnergy { get; set; }

    public Vector3 btnFeedPos
    {
        get { return btnFeed.position; }
    }

    /// <summary>
    /// _data must be set before curEnergy, because its setter reads mpMax from _data.
    /// </summary>
    public void Init(PetData data)
    {
        _data = data;
        curEnergy = data.mp;
        _lock.SetActive(!PetMgr.Instance.OwnPet(_data.id));
        for (int i = 0, count = _mpObjs.Length; i < count; i++)
        {
            _mpObjs[i].SetActive(PetMgr.Instance.OwnPet(_data.id));
        }
        _carryLight.SetActive(PetMgr.Instance.IsCarried(_data.id) && !_data.isMpFull);
    }

    /// <summary>
    /// The getter derives energy from the slider fill, so during a tween it returns the value on
    /// screen; for example, fill 0.25 with mpMax 120 gives 30. Unowned pets read 0.
    /// </summary>
    public float curEnergy
    {
        get
        {
            if (_data == null || !PetMgr.Instance.OwnPet(_data.id))
            {
                return 0f;
            }
            return _mpSlider.value * _data.mpMax;
        }
        set
        {
            // For example, 29.6 with mpMax 120 shows "30/120" and a fill of about 0.247.
            _mpText.text = string.Format("{0}/{1}", Mathf.RoundToInt(value), _data.mpMax);
            if (_data.mpMax == 0)
            {
                _mpSlider.value = 0f;
                Utils.SetImageGreyStatus(_energyBar, _data.CanUseSkill);
                return;
            }
            _mpSlider.value = value / _data.mpMax;
            if (_mpSlider.value == 0f)
            {
                _mpSlider.value = -1f;
            }
            Utils.SetImageGreyStatus(_energyBar, _data.CanUseSkill);
        }
    }

    private void Update()
    {
        // UpdateEnergy resets time, so a direct call also pushes the next periodic refresh back by
        // a second.
        if (!DisableUpdateEnergy && Time.time - time > 1f)
        {
            UpdateEnergy();
        }
    }

    public void UpdateEnergy()
    {
        curEnergy = _data.mp;
        time = Time.time;
    }

    public void UpdateEnergyDynamic()
    {
        EventCenter.Invoke("PetRawImg", Utils.Hash(new object[] { "id", _data.id, "click", true }));
        // The tween starts from the value currently shown and passes each step through the setter,
        // over 0.6 s after a 0.2 s delay.
        DOTween.To(() => curEnergy, x => curEnergy = x, (float)_data.mp, 0.6f).SetEase(Ease.Linear).SetDelay(0.2f);
    }
}
