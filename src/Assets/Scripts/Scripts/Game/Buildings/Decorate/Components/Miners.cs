/*
 * Animates a miner that always faces the camera. Every Period frames, offset by a random delay per
 * instance, it refreshes its sprite and switches its first two children according to the work
 * state.
 */
using UnityEngine;

public class Miners : MonoBehaviour
{
    public Sprite[] status;
    public int Period = 15;
    private bool _isWork;
    private SpriteRenderer sprite;     //挖煤工动画播放器
    private int RandomDelay = 0;       //随机延时
    void Awake()
    {
        sprite = transform.GetComponent<SpriteRenderer>();
        RandomDelay = Random.Range(0, Period);
    }

    void Update()
    {
        transform.LookAt(Global.Camera.CameraComponent.transform);
        if (Time.frameCount % Period == RandomDelay)
        {
            // When working, the sprite alternates between status 0 and status 1. When idle, it
            // shows status 2.
            sprite.sprite = status[_isWork ? (sprite.sprite == status[0] ? 1 : 0) : 2];
            transform.GetChild(0).gameObject.SetActive(!_isWork);
            transform.GetChild(1).gameObject.SetActive(_isWork);
        }
    }

    public void PlayLevelUpParticle()
    {
        transform.GetChild(2).GetComponent<ParticleSystem>().Play();
    }

    public void SetWorkStatus(bool isWork)
    {
        _isWork = isWork;
    }
}
