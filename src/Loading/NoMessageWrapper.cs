/*
 * Builds an empty-state placeholder from a NoMessage prefab and a Spine picture chosen by
 * pictureType, with an optional localized message. Awake deactivates the object, so Start runs
 * only after something activates it. Start then loads both prefabs, attaches the picture, places
 * the text and disables this component. SetText works before or after loading, because the message
 * is stored and applied once the prefab exists.
 */
using UnityEngine;
using System.Collections;

public class NoMessageWrapper : MonoBehaviour
{
    public enum PictureType
    {
        MailBox,
        Fish
    }

    public enum TextBgType
    {
        /// <summary>
        /// Light is zero, so it is the field's default.
        /// </summary>
        Light = 0,
        Dark,
    }

    GameAssetRequest request;
    GameAssetRequest spineRequest;
    public PictureType pictureType;
    public TextBgType textBgType;
    public string languageKey;

    NoMessage noMessage;
    string message;

    void Awake()
    {
        if (!string.IsNullOrEmpty(languageKey))
        {
            message = Language.GetText(languageKey, true);
        }
        gameObject.SetActive(false);
    }

    IEnumerator Start()
    {
        yield return null;
        // The enum name chooses the asset; for example, Fish loads NoMessage/Spine_Fish.
        spineRequest = GameAssets.LoadAsync<GameObject>("NoMessage/Spine_" + pictureType);
        yield return spineRequest;

        request = GameAssets.LoadAsync<GameObject>("NoMessage/NoMessage");
        yield return request;

        GameObject noMessageObj = Instantiate((request.asset as GameObject)) as GameObject;
        noMessageObj.transform.SetParent(transform, false);
        noMessage = noMessageObj.GetComponent<NoMessage>();
        SetText(message);

        //挂载spine动画
        GameObject spine = Instantiate((spineRequest.asset as GameObject)) as GameObject;
        spine.transform.SetParent(noMessage.spine, false);

        switch (pictureType)
        {
            case PictureType.Fish:
                noMessage.textFrame.anchoredPosition = new Vector2(0, -148);
                break;
            case PictureType.MailBox:
                noMessage.textFrame.anchoredPosition = new Vector2(0, -238);
                break;
        }

        this.enabled = false;
    }

    public void SetText(string text)
    {
        message = text;
        // Until Start finishes, noMessage is null and only the stored text is updated.
        if(noMessage)
        {
            noMessage.SetText(text, textBgType);
        }
    }

    void OnDestroy()
    {
        if (request != null)
        {
            request.Unload();
        }
        if(spineRequest != null)
        {
            spineRequest.Unload();
        }
    }
}
