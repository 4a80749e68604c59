/*
 * Fires the "NewDays" event with no argument so listeners run their new-day handling.
 */
using LitJson;
using UnityEngine;


/// <summary>
/// debug指令：模拟新一天
/// </summary>
public class GameCommandNewDay
{
    public GameCommandNewDay()
    {
    }

	public void Handle()
    {
        EventCenter.Invoke("NewDays", null);
	}
}
