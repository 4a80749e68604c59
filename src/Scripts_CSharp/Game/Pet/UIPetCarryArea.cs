/*
 * Holds the three carry sockets and initialises, hides and rescales them together. Socket clicks
 * are routed either to UIPet1st or to unlock prompts.
 */
using UnityEngine;

public class UIPetCarryArea : MonoBehaviour 
{
	[SerializeField]
	private UIPet1st ui1st;
	[SerializeField]
	private UIPetCarry[] carrys;
	public UIPetCarryArea()
	{
		carrys = new UIPetCarry[3];
	}

	public void ShowCarries()
	{
		for (int i = 0, max = carrys.Length; i < max; i++)
		{
			carrys [i].Init (this);
		}
	}

	public void HideCarries()
	{
		for (int i = 0; i < 3; i++)
		{
			carrys [i].Hide ();
		}
	}

	public void CleanEffects()
	{
		foreach (var carry in carrys)
		{
			carry.CleanEffect ();
		}
	}

	/// <summary>
	/// Returns the first unlocked socket with no pet, in array order, or null if there is none.
	/// </summary>
	public Transform Get1stSocket()
	{
		foreach (var carry in carrys)
		{
			if (carry.isLock) continue;

			if (carry.id == 0)
			{
				return carry.transform;
			}
		}
		return null;
	}

	public void OnCarryClick(UIPetCarry carry)
	{
		// While the pet guide runs, only the free socket responds to clicks.
		if (carry._socketType != PetStatus.carryFree && GuideMgr.Instance.IsGuideingById (GuideID.Pet))
		{
			return;
		}

		if (carry.isLock)
		{
			// A locked VIP socket opens the VIP privilege view and resets the panel: goofs are
			// hidden, masking is turned off, the replace cache is cleared and the sockets are
			// unscaled.
			if (carry._socketType == PetStatus.carryVip)
			{
				VIPMgr.ShowPrivilege();
				StartCoroutine(CSharpSingleton<UIPetMgr>.Instance.HideGoofs());
				CSharpSingleton<UIPetMgr>.Instance.MaskAll(false);
				ui1st.SetReplaceCache(null);
				ScaleBackAll();
			}
			else
			{
				TopTip.Show(string.Format(Language.GetText("UI.Pet.SocketUnlok"), PetMgr.Instance.SocketUnlockStarNum));
			}
			return;
		}

		ui1st.SetReplaceCache (carry);
		ui1st.OnSocketClick ();

		// Only the clicked socket is enlarged.
		for (int i = 0; i < 3; i++)
		{
			carrys [i].SetScale (carrys [i] == carry);
		}
	}

	public void ScaleBackAll()
	{
		for (int i = 0; i < 3; i++)
		{
			carrys [i].SetScale (false);
		}
	}
}
