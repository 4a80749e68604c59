/*
 * Keeps one lazily loaded StealSelect instance behind static methods. Show loads and instantiates
 * the prefab on its first call, then starts a coroutine that reveals the buttons one after
 * another; Hide stops that coroutine and hides every button at once. Destroy removes the
 * instance's GameObject, and ShakeBtn plays a scale shake on a visible button. OnDestroy unloads
 * the asset request.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class StealSelect : MonoBehaviour
{
    private static StealSelect mInstance;
    private static GameAssetRequest request;

    [SerializeField]
    public IslandButton[] buttons = new IslandButton[3];

    private Coroutine showRoutine;

    private void Awake()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].index = i;
        }
    }

    private void OnDestroy()
    {
        request.Unload();
    }

    public static IEnumerator Show()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("IslandButton/StealSelect");
            yield return request;
            GameObject go = Instantiate(request.asset as GameObject);
            go.name = "StealSelect";
            mInstance = go.GetComponent<StealSelect>();
        }
        mInstance.showRoutine = mInstance.StartCoroutine(mInstance.ShowCoroutine());
    }

    private IEnumerator ShowCoroutine()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Show();
            // With three buttons, the reveals start at 0, 0.5 and 1 times showDuration.
            yield return new WaitForSeconds(IslandButton.showDuration * 0.5f);
        }
        showRoutine = null;
    }

    public static void Hide()
    {
        if (mInstance == null)
        {
            return;
        }
        if (mInstance.showRoutine != null)
        {
            mInstance.StopCoroutine(mInstance.showRoutine);
        }
        foreach (IslandButton button in mInstance.buttons)
        {
            button.StopTween();
            button.Hide(true);
        }
    }

    public static void Destroy()
    {
        if (mInstance != null)
        {
            // mInstance is not set to null here, but Unity's overloaded null check treats a
            // destroyed object as null, so the next Show loads the prefab again.
            Destroy(mInstance.gameObject);
        }
    }

    public static void ShakeBtn(int index)
    {
        // Does nothing for hidden buttons or before the first Show; index must be within buttons.
        if (mInstance != null && mInstance.buttons[index].visible)
        {
            mInstance.buttons[index].transform.DOShakeScale(0.5f, Vector3.one * 0.3f);
        }
    }
}
