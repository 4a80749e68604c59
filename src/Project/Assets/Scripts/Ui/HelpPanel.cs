/*
 * Fills a help window with localized question and answer pairs, creating one list item per frame
 * under the list transform, and closes the window when the close button is clicked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HelpPanel : UIWin
{
	public RectTransform list;
	public Button closeButton;
	public GameObject itemPrefab;

	private HelpListItem[] items;

	protected override void OnAwake()
	{
		base.OnAwake();
		closeButton.onClick.AddListener(OnCloseClickCallBack);
	}

	private IEnumerator Start()
	{
		var questions = Language.GetArray("Help.question");
		var answers = Language.GetArray("Help.answer");
		// Unpaired extra entries are dropped: 5 questions with 4 answers give 4 items.
		int count = Mathf.Min(questions.Length, answers.Length);
		items = new HelpListItem[count];
		for (int i = 0; i < count; i++)
		{
			var go = GameObject.Instantiate(itemPrefab);
			var item = go.GetComponent<HelpListItem>();
			item.transform.SetParent(list, false);
			item.questionText.text = questions[i];
			item.answerText.text = answers[i];
			items[i] = item;
			// Yields after each item, so the list grows across frames.
			yield return 0;
		}
	}

	private void OnCloseClickCallBack()
	{
		Close();
	}
}
