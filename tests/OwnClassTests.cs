/*
 * Tests the player car, the AI car and Shared on bare game objects, without the race scene,
 * running frames of 1/60 s straight through Engine.RunFrame. Engine, preferences, time scale and
 * input axes are all static, so the constructor resets each of them before every test.
 */
using UnityEngine;
using Xunit;

// Engine state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OwnClassTests
{
    public OwnClassTests()
    {
        Engine.UnloadLevel();
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.RunFrame(1 / 60f);
    }

    [Fact]
    public void CarReachesMaxSpeedBrakesAndStandsStillWhilePaused()
    {
        var car = new GameObject("car").AddComponent<TransformCarController>();
        car.MaxSpeed = 0.6f;
        car.brakeValue = 0.3f;

        // Acceleration is MaxSpeed / 3 per second, 0.2 here, or about 0.00333 a frame, so top
        // speed takes 180 frames: 170 are short of it and 190 end clamped at exactly 0.6.
        Frames(170);
        Assert.True(car.velo < car.MaxSpeed);
        Frames(20);
        Assert.Equal(car.MaxSpeed, car.velo);
        Frames(60);
        Assert.Equal(car.MaxSpeed, car.velo);
        // Both grow by the same forward amount each frame from 0, so they stay equal.
        Assert.Equal(car.distanceCovered, car.transform.position.z);

        Input.SetAxis("Vertical", -1);
        Frames(60);
        // Braking takes 0.3 a second, so 60 frames from 0.6 leave 0.3; the next 120 frames would
        // go below 0, but Math.Max holds velo at 0.
        Assert.Equal(0.3f, car.velo, 3);
        Frames(120);
        Assert.Equal(0f, car.velo);

        Input.SetAxis("Vertical", 0);
        Frames(30);
        // A time scale of 0 makes deltaTime 0, so neither velo nor z changes.
        Time.timeScale = 0;
        float z = car.transform.position.z;
        Frames(60);
        Assert.Equal(z, car.transform.position.z);
    }

    [Fact]
    public void CarLosesHealthEachHitAndIsDestroyedAtZero()
    {
        var car = new GameObject("car").AddComponent<TransformCarController>();
        car.MaxSpeed = 0.6f;
        Frames(60);

        // Each hit takes 25: 100 becomes 75, and three more reach 0, which destroys the car and
        // makes Update return at once.
        car.gameObject.SendMessage("OnCollisionEnter");
        Assert.Equal(75, car.health);
        Assert.False(car.isDestroyed);
        for (int i = 0; i < 3; i++)
            car.gameObject.SendMessage("OnCollisionEnter");
        Assert.Equal(0, car.health);
        Assert.True(car.isDestroyed);
        Assert.Equal(0f, car.velo);
        float z = car.transform.position.z;
        Frames(10);
        Assert.Equal(z, car.transform.position.z);
    }

    [Fact]
    public void AICarMovesToTheNeighbouringLaneOnItsSide()
    {
        var outer = new GameObject("outer").AddComponent<TransformCarControllerAI>();
        outer.lane = 1;
        outer.transform.position = new Vector3(-3.021f, 0, 30);
        var inner = new GameObject("inner").AddComponent<TransformCarControllerAI>();
        inner.lane = 3;
        inner.transform.position = new Vector3(1.107f, 0, 50);

        // Odd lanes move up and even lanes down, so lane 1 goes to 2 and lane 3 to 4; x comes from
        // laneMiddles and z is kept.
        outer.DecideLaneChanging();
        inner.DecideLaneChanging();

        Assert.Equal(2, outer.lane);
        Assert.Equal(-1.107f, outer.transform.position.x);
        Assert.Equal(30f, outer.transform.position.z);
        Assert.Equal(4, inner.lane);
        Assert.Equal(3.021f, inner.transform.position.x);
    }

    [Fact]
    public void SharedSavesCurrencyAndAnswersUnpaidUntilThePurchaseIsRecorded()
    {
        // Shared.Instance is created once per process, so it keeps its state across tests;
        // DeleteAll in the constructor clears only the preferences.
        Shared.Instance.currency = 250f;
        Shared.Instance.SaveScore();
        Assert.Equal(250f, PlayerPrefs.GetFloat("Currency"));

        // The constructor cleared "RemoveAds", so the answer is 0 until it is set to 1.
        Assert.Equal(0, Shared.Instance.isRemoveAdsDone());
        PlayerPrefs.SetInt("RemoveAds", 1);
        Assert.Equal(1, Shared.Instance.isRemoveAdsDone());
    }
}
