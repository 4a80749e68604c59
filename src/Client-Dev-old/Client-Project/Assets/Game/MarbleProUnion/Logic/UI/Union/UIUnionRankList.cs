/*
 * A ranking tab whose Show and Hide only defer to TabSelectItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionRankList : TabSelectItem {
	[SerializeField]
    private VirtualList _virtualList;
	[SerializeField]
	private UIUnionRankItem _myRank;

	public override void Show ()
	{
		base.Show ();
	}

	public override void Hide ()
	{
		base.Hide ();
	}
}
