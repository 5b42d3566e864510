using UnityEngine;

/// <summary>
/// Persists across scene loads and sets Application.targetFrameRate, Time.timeScale and
/// TuningMgr.inst.GravityCoef from its state every frame.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public enum EAccelMode
    {
        DISALLOW, // no acceleration
        ALLOW_NO_HINT, // allow acceleration but don't show hint
        ALLOW_HINT, // allow acceleration and show hint
        ALLOW_ALWAYS // allow acceleration even when not holding, no hint
    }

    public static TimeManager inst;

    public bool forceHighConsumption;

    public int frameRateHigh = 60;
    public int frameRateLow = 10;
    public AnimationCurve frameRateOverTime = new AnimationCurve(
        new Keyframe(15f, 60f), new Keyframe(30f, 45f)
    );

    /// <summary>
    /// How many taps to reach max acceleration.
    /// </summary>
    [Tooltip("How many taps to reach max acceleration")]
    public float MaxAccelEnergy = 5;

    public Animator accelHint;

    public AnimationCurve AccelEnergyToTimescale = new AnimationCurve(new Keyframe(0, 1f), new Keyframe(1, 3f));
    public AnimationCurve AccelEnergyToGravityCoef = new AnimationCurve(new Keyframe(0, 1f), new Keyframe(1, 3f));

    /// <summary>
    /// How many accel taps per second to maintain max energy
    /// </summary>
    [Tooltip("How many accel taps per second to maintain max energy")]
    public float AccelEnergyRecoverRate = 3;

    public enum EPowerMode
    {
        FORCE_HIGH,
        ALLOW_THROTTLING,
    }
    public enum EPowerState
    {
        High, Low, Defer
    }
    public EPowerMode PowerMode;
    /// <summary>
    /// Backing field for PowerState. The setter recomputes the target frame rate only when the
    /// state actually changes.
    /// </summary>
    EPowerState powerState;
    public EPowerState PowerState
    {
        get
        {
            return this.powerState;
        }
        set
        {
            if (this.powerState != value)
            {
                this.powerState = value;
                UpdateTargetFPS();
            }
        }
    }

    public EAccelMode AccelMode;
    public bool AccelState;    // if true, they're holding for accel

    internal int targetFrameRate;
    internal int tier3Frames; // number of frames left in a tier3 TimeManager state.
    void Awake()
    {
        inst = this;
        DontDestroyOnLoad(gameObject);
        targetFrameRate = frameRateHigh;
        UpdateTargetFPS();
        isActiveHash = Animator.StringToHash("IsActive");
    }
    /// <summary>
    /// force the next 30 frames to be in high power.
    /// call when the user taps to interact with something, so the next few frames are all super smooth
    /// </summary>
    public void ResetTier3Frames()
    {
        // This counts down once per Update, so it lasts 30 rendered frames, not a fixed amount of
        // time.
        tier3Frames = 30;
        UpdateTargetFPS();
    }
    public void UpdateTargetFPS()
    {
        // The curve input is minutes since startup, and the result overwrites frameRateHigh. With
        // the default curve that is 60 up to 15 minutes and 45 from 30 minutes on.
        frameRateHigh = (int)frameRateOverTime.Evaluate(Time.realtimeSinceStartup / 60f);

        // A recent tap or the force flag overrides the power mode entirely.
        if (forceHighConsumption || tier3Frames>0)
        {
            targetFrameRate = frameRateHigh;
        }
        else
        {
            switch (PowerMode)
            {
                case EPowerMode.FORCE_HIGH:
                    targetFrameRate = frameRateHigh;
                    break;
                case EPowerMode.ALLOW_THROTTLING:
                    switch (powerState)
                    {
                        case EPowerState.High:
                            targetFrameRate = frameRateHigh;
                            break;
                        case EPowerState.Low:
                            targetFrameRate = frameRateLow;
                            break;
                        // Defer gets the high rate, the same as High.
                        case EPowerState.Defer:
                            targetFrameRate = frameRateHigh;
                            break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Set accel level to this
    /// </summary>
    float _accelEnergy = -1;
    /// <summary>
    /// Starts at -1 so the first assignment, even of 0, counts as a change and applies gravity and
    /// timescale.
    /// </summary>
    public float AccelEnergy
    {
        get
        {
            return _accelEnergy;
        }
        set
        {
            if (_accelEnergy != value)
            {
                _accelEnergy = value;
                // Update clamps energy, so coef stays within 0..1. For example, 2.5 of 5 gives
                // 0.5, which the default curves map to timescale 2 and gravity 2.
                float coef = _accelEnergy / MaxAccelEnergy;     
                float gravity = AccelEnergyToGravityCoef.Evaluate(coef);
                float timescale = AccelEnergyToTimescale.Evaluate(coef);
                TuningMgr.inst.GravityCoef = gravity;
                // Gravity still follows energy while timescale changes are suppressed.
                if(!suppressTimescaleChanges){
                	Time.timeScale = timescale;
                }
            }
        }
    }
    public bool suppressTimescaleChanges = false;
    public float showTapToAccelEnergyMinimum = 5;      // Start playing around this time of game
    public float showTapToAccelEnergyMaximum = 8;      // stop playing around this time of game
    public float AccelEnergyToSurpress = 2f;
    
    /// <summary>
    /// how long until we're allow to show the thing, if the player is below accelEnergyToSurpress
    /// </summary>
    internal float HintEnergy = 0;
	public float HintSurpressEnergy = 0;

    int isActiveHash;
    bool showHintLast;

    // Lets accel the game !! wooo
    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ResetTier3Frames();
        }
        if (tier3Frames > 0)
        {
            tier3Frames--;
            // When the boost runs out, recompute so throttling can apply again.
            if (tier3Frames == 0)
            {
                UpdateTargetFPS();
            }
        }
        // Lowering goes one fps per frame, but raising is immediate. Going from 60 to 10 takes 50
        // frames.
        if (Application.targetFrameRate > targetFrameRate)
        {
            Application.targetFrameRate--;
        }
        else if (Application.targetFrameRate < targetFrameRate)
        {
            Application.targetFrameRate = targetFrameRate;
        }
        switch (AccelMode)
        {
            case EAccelMode.DISALLOW:
                AccelEnergy = 0;
                break;
            case EAccelMode.ALLOW_NO_HINT:
            case EAccelMode.ALLOW_HINT:
            case EAccelMode.ALLOW_ALWAYS:
                // Energy drains at AccelEnergyRecoverRate per second and each tap adds 1, so at
                // the default rate about 3 taps per second hold it steady. Time.deltaTime is
                // scaled by the timescale this class sets.
                float v = AccelEnergy - Time.deltaTime * AccelEnergyRecoverRate;
                if (AccelState || this.AccelMode == EAccelMode.ALLOW_ALWAYS)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        v++;
                    }
                }
                // Keeps energy non-negative and coef within 0..1.
                v = Mathf.Clamp(v, 0, MaxAccelEnergy);
                AccelEnergy = v;
                break;
        }

        // Looked up by name every frame until found, because this object outlives scene loads.
        if(accelHint == null) {
            GameObject hintObject = GameObject.Find("AccelHint");
            if(hintObject != null) accelHint = hintObject.GetComponent<Animator>();
        }
        
        bool showHint = false;
        switch (this.AccelMode)
        {
            case EAccelMode.DISALLOW:
            case EAccelMode.ALLOW_NO_HINT:
            case EAccelMode.ALLOW_ALWAYS:
                HintEnergy = 0;
                HintSurpressEnergy -= Time.deltaTime;
                if (HintSurpressEnergy < 0)
                {
                    HintSurpressEnergy = 0;
                }
                break;
            case EAccelMode.ALLOW_HINT:
                if (AccelEnergy > AccelEnergyToSurpress)
                {
                    // Any burst above AccelEnergyToSurpress hides the hint for the next 10
                    // seconds.
                    HintSurpressEnergy = 10; // surpress hints for 10 secs
                }
                HintSurpressEnergy -= Time.deltaTime; // decrement suppression energy
                if (HintSurpressEnergy < 0)
                {
                    HintSurpressEnergy = 0;
                }
                // With the defaults, the hint shows only between 5 and 8 seconds of unsuppressed
                // holding. Releasing or being suppressed restarts the count.
                if (AccelState && HintSurpressEnergy == 0)
                {
                    HintEnergy += Time.deltaTime;
                    if (HintEnergy > showTapToAccelEnergyMinimum && HintEnergy < showTapToAccelEnergyMaximum)
                    {
                        showHint = true;
                    }
                }
                else
                {
                    showHint = false;
                    HintEnergy = 0;
                }
                break;
        }

        // dont spam the animator every single frame!!
        if (accelHint != null && showHint != showHintLast)
        {
        	accelHint.SetBool(isActiveHash, showHint);
            showHintLast = showHint;
        }
    }
}
