/*
 * Drives InGameNotifier through RaceScene.Load, as the console host does, and checks what the
 * player sees: HUD labels, the top-speed stopwatch, overtakes, the game-over summary and payment,
 * cameras, pause, sound and music, controls, quitting, the ads popup and the horn. Load unloads
 * the previous level and runs the first frame, so each test starts from Awake and Start. The
 * constructor resets every static the tests read and selects car "03", which is index 2 of
 * PlayerCars.
 */
using UnityEngine;
using Xunit;

// One test a job of InGameNotifier, through the race scene as the host lays it out.
public class RaceTests
{
    public RaceTests()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("SelectedCar", "03");
        Time.timeScale = 1;
        AudioListener.volume = 1;
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
    }

    /// <summary>
    /// Sprites are shown or hidden through their x scale, the same rule Program.Show prints.
    /// </summary>
    static bool Shows(UI2DSprite icon) => icon.transform.localScale.x > 0;

    /// <summary>
    /// Stops after 1200 frames, 20 s, even if the condition never holds; the assertions after it
    /// catch that.
    /// </summary>
    static void DriveUntil(RaceScene scene, System.Func<bool> condition)
    {
        for (int i = 0; i < 1200 && !condition(); i++)
            scene.Frames(1);
    }

    /// <summary>
    /// Four hits of 25 bring a car from full health to 0 and destroy it.
    /// </summary>
    static void Destroy(TransformCarController car)
    {
        for (int i = 0; i < 4; i++)
            car.gameObject.SendMessage("OnCollisionEnter");
    }

    [Fact]
    public void AwakeAppliesTheSavedPreferences()
    {
        // The preferences are set before Load, so Awake reads them on the first frame.
        PlayerPrefs.SetString("Sound", "OFF");
        PlayerPrefs.SetString("Music", "OFF");
        PlayerPrefs.SetString("Controller", "isAnalog");
        var n = RaceScene.Load().notifier;

        // Sound OFF mutes the listener, while music OFF mutes only the music source, which still
        // plays; the horn keeps volume 1.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0f, n.audio[0].volume);
        Assert.True(n.audio[0].isPlaying);
        Assert.Equal(1f, n.hornAudio.volume);
        Assert.False(Shows(n.sound));
        Assert.False(Shows(n.music));
        Assert.False(Shows(n.control01));
        Assert.True(Shows(n.control02));
        Assert.False(n.Ctrls[0].activeSelf);
        Assert.True(n.Ctrls[1].activeSelf);
    }

    [Fact]
    public void StartSetsUpTheSelectedCarAndAsksForAnAd()
    {
        var n = RaceScene.Load().notifier;

        // Car 03's stats are the Shared strings at index 2 parsed back; the other cars are not set
        // up and keep MaxSpeed 0.
        Assert.Equal(float.Parse(Shared.Instance.carVelocity[2]), n.PlayerCars[2].MaxSpeed);
        Assert.Equal(float.Parse(Shared.Instance.carHandling[2]), n.PlayerCars[2].MaxSteer);
        Assert.Equal(float.Parse(Shared.Instance.carBraking[2]), n.PlayerCars[2].brakeValue);
        Assert.Equal(0f, n.PlayerCars[0].MaxSpeed);
        // Start asks for one ad and leaves the ads button enabled.
        Assert.Equal(1, n.adManager.adsAsked);
        Assert.True(n.adsBt.enabled);

        // With the purchase recorded, the next load disables the ads button.
        PlayerPrefs.SetInt("RemoveAds", 1);
        Assert.False(RaceScene.Load().notifier.adsBt.enabled);
    }

    [Fact]
    public void HudFollowsTheCarAndCountsHealthDown()
    {
        // Player cars start at x 1.5, within 1.0 of lane 3's middle at 1.107, so the selected car
        // hits this car once its z is within 2 of 10; the other cars stay at z 0 and never come
        // near it.
        var scene = RaceScene.Load((3, 10f));
        var n = scene.notifier;
        var car = n.PlayerCars[2];
        DriveUntil(scene, () => car.health < 100);

        // Score is the whole distance, distance is that over 100, and speed is velo times 209 cut
        // to an integer.
        Assert.Equal(((int)car.distanceCovered).ToString(), n.score.text);
        Assert.Equal(((int)car.distanceCovered / 100f).ToString(), n.distance.text);
        Assert.Equal(((int)(car.velo * 209f)).ToString(), n.speed.text);
        Assert.NotEqual("0", n.score.text);
        scene.Frames(1);
        // The label is expected to count down 1 a frame from 100 toward health 75: 99 after one
        // frame, 76 after 24, and it stays at 75.
        Assert.Equal("99", n.health.text);
        scene.Frames(23);
        Assert.Equal("76", n.health.text);
        scene.Frames(10);
        Assert.Equal("75", n.health.text);
    }

    [Fact]
    public void StopwatchTimesTheTopSpeedStreakForTheSummary()
    {
        var scene = RaceScene.Load();
        var n = scene.notifier;
        var car = n.PlayerCars[2];
        DriveUntil(scene, () => car.velo >= car.MaxSpeed);
        // The test expects 60 frames at top speed, the one that reaches it plus 59, to read as 1.0
        // s.
        scene.Frames(59);

        Assert.Equal("01.0s", n.topSpeedLabel.text);
        Assert.Equal("forward", n.labelTween.lastPlayed);
        // One repeat a streak replays the label every 2.5 s, not every frame.
        n.labelTween.lastPlayed = "none";
        // Another second at top speed is expected to replay nothing.
        scene.Frames(60);
        Assert.Equal("none", n.labelTween.lastPlayed);

        // Braking ends the streak; after 150 frames the label is expected to be hidden again.
        Input.SetAxis("Vertical", -1);
        scene.Frames(150);
        Assert.Equal("reverse", n.labelTween.lastPlayed);

        Destroy(car);
        scene.Frames(1);
        // The streak lasted 120 frames, shown as 2.0 s and expected to pay 20; the summary writes
        // a space before "s", unlike the label.
        Assert.Equal("02.0 s", n.totalSpeed.text);
        Assert.Equal("20", n.totalSpeedMoney.text);

        // A streak that the crash ends is paid too.
        Input.SetAxis("Vertical", 0);
        // The axis is released first so that the new car can reach top speed again.
        scene = RaceScene.Load();
        car = scene.notifier.PlayerCars[2];
        DriveUntil(scene, () => car.velo >= car.MaxSpeed);
        scene.Frames(59);
        Destroy(car);
        scene.Frames(1);
        Assert.Equal("01.0 s", scene.notifier.totalSpeed.text);
    }

    [Fact]
    public void PassingACarInTheNextLaneToTheRightCountsAnOvertake()
    {
        // Only the first car is 1.0 to 1.8 to the right and up to 5 behind at the first check.
        var n = RaceScene.Load((4, -2f), (4, 2f), (4, -6f), (2, -2f)).notifier;

        // Lane 4's middle is at 3.021, 1.521 to the right of x 1.5; the car at z 2 is ahead, the
        // one at -6 is too far back and lane 2 is on the left.
        Assert.Equal("1", n.overtakeLabel.text);
    }

    [Fact]
    public void GameOverShowsTheSummaryPaysAndAsksForAnAd()
    {
        // This car is in the next lane to the right, behind the player, so it counts as one
        // overtake.
        var scene = RaceScene.Load((4, -4f));
        var n = scene.notifier;
        var car = n.PlayerCars[2];
        Shared.Instance.currency = 100;
        // With Load's frame that makes 120 frames: velo climbs 0.55 / 180 a frame and each frame
        // moves the car by velo, about 22.2 in all, shown as 0.22 km and expected to pay 2.
        scene.Frames(119);
        Destroy(car);
        scene.Frames(1);

        Assert.Equal(1f, n.GameOverScreen.alpha);
        Assert.True(n.gameOverObj.activeSelf);
        Assert.False(n.pause.enabled);
        Assert.False(n.cameraButton.enabled);
        Assert.Equal("0", n.health.text);
        Assert.Equal("0.22 km", n.GameOverDistance.text);
        Assert.Equal("2", n.GameOverDistanceMoney.text);
        Assert.Equal("1", n.overtake.text);
        Assert.Equal("20", n.overtakeMoney.text);
        // 2 for distance and 20 for the overtake make 22, added to the 100 and saved.
        Assert.Equal("22", n.totalMoney.text);
        Assert.Equal(122f, Shared.Instance.currency);
        Assert.Equal(122f, PlayerPrefs.GetFloat("Currency"));

        // A second ad is expected between 30 and 31 frames after the game-over frame, about half a
        // second.
        scene.Frames(29);
        Assert.Equal(1, n.adManager.adsAsked);
        scene.Frames(2);
        Assert.Equal(2, n.adManager.adsAsked);
        // More frames pay nothing more, so the game-over payment is made only once.
        scene.Frames(60);
        Assert.Equal(122f, Shared.Instance.currency);
    }

    [Fact]
    public void CameraButtonCyclesTheCameras()
    {
        // The scene starts with Camera1 active, and each click moves one camera on and wraps from
        // 2 to 0.
        var n = RaceScene.Load().notifier;

        foreach (int expected in new[] { 2, 0, 1 })
        {
            n.OnChangeCameraClick();
            Assert.Equal(expected, System.Array.FindIndex(n.Cameras, camera => camera.activeSelf));
            Assert.Single(n.Cameras, camera => camera.activeSelf);
        }
    }

    [Fact]
    public void PauseStopsTheRaceAndResumeStartsIt()
    {
        var scene = RaceScene.Load();
        var n = scene.notifier;
        var car = n.PlayerCars[2];
        scene.Frames(30);

        n.OnPauseClick();
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1f, n.PauseScreen.alpha);
        Assert.True(n.pauseObj.activeSelf);
        // Pausing asks for an ad too, on top of the one from Start.
        Assert.Equal(2, n.adManager.adsAsked);
        Assert.True(Shows(n.sound));
        float z = car.transform.position.z;
        scene.Frames(60);
        // With time scale 0 the car does not move however many frames run.
        Assert.Equal(z, car.transform.position.z);

        n.OnPauseScreenRaceClick();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, n.PauseScreen.alpha);
        // Resuming without changing the controls reloads nothing.
        Assert.Null(Application.requestedLevel);
        scene.Frames(1);
        Assert.True(car.transform.position.z > z);
    }

    [Fact]
    public void SoundAndMusicTogglesSetVolumePrefAndIcon()
    {
        var n = RaceScene.Load().notifier;

        n.OnPauseSoundClick();
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("OFF", PlayerPrefs.GetString("Sound"));
        Assert.False(Shows(n.sound));
        n.OnPauseSoundClick();
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("ON", PlayerPrefs.GetString("Sound"));
        Assert.True(Shows(n.sound));

        n.OnPauseMusicClick();
        Assert.Equal(0f, n.audio[0].volume);
        Assert.Equal("OFF", PlayerPrefs.GetString("Music"));
        Assert.False(Shows(n.music));
        Assert.Equal(1f, AudioListener.volume);
        n.OnPauseMusicClick();
        Assert.Equal(1f, n.audio[0].volume);
        Assert.Equal("ON", PlayerPrefs.GetString("Music"));
        Assert.True(Shows(n.music));
    }

    [Fact]
    public void ControlToggleIsSavedAndResumeReloadsWithIt()
    {
        var n = RaceScene.Load().notifier;
        Assert.True(n.Ctrls[0].activeSelf);
        n.OnPauseClick();

        // Control 02 is the analog control, saved as "isAnalog" and shown by its icon.
        n.OnPauseControl02Click();
        Assert.Equal("isAnalog", PlayerPrefs.GetString("Controller"));
        Assert.False(Shows(n.control01));
        Assert.True(Shows(n.control02));

        n.OnPauseScreenRaceClick();
        // Changing the controls makes Resume ask for the race again, and the reload reads the new
        // preference in Awake.
        Assert.Equal("Race", Application.requestedLevel);
        Assert.Equal(1f, Time.timeScale);
        n = RaceScene.Load().notifier;
        Assert.False(n.Ctrls[0].activeSelf);
        Assert.True(n.Ctrls[1].activeSelf);

        n.OnPauseClick();
        n.OnPauseControl01Click();
        Assert.Equal("isTilt", PlayerPrefs.GetString("Controller"));
    }

    [Fact]
    public void QuitAsksFirstAndLoadsTheMenuOrTheRace()
    {
        var n = RaceScene.Load().notifier;
        n.OnPauseClick();
        n.OnPauseMusicClick();

        // Quitting from pause swaps the pause screen for the popup and disables the pause and
        // camera buttons; both sound preferences are expected to hold values afterwards, Sound
        // "ON" though it was never toggled.
        n.OnPauseScreenQuitClick();
        Assert.Equal(1f, n.popup.alpha);
        Assert.Equal(0f, n.PauseScreen.alpha);
        Assert.False(n.pause.enabled);
        Assert.False(n.cameraButton.enabled);
        Assert.Equal("ON", PlayerPrefs.GetString("Sound"));
        Assert.Equal("OFF", PlayerPrefs.GetString("Music"));

        n.PopupNoClick();
        Assert.Equal(0f, n.popup.alpha);
        Assert.Equal(1f, n.PauseScreen.alpha);
        Assert.True(n.pause.enabled);
        Assert.True(n.cameraButton.enabled);
        Assert.Null(Application.requestedLevel);

        AudioListener.volume = 0;
        // Yes asks for level 0, the menu, and restores the listener volume and the time scale.
        n.PopupYesClick();
        Assert.Equal(0, Application.requestedLevel);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(1f, Time.timeScale);
        // From game over, Race asks for level 1 and Quit asks for level 0.
        n.OnGameOverScreenRaceClick();
        Assert.Equal(1, Application.requestedLevel);
        Assert.Equal(0f, n.GameOverScreen.alpha);
        n.OnGameOverScreenQuitClick();
        Assert.Equal(0, Application.requestedLevel);
    }

    [Fact]
    public void AdsPopupYesAndNoHideIt()
    {
        var n = RaceScene.Load().notifier;
        n.onAdsPurchaseClick();

        // The test shows the popup itself before each answer and checks only that the answer hides
        // it.
        n.popupAds.alpha = 1;
        n.onAdsPurchaseYes();
        Assert.Equal(0f, n.popupAds.alpha);
        n.popupAds.alpha = 1;
        n.onAdsPurchaseNo();
        Assert.Equal(0f, n.popupAds.alpha);
    }

    [Fact]
    public void HornMovesTheClosestCarAheadWithin20OutOfTheWay()
    {
        // Of a car 3 behind and one 10 ahead, both in lane 3, only the one ahead moves, to lane 4.
        var n = RaceScene.Load((3, -3f), (3, 10f)).notifier;
        n.OnHornPress();

        Assert.True(n.hornAudio.isPlaying);
        Assert.Equal(3, n.AICars[0].lane);
        Assert.Equal(1.107f, n.AICars[0].transform.position.x);
        Assert.Equal(4, n.AICars[1].lane);
        Assert.Equal(3.021f, n.AICars[1].transform.position.x);

        // A car 25 ahead is beyond the horn's reach of 20 and stays in lane 3.
        n = RaceScene.Load((3, -3f), (3, 25f)).notifier;
        n.OnHornPress();
        Assert.Equal(3, n.AICars[0].lane);
        Assert.Equal(3, n.AICars[1].lane);
    }
}
