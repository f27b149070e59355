/*
 * Emits one ink particle per frame at a tail transform, with rotation matched to the tail and the
 * parent. It disables itself once the saved game-over flag is 1. SetAlpha fades the trail by
 * rebuilding the color-over-lifetime gradient from the start color, scaled against the alpha read
 * in Start.
 */
using UnityEngine;

public class inkSplatter : MonoBehaviour
{

    public Transform tailEnd;
    private Transform playerTransform;
    private ParticleSystem m_particleSystem;
    private float m_OriginAlpha = 0.0f;

    private SaveManager m_SaveManager;

    void Awake()
    {
        m_SaveManager = SingletonMB<SaveManager>.Instance;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The parent's rotation is added to the tail's when setting particle rotation.
        playerTransform = transform.parent;
        m_particleSystem = GetComponent<ParticleSystem>();
        m_OriginAlpha = m_particleSystem.main.startColor.color.a;
    }

    // Update is called once per frame
    void Update()
    {
        ParticleSystem.MainModule main = m_particleSystem.main;
        // The tail and parent z angles are summed in degrees, converted to radians and negated.
        main.startRotation = -Mathf.Deg2Rad * (tailEnd.rotation.eulerAngles.z + playerTransform.rotation.eulerAngles.z);
        transform.position = tailEnd.position;
        transform.rotation = tailEnd.localRotation;
        m_particleSystem.Emit(1);

        // A missing game-over key reads as 0, so emission continues.
        if(PlayerPrefs.GetInt("GameOver")==1)
        {
            this.gameObject.SetActive(false);
        }
            
            
    }

    public void SetAlpha(float alpha)
    {
        Color startColor = m_particleSystem.main.startColor.color;
        // Alpha is a fraction of the original: with an original of 0.8, SetAlpha(0.5) gives 0.4.
        startColor.a = m_OriginAlpha * alpha;

        ParticleSystem.ColorOverLifetimeModule lifeColor = m_particleSystem.colorOverLifetime;
        // The start color itself is left unchanged; only the lifetime gradient receives the faded
        // color.
        lifeColor.color = new ParticleSystem.MinMaxGradient(startColor);
    }
}
