/*
 * Picks a pet model by the current island id, then scales, places and parents it under this object
 * on wake. When the gift animation completes, the pet plays a happy motion.
 */
using UnityEngine;


public class GiftItemPetsController : MonoBehaviour
{
    private GameObject currentGiftItemPet;

    private void Awake()
    {
        switch ((int) Global.islandData.islandId)
        {
            case 2:
                currentGiftItemPet = Instantiate(PetMgr.Instance.GetModel(4));
                currentGiftItemPet.transform.localScale = 0.7f * Vector3.one;
                currentGiftItemPet.transform.localPosition = new Vector3(-0.053f,0.2f,-0.005f);
                break;
            
            case 4:
                currentGiftItemPet = Instantiate(PetMgr.Instance.GetModel(6));
                currentGiftItemPet.transform.localScale = 0.31f * Vector3.one;
                currentGiftItemPet.transform.localPosition = new Vector3(-0.109f,0.321f,-0.009f);
                currentGiftItemPet.transform.localEulerAngles = 55f * Vector3.up;
                break;
            
            case 3:
            // Island 3 and any unlisted id leave the field null, which OnAnimComplete checks
            // before using it.
            default:
                 return;
                
        }

        // Passing false keeps the scale, position and rotation set above as values relative to
        // this object.
        currentGiftItemPet.transform.SetParent(transform,false);
        currentGiftItemPet.SetActive(true);
    }

    public void OnAnimComplete()
    {
        if (currentGiftItemPet != null)
        {
            currentGiftItemPet.GetComponentInChildren<PetModel>().PlayHappyMotion();
        }
    }
}
