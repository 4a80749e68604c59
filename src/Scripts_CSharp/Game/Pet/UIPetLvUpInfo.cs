/*
 * Fills the pet detail panel with the skill text and the MP cost and cap. Next-level values are
 * added when the pet is owned, and a rate row is shown for certain pet ids. PlayTextEffect
 * refreshes the panel, shows a level-up effect for one second, then runs the callback and hides
 * the effect.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class UIPetLvUpInfo : MonoBehaviour 
{

	private int id
	{
		get
		{
			return _data != null ? _data.id : 0;
		}
	}

	[SerializeField]
	private Text describe;
	[SerializeField]
	private Text[] line0, line1, line2;
	[SerializeField]
	private GameObject _lineMid;
	[SerializeField]
	private GameObject[] nexts;
	[SerializeField]
	private GameObject _lvUpEffect;

	private PetData _data;

	private void OnEnable()
	{
		// Each enabling starts with the level-up effect hidden.
		_lvUpEffect.SetActive(false);
	}

	public void Show(PetData data)
	{
		_data = data;
		RefreshPanel ();
	}

	private void RefreshPanel()
	{
		SetNormalText ();
		SetMidText ();
	}

	private void SetNormalText()
	{
		describe.text = _data.skill;
		line0 [0].text = _data.mpConsume.ToString();
		line2 [0].text = _data.mpMax.ToString ();
		var own = PetMgr.Instance.OwnPet(_data.id);
		// Next-level columns show only for owned pets; for other pets their text is left
		// unchanged.
		for (int i = 0, max = nexts.Length; i < max; i++)
		{
			nexts [i].SetActive (own);
		}
		if (!own)
		{
			return;
		}
		line0 [1].text = _data.nextMpConsume.ToString ();
		line2 [1].text = _data.mpNextMax.ToString ();
	}

	private void SetMidText()
	{
		_lineMid.SetActive (true);
		// Pets 1, 3, 5 and 6 get a labelled rate row with current and next percentages; any other
		// id hides the row.
		switch (_data.id)
		{
		case 1:
			line1 [0].text = Language.GetText("UI.Pet.Detail.AbilityGoldFish");
			line1 [1].text = string.Format("{0}%", _data.rate);
			line1 [2].text = string.Format("{0}%", _data.nextRate);
			break;
		case 3:
		case 5:
			line1 [0].text = Language.GetText("UI.Pet.Detail.Possibility");
			line1 [1].text = string.Format("{0}%", _data.rate);
			line1 [2].text = string.Format("{0}%", _data.nextRate);
			break;
		case 6:
			line1 [0].text = Language.GetText("UI.Pet.Detail.AbilityShark");
			line1 [1].text = string.Format("{0}%", _data.rate);
			line1 [2].text = string.Format("{0}%", _data.nextRate);
			break;
		default:
			_lineMid.SetActive (false);
			break;
		}
	}

	public IEnumerator PlayTextEffect(System.Action callBack)
	{
		RefreshPanel ();
		_lvUpEffect.SetActive (true);
		yield return new WaitForSeconds (1f);
		callBack ();
		_lvUpEffect.SetActive (false);
	}
}
