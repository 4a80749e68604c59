/*
 * Holds a sprite array assigned in the Inspector for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteAssets : MonoBehaviour {

    public Sprite[] sprites;

}
