/*
 * Drives a jam jar's liquid visuals: an idle light that repeats with a delayed star effect, shake
 * clips, and water-rise clips that play a short delay after a collect. Update advances one timer
 * for the idle light and counts down the queued collect tasks. Clip names are built from the fill
 * amount, so fill 2 gives "Liquid@Shake01" or "Liquid@Match01".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JamJarWater : MonoBehaviour
{
    [SerializeField]
    protected GameObject m_starEffecTemplate;

    /// <summary>
    /// Time since the last light animation; both light methods subtract one interval from it,
    /// clamped at zero, so 5 with an interval of 4 becomes 1.
    /// </summary>
    protected float m_deltaTime;

    [SerializeField]
    protected Animation m_waterAnimation;

    [SerializeField]
    protected Animator m_lightAnimator;

    [SerializeField]
    protected float m_lightAnimationInterval = 4.0f;

    [SerializeField]
    protected float m_starEffectDelayTime = 0.37f;

    [SerializeField]
    protected float m_starEffectLifeTime= 2.0f;

    [SerializeField]
    protected float m_waterUpAnimationDelay = 0.4f;

    protected List<CollectAnimationTask> m_allCollectAnimation = new List<CollectAnimationTask>();

    /// <summary>
    /// A pending water rise: the seconds left before it plays and the fill amount to show.
    /// </summary>
    protected class CollectAnimationTask
    {
        public float deltaTime;
        public int fillAmount;
        public CollectAnimationTask(float delayTime, int fillAmount)
        {
            this.deltaTime = delayTime;
            this.fillAmount = fillAmount;
        }
    }

    void Awake()
    {
        m_waterAnimation.Play("Liquid@Empty");
    }

    void Update()
    {
        m_deltaTime += Time.deltaTime;
        // light effect
        if (m_deltaTime >= m_lightAnimationInterval)
        {
            playIdleLightAnimation();
        }

        // Iterates backwards so that RemoveAt does not skip the next task.
        for (int i = m_allCollectAnimation.Count-1; i >= 0; i--)
        {
            m_allCollectAnimation[i].deltaTime -= Time.deltaTime;
            if (m_allCollectAnimation[i].deltaTime <= 0)
            {
                playWaterUpAnimation(m_allCollectAnimation[i].fillAmount);
                m_allCollectAnimation.RemoveAt(i);
            }
        }
    }

    public void OnDisable()
    {
        // Stops pending star effects and delayed shakes, and drops queued water rises so they do
        // not play after re-enabling.
        this.StopAllCoroutines();
        m_allCollectAnimation.Clear();
    }

    public void playIdleLightAnimation()
    {
        // Play Animator to play light effect
        m_lightAnimator.Play("Liquid@IdleLight");

        // reset Timer
        m_deltaTime = Mathf.Max(0, m_deltaTime-m_lightAnimationInterval);

        StartCoroutine(createStarEffectCorotine());
    }

    protected IEnumerator createStarEffectCorotine()
    {
        // delay a little with timer
        yield return new WaitForSeconds(m_starEffectDelayTime);

        // Each star is parented to the jar at local scale one and at its origin, and is destroyed
        // after m_starEffectLifeTime.
        GameObject go = GameObject.Instantiate (m_starEffecTemplate);
        go.transform.SetParent(this.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        GameObject.Destroy(go, m_starEffectLifeTime);
    }

    public void playCollectLightAnimation()
    {
        m_lightAnimator.Play("Liquid@CollectionLight");
        // reset Timer
        m_deltaTime = Mathf.Max(0, m_deltaTime-m_lightAnimationInterval);
    }

    public void playEmptyAnimation()
    {
        string name = "Liquid@Empty";
        m_waterAnimation.Play(name);
    }

    public void playShakeAnimation(int currentFillAmount)
    {
        // An empty jar has no shake clip.
        if (currentFillAmount <= 0)
            return;
        
        string name = string.Format("Liquid@Shake0{0}", currentFillAmount-1);
        m_waterAnimation.Play(name);
    }

    public void playShakeAnimation(int currentFillAmount, float delay)
    {
        // Unity cannot start a coroutine on an inactive object, so a delayed shake is dropped
        // while the jar is inactive.
        if (this.gameObject.activeInHierarchy)
            StartCoroutine(playShakeAnimationCorotine(currentFillAmount, delay));
    }

    public IEnumerator playShakeAnimationCorotine(int currentFillAmount, float delay)
    {
        yield return new WaitForSeconds(delay);

        playShakeAnimation(currentFillAmount);
    }

    public void playCollectAnimation(int currentFillAmount)
    {
        m_allCollectAnimation.Add(new CollectAnimationTask(m_waterUpAnimationDelay, currentFillAmount));
        // From fill 3 up the collect light plays at once, which also postpones the next idle
        // light.
        if (currentFillAmount >= 3)
        {
            playCollectLightAnimation();
        }
    }

    protected void playWaterUpAnimation(int currentFillAmount)
    {
        string name = string.Format("Liquid@Match0{0}", currentFillAmount-1);
        m_waterAnimation.Play(name);
    }
}
