/*
 * Fills one row of the union rules list, formatting the level title and reading two description
 * texts whose keys end with the level number, e.g. level 2 reads fristDesc2 and secondDesc2.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionHelpLevelItem : MonoBehaviour
{
    [SerializeField]
    private Text _levelText;

    [SerializeField]
    private Text _firstDescText;

    [SerializeField]
    private Text _secondDescText;


    public void Init(int level)
    {
        _levelText.text = string.Format(Language.GetText("UI.union.rules.level", true),  level);
        _firstDescText.text = Language.GetText(string.Format("UI.union.rules.fristDesc{0}", level), true);
        _secondDescText.text = Language.GetText(string.Format("UI.union.rules.secondDesc{0}", level), true);
    }
}
