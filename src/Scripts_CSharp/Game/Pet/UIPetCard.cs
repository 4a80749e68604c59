/*
 * Shows one pet in the pet list: its rendered image, a lock overlay, name, level and fragment
 * progress toward the next level. Init stores the pet data and sizes the image after a frame;
 * RefreshPanel then fills everything from PetMgr and the user's data. Clicks are forwarded to the
 * owning UIPet1st.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.EventSystems;
using UnityEngine.UI;

using DG.Tweening;

public class UIPetCard : MonoBehaviour 
{
	private UIPet1st _ui1st;

	[SerializeField]
	private RectTransform rawImg;
	[SerializeField]
	private GameObject unlock;

	[SerializeField]
	private Text nick, lv;
	[SerializeField]
	private Text _pichNum;
	[SerializeField]
	private Slider _pichSlider;

	[SerializeField]
	private GameObject newTag, _fullPatchEffect;

	private PetData _data;
	public PetData Data
	{
		get
		{
			return _data;
		}
		private set
		{
			_data = value;
		}
	}

	public int id
	{
		get
		{
			return Data.id;
		}
	}

	public IEnumerator Init(int id, UIPet1st ui1st = null)
	{
		Data = PetMgr.Instance.GetData(id);
		_ui1st = ui1st;
		// Waits a frame so the card's rect height is laid out before sizing; for example, a
		// 400-high card gets a 272 by 272 image.
		yield return null;
		float min = (transform as RectTransform).rect.height;
		min -= 128f;
		rawImg.sizeDelta = new Vector2(min, min);
	}

	public void RefreshPanel()
	{
		SetPetImg();
		unlock.SetActive(!PetMgr.Instance.OwnPet(Data.id));
		SetStatus();
	}

	private void SetPetImg()
	{
		// Reparenting and resetting the scale undo any earlier placement or JumpRawImg scaling.
		rawImg.SetParent(transform);
		rawImg.localScale = Vector3.one;
		rawImg.GetComponent<RawImage> ().texture = PetCameraController.Instance.getPetShow (id, false);
		LightRawImg ();
	}

	public void LightRawImg()
	{
		rawImg.GetComponent<RawImage>().color = Color.white;
	}

	private void SetStatus()
	{
		nick.text = Data.shortName;
		nick.gameObject.SetActive(PetMgr.Instance.OwnPet(Data.id));
		lv.text = Data.level.ToString();
		lv.transform.parent.gameObject.SetActive(PetMgr.Instance.OwnPet(Data.id));
		_pichNum.text = string.Format("{0}/{1}", Global.userData.GetUserPropertyData(string.Format("pet{0}", Data.id)).ValueInt, Data.levelUpConsume);
		_pichSlider.value = (float)Data.PatchData.Value / (float)Data.levelUpConsume;
		// A zero ratio is written as -1 instead; Unity's Slider clamps its value into its range.
		if (_pichSlider.value == 0.0f)
		{
			_pichSlider.value = -1f;
		}
		_fullPatchEffect.SetActive(Data.CanLevelUp);
		newTag.SetActive (Data.HasNewTag);
	}

	public void JumpRawImg()
	{
		// Pets that are not owned, or are already carried, are greyed out instead of pulsing;
		// otherwise any running tween is killed and the image grows to 1.1 and back over 0.4
		// seconds.
		if (!PetMgr.Instance.OwnPet(Data.id) || PetMgr.Instance.IsCarried(Data.id))
		{
			rawImg.GetComponent<RawImage> ().color = new Color (0.2f, 0.2f, 0.2f);
			return;
		}
		DOTween.Kill (rawImg, false);
		rawImg.DOScale (1.1f, 0.2f).OnComplete (() => 
		{rawImg.DOScale(1f, 0.2f);}
		);
	}

	public void OnPointerClick()
	{
		_ui1st.OnCardClick(this);
	}

}
