/*
 * A confirmation panel for skipping the guide: Show and Hide toggle the child named "Container",
 * and OnSkip hides it before running GuideServerNew.SkipGuide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SkipConfirm : MonoBehaviour
{
	Transform Container;
	void Awake() {
		
		Container = transform.FindChild ("Container");
	}
	
	public void Show()
	{
		Container.gameObject.SetActive (true);
	}
	
	public void Hide()
	{
		Container.gameObject.SetActive (false);
	}
	
	public void OnSkip()
	{
		CoroutineProxy.Start(Skip());
	}
	
	IEnumerator Skip() 
	{
		OnCancel();
		yield return GuideServerNew.SkipGuide ();
	}
	
	public void OnCancel()
	{
		Hide();
	}
}
