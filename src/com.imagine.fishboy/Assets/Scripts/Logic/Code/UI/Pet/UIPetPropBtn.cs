/*
 * Button that, on click, shows a small localized tip for _key anchored at icon, or at its own
 * RectTransform when no icon is set, 35 units lower.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIPetPropBtn:MonoBehaviour
{
    [SerializeField] private string _key = string.Empty;
    [SerializeField] private RectTransform icon;

    public void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnBtnClick);
        if (icon == null)
            icon = (transform as RectTransform);
    }

    private void OnBtnClick()
    {
        StartCoroutine(UILittleTip.Show(icon, Language.GetText(_key, true), new Vector2(0, -35)));
    }
}
