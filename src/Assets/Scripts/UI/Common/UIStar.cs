using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIStar : MonoBehaviour
{
    private Text text;

    /// <summary> Called when the script instance is being loaded. </summary>
    void Start()
    {
        this.text = GetComponent<Text>();
        EventCenter.AddListener("StarChanged", new UnityAction<object>(OnStarChanged));
    }

    private void OnStarChanged(object args)
    {
        this.text.text = Global.userData.stars.ToString();
    }

    /// <summary> This function is called when the MonoBehaviour will be destroyed. </summary>
    void OnDestroy()
    {
        EventCenter.RemoveListener("StarChanged", new UnityAction<object>(OnStarChanged));
    }
}
