/*
 * Checks Health on its own: a golem with autoRegenerate on starts at 40, regains health once per
 * second up to full, and raises onDeath once however far it falls below zero.
 */
using Stubs;
using UnityEngine;
using Xunit;

public class HealthTests : EngineTest
{
    [Fact]
    public void RegeneratesOncePerSecondUpToMaxAndDiesOnceAtZero()
    {
        Health health = null;
        Engine.Build(() =>
        {
            health = new GameObject("golem").AddComponent<Health>();
            SetField(health, "autoRegenerate", true);
        });
        int deaths = 0;
        health.onDeath.AddListener(() => deaths++);
        Engine.Step();
        Assert.Equal(40f, health.CurrentHealth);

        health.AddAmount(-30f);
        // 40 - 30 leaves 10; in 2.05 s two regeneration ticks of 4 each bring it to 18.
        Engine.StepSeconds(2.05f);
        Assert.Equal(18f, health.CurrentHealth);
        Engine.StepSeconds(10f);
        Assert.True(health.IsFull);

        health.AddAmount(-100f);
        // Already at zero; a second loss must not raise onDeath again.
        health.AddAmount(-5f);
        Assert.Equal(1, deaths);
    }
}
