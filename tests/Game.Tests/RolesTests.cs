using UnityEngine;
using Xunit;

public class RolesTests
{
    // Hit counting: the combo counter the main role keeps (IcRole.IncreaseHitCounter / UpdateHitCounter).
    [Fact]
    public void HitCounter_CountsHitsAndResetsThreeSecondsAfterTheLast()
    {
        EngineLoop.Reset();
        IcDamageCounter counter = new IcDamageCounter();
        counter.Increase(2);
        counter.Increase(0);
        counter.Increase(-5);
        Assert.Equal(2, counter.GetHitCount());

        // 60 frames of 1/30 s: two seconds on, still inside the window.
        EngineLoop.RunFrames(60);
        counter.Update();
        Assert.Equal(2, counter.GetHitCount());

        // A new hit restarts the three seconds.
        counter.Increase(1);
        EngineLoop.RunFrames(60);
        counter.Update();
        Assert.Equal(3, counter.GetHitCount());

        EngineLoop.RunFrames(31);
        counter.Update();
        Assert.Equal(0, counter.GetHitCount());
    }
}
