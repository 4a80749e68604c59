using UnityEditor;
using UnityEngine;

public class UnionCompetitionMapEditorTools : MonoBehaviour
{
    void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
