/*
 * Sets the sibling Text from a serialized list of alternating language and text entries. It uses
 * the English entry when the current language has none.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class LanguageEmbededText : MonoBehaviour
{
    public List<string> _listTextMap;

	void Start()
	{
		Text text = GetComponent<Text>();
		if (text != null && _listTextMap != null)
		{
			var curLanguage = Language.CurrentLanguage;
			string englishText = string.Empty;
			bool found = false;

			// Steps by pairs. A trailing key without text is skipped, and a repeated language key
			// lets its later text win.
			for (int i = 0; i < _listTextMap.Count; i += 2)
			{
				if (_listTextMap[i] != null && _listTextMap.Count > (i + 1))
				{
					if (_listTextMap[i] == curLanguage)
					{
						text.text = _listTextMap[i + 1];
						found = true;
					}

					else if (_listTextMap[i] == SupportedLanguages.English)
					{
						englishText = _listTextMap[i + 1];
					}
				}
			}

			if (!found && !string.IsNullOrEmpty(englishText))
			{
				text.text = englishText;
			}
		}
	}
}
