/*
 * Drives five repair bubbles over the island's building slots. Each LateUpdate while the panel is
 * visible, it shows button i only when slot i has a building, its status is 1, its bomb status is
 * 0 and the guide step is not 8; otherwise it hides it. The animator runs only while at least one
 * button is shown. Turning the panel invisible hides every button, and Sort layers the buttons by
 * their local z.
 */
using UnityEngine;

public class RepairPanel : MonoBehaviour
{

	public RepairButton[] buttons = new RepairButton[5];

	private bool mVisible;

	private IslandData islandData;

	private Animator animator;

	void Start ()
	{
		animator = GetComponent<Animator> ();
		// Kept off until LateUpdate finds a button to show.
		animator.enabled = false;

		islandData = Global.islandData;
		for (int i = 0; i < buttons.Length; i++)
		{
			// Each button is given its array position, which lines up with the building slot index
			// checked in LateUpdate.
			buttons [i].Init (i);
		}
	}

	void LateUpdate ()
	{
		bool p = false;
		if (mVisible)
			for (int i = 0, length = buttons.Length; i < length; i++)
			{
				if (islandData.buildings[i] > 0 && islandData.GetBuildingStatus(i) == 1 && Global.userData.Guide != 8 && islandData.GetBombStatus(i) == 0)
				{					
					p = true;
					buttons [i].Show ();
				} else
					buttons [i].Hide ();
			}
		// When the panel is invisible, p stays false, so the animator stops too.
		animator.enabled = p;
	}

	public bool visible
	{
		get{ return mVisible; } 
		set 
		{
			if (mVisible == value)
				return;
			mVisible = value;

			// Hiding is done here at once, because LateUpdate only shows or hides buttons while
			// visible.
			if (!mVisible)
				for (int i = 0; i < buttons.Length; i++)
					buttons [i].Hide ();
		}
    }

    /// <summary>
    /// 按深度调整修理按钮的层级关系
    /// </summary>
    public void Sort()
    {
        int temp;
        // The bubble sort moves button indices, not the buttons, so that indexList ends up ordered
        // by ascending z.
        int[] indexList = new int[] { 0, 1, 2, 3, 4 };
        for (int i = 0; i < 5; i++)
        {// 冒泡排序算法
            for (int j = 4; j > i; j--)
            {// 冒泡排序算法
                Vector3 pos = buttons[indexList[j]].transform.localPosition;
                // 深度大于前一个
                if (pos.z < buttons[indexList[j-1]].transform.localPosition.z)
                {
                    temp = indexList[j];
                    indexList[j] = indexList[j-1];
                    indexList[j-1] = temp;
                }
            }
        }
       
        for(int i = 0;i < 5; i++)
        {
            // Each call moves a button to the front, so the last one placed ends up first. For
            // example, if button 0 has z=3 and button 1 has z=1, then indexList starts [1,0]. The
            // order becomes 0 then 1, so the nearer button 1 is drawn later, on top.
            buttons[indexList[i]].transform.SetAsFirstSibling();
        }
    }
}
