/*
 * Every period frames, swaps the shell image to the next sprite, cycling indices 0 to 3 and then
 * wrapping back to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonShellClipAni : MonoBehaviour
{
	public int period = 6;
	public Image shell;
	public Sprite[] sp;
	private int i;

    void Update ()
    {
        if (Time.frameCount % period == 0)
        {
            shell.sprite = sp[i];

            i++;
            if (i == 4)
            {
                i = 0;
            }
        }
	}
}
