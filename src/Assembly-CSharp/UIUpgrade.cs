/*
 * Shows an update prompt comparing the running version with a new one and listing up to three
 * change notes. On awake it finds its labels and the Later and Upgrade buttons under fixed child
 * paths. On open it fills them from the VersionInfoOfUpdate passed as the open parameter. Later
 * closes with false. Upgrade either starts a download in place or closes with true. A forced
 * update hides Later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUpgrade : UIWin
{
	private const int MaxWhatIsNewCount = 3;

	private Text _curVersionText;

	private Text _newVersionText;

	private List<Text> _whatsNewTextList;

	private Button _laterButton;

	private Button _upgradeButton;

	private VersionInfoOfUpdate _version;

	public UIUpgrade()
	{
		// The capacity of 3 matches the three labels that InitWhatsNewUI adds.
		_whatsNewTextList = new List<Text>(3);
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		InitUI();
	}

	private void InitUI()
	{
		InitVersionUI(_transform.Find("Container/Content/VersionInfo"));
		InitWhatsNewUI(_transform.Find("Container/Content/WhatsNew"));
		InitButtons(_transform.Find("Container/Buttons"));
	}

	private void InitVersionUI(Transform t)
	{
		_curVersionText = t.Find("Current").GetComponent<Text>();
		_newVersionText = t.Find("New").GetComponent<Text>();
	}

	private void InitWhatsNewUI(Transform t)
	{
		// Clearing first keeps the list at exactly three labels if initialisation runs again.
		_whatsNewTextList.Clear();
		_whatsNewTextList.Add(t.Find("Text1").GetComponent<Text>());
		_whatsNewTextList.Add(t.Find("Text2").GetComponent<Text>());
		_whatsNewTextList.Add(t.Find("Text3").GetComponent<Text>());
	}

	private void InitButtons(Transform t)
	{
		_laterButton = t.Find("Later").GetComponent<Button>();
		_laterButton.onClick.AddListener(OnLater);
		_upgradeButton = t.Find("Upgrade").GetComponent<Button>();
		_upgradeButton.onClick.AddListener(OnUpgrade);
	}

	protected override void OnOpen(object obj)
	{
		// A parameter of another type throws here. A null parameter passes the cast but fails at
		// the next use of _version.
		_version = (VersionInfoOfUpdate)obj;
		_curVersionText.text = Utils.AddVersionFlag(Global.fullVersion);
		_newVersionText.text = Utils.AddVersionFlag(_version.version);
		// Each '|'-separated segment fills one label. For example, "A|B" fills Text1 and Text2 and
		// hides Text3, and any segments past the third are dropped.
		string[] array = _version.newVersionDesc.Split('|');
		for (int i = 0; i < _whatsNewTextList.Count; i++)
		{
			// Unity's null comparison also skips labels that have been destroyed.
			if (!(null == _whatsNewTextList[i]))
			{
				if (array.Length < i + 1)
				{
					_whatsNewTextList[i].gameObject.SetActive(false);
					continue;
				}
				_whatsNewTextList[i].gameObject.SetActive(true);
				_whatsNewTextList[i].text = array[i];
			}
		}
		// A forced update removes the dismiss option and moves Upgrade to x = 0, keeping its y and
		// z.
		if (_version.isForce)
		{
			_laterButton.gameObject.SetActive(false);
			Vector3 localPosition = _upgradeButton.transform.localPosition;
			_upgradeButton.transform.localPosition = new Vector3(0f, localPosition.y, localPosition.z);
		}
	}

	private void OnLater()
	{
		Close(false);
	}

	private void OnUpgrade()
	{
		// The download starts here only when the update service isn't in use and the update is
		// forced. Otherwise true goes to the close callback stored by UIWin.Open.
		if (!GameUpdateController.Instance.IsUsingUpdateService && _version != null && _version.isForce)
		{
			GameUpdateController.Instance.StartDownloadNewVersion();
		}
		else
		{
			Close(true);
		}
	}
}
