/*
 * Shows a current/total count in green once current reaches the total and in orange below it.
 * AddNum adds to the stored count and redraws, e.g. 3/5 is orange and AddNum(2) turns it into a
 * green 5/5.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionMyContriItem : MonoBehaviour
{
	public Text foodNameLabel;

	public Text FoodNumLabel;

	private int currentNum;

	private int tatol;

	public void SetData(int _currentNum, int _tatol)
	{
		currentNum = _currentNum;
		tatol = _tatol;
		string text = $"{currentNum}/{tatol}";
		text = ((currentNum >= tatol) ? ("<color=#2dc000>" + text + "</color>") : ("<color=#FD6C04>" + text + "</color>"));
		FoodNumLabel.text = text;
	}

	public void AddNum(int addNum)
	{
		currentNum += addNum;
		SetData(currentNum, tatol);
	}
}
