using System;
using UnityEngine;
using Xunit;

public class NotificationTests : IDisposable
{
    public NotificationTests()
    {
        EngineHost.Reset();
        new GameObject("AppManager").AddComponent<AppManager>();
    }

    public void Dispose()
    {
        Input.mouseButtonDown[0] = false;
        EngineHost.Reset();
    }

    [Fact]
    public void FrameRateFallsStepwiseRisesAtOnceAndTapsWhileHoldingSpeedTheGameUp()
    {
        TimeManager time = TimeManager.inst;
        Assert.Same(time, GameObject.Find("AppManager").GetComponent<TimeManager>());
        EngineHost.Frame(0.02f);
        Assert.Equal(60, Application.targetFrameRate);

        time.PowerMode = TimeManager.EPowerMode.ALLOW_THROTTLING;
        time.PowerState = TimeManager.EPowerState.Low;
        EngineHost.Frame(0.02f);
        EngineHost.Frame(0.02f);
        Assert.Equal(58, Application.targetFrameRate);
        for (int i = 0; i < 60; i++) EngineHost.Frame(0.02f);
        Assert.Equal(10, Application.targetFrameRate);
        time.ResetTier3Frames();
        EngineHost.Frame(0.02f);
        Assert.Equal(60, Application.targetFrameRate);

        var hint = new GameObject("AccelHint").AddComponent<Animator>();
        time.AccelMode = TimeManager.EAccelMode.ALLOW_HINT;
        time.AccelState = true;
        Input.mouseButtonDown[0] = true;
        for (int i = 0; i < 10; i++) EngineHost.Frame(0.02f);
        Assert.Equal(time.MaxAccelEnergy, time.AccelEnergy);
        Assert.Equal(3f, Time.timeScale, 3);
        Assert.Equal(3f, TuningMgr.inst.GravityCoef, 3);

        Input.mouseButtonDown[0] = false;
        EngineHost.Frame(0.1f);
        Assert.True(time.AccelEnergy < time.MaxAccelEnergy);
        Assert.True(Time.timeScale < 3f && Time.timeScale > 1f);
        Assert.False(hint.GetBool("IsActive"));

        // Held without tapping: the energy drains, and once no burst has hidden it for 10 s the
        // hint shows between 5 and 8 s of holding.
        EngineHost.Run(16f, 0.1f);
        Assert.Equal(0f, time.AccelEnergy);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(hint.GetBool("IsActive"));
        EngineHost.Run(3f, 0.1f);
        Assert.False(hint.GetBool("IsActive"));
    }
}
