/*
 * Empty component with no behaviour; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatMsgSex : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
