/*
 * Runs the race scene's HUD and menus around the player's car. Awake loads the control, sound and
 * music choices from PlayerPrefs, and Start picks the car from the "SelectedCar" pref and gives it
 * stats from Shared. After that, LateUpdate times stretches at top speed and refreshes the labels,
 * while OverTakes runs every 0.7 s to count passes. When the car is destroyed, a one-time summary
 * turns distance, top-speed time and overtakes into money and saves it through Shared. The
 * pause-screen handlers change the same toggle state that Awake loaded and write it back to
 * PlayerPrefs at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameNotifier : MonoBehaviour
{
    /// <summary>
    /// Start picks one entry by the stored car code, "01" to "07" giving index 0 to 6, so all seven
    /// codes need this array to have seven entries.
    /// </summary>
    public TransformCarController[] PlayerCars;
    /// <summary>
    /// Scanned by OverTakes and OnHornPress, which compare each car's lane field with the lane band
    /// the player is in.
    /// </summary>
    public TransformCarControllerAI[] AICars;

    public UIPanel PauseScreen;

    public GameObject[] Cameras;
    /// <summary>
    /// Start sets this to 1, so the first camera click moves to index 2, or wraps to 0 when there
    /// are only two cameras.
    /// </summary>
    private int CurrentActiveCamera;

    /// <summary>
    /// Set only in Start's switch; a stored car code outside "01" to "07" leaves it null, and
    /// LateUpdate, OverTakes and OnHornPress all read it.
    /// </summary>
    private TransformCarController CurrentCar;

    public UILabel distance;
    public UILabel speed;
    public UILabel score;
    public UILabel health;

    /// <summary>
    /// Shown health, which drops by one per frame toward CurrentCar.health so the label counts
    /// down; a fall from 100 to 90 takes ten frames.
    /// </summary>
    private int healthPer;

    // Toggle states for Sound, Music, and Control.
    private ToggleButtonStates soundstate;
    private ToggleButtonStates musicstate;
    private ToggleButtonStates tiltcontrolstate;

    public UI2DSprite sound;
    public UI2DSprite music;
    public UI2DSprite control01;
    public UI2DSprite control02;

    /*[CALCULATE SUMMARY]*/
    public UILabel GameOverDistance;
    public UILabel GameOverDistanceMoney;
    public UILabel totalSpeed;
    public UILabel totalSpeedMoney;
    public UILabel overtake;
    public UILabel overtakeMoney;
    public UILabel totalMoney;

    public UIPanel GameOverScreen;

    public VehicleRenderers carTexture;

    public ButtonsNotifier carSelected;

	public UIButton pause;
    public UIButton cameraButton;
    
	public UILabel topSpeedLabel;
    public UIPlayTween labelTween;
    /// <summary>
    /// Direction flag shared by OverTakes and showLabel2: true plays the overtake label tween
    /// forward, false plays it back.
    /// </summary>
    private bool isActive;

    public UILabel overtakeLabel;
    public UIPlayTween labelTween2;
    private int playerLane;
    /// <summary>
    /// Running count of passes, paid at 20 currency each in the game-over summary.
    /// </summary>
    private int overTakeCount;
    private bool isFast;
    private float timeStart;
    private float timeEnd;
    /// <summary>
    /// Sum of finished top-speed stretches in seconds, paid at 10 currency per second in the
    /// summary.
    /// </summary>
    private float elapsedTime;

    /// <summary>
    /// Holds "isTilt" or "isAnalog"; the control buttons flip it and SetSelectedControl turns it
    /// into which of the Ctrls is active.
    /// </summary>
    public string selectedCtrl;
    /// <summary>
    /// Set by either control button so that resuming reloads the scene instead of just hiding the
    /// pause panel.
    /// </summary>
    private bool isControlSelected;

    public GameObject[] Ctrls;

    private bool isGameEnd;

    public UIPanel popupAds;

    private int SelectedPurchase;

    public UIButton adsBt;
    public AdManager adManager;

    public GameObject pauseObj;
    public GameObject gameOverObj;

    public void onAdsPurchaseClick() {
        SelectedPurchase = 5;
    }

    /// <summary>
    /// Yes and No both only hide the ad popup by setting its alpha to zero.
    /// </summary>
    public void onAdsPurchaseYes() {
        popupAds.alpha = 0;
    }

    public void onAdsPurchaseNo() {
        popupAds.alpha = 0;
    }

    public void onLeaderBoard() {
    }

    private Dictionary<string, string[]> feedProperties;

    public AudioSource[] audio;
    private AudioSource audioS;

    public TweenPosition tweenPos1;
    public TweenPosition tweenPos2;

    public AudioSource hornAudio;

    public UIPanel popup;

    void Awake()
    {
        // Preferences are saved the moment it goes out of the Aim Scene, therefore selectedCtrl goes back to original controller.
        selectedCtrl = PlayerPrefs.GetString("Controller", "isTilt");
        // Reads only selectedCtrl, which was just loaded. SetPreferences comes next and must run
        // before the state checks below, because it fills soundstate and musicstate.
        SetSelectedControl();
        SetPreferences();

        audio = GetComponents<AudioSource>();
        // Needs at least one AudioSource on this object; the first one is used as the music source
        // in the rest of this class.
        audioS = audio[0];

        audioS.Play();
        // With the listener volume ignored, the sound toggle (AudioListener.volume) leaves the
        // music alone, and music is muted only through this source's own volume.
        audioS.ignoreListenerVolume = true;
        
        if(musicstate == ToggleButtonStates.Closed)
        {
            audioS.volume = 0f;
        }

        if(soundstate == ToggleButtonStates.Closed)
        {
            // AudioListener.volume is global and outlives this scene, which is why the game-over
            // and quit handlers set it back to 1 before loading another level.
            AudioListener.volume = 0f;
        }
    }

    public void FBShares() {
    }

    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Time.timeScale 0 stops time-scaled movement and timers; 1 lets them run again.
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    void SetInit()
    {
        // Turns this component back on so its LateUpdate runs again.
        enabled = true;
    }

    void Start()
    {
        adManager.ShowAd();
        
        // These loads must come before the switch, which parses the loaded carVelocity,
        // carHandling and carBraking strings with float.Parse.
        Shared.Instance.LoadCarVelocity();
        Shared.Instance.LoadCarBraking();
        Shared.Instance.LoadCarHandling();

        isGameEnd = false;
        isControlSelected = false;
        CurrentActiveCamera = 1;

        // With no stored pref the code is "01". For example, "03" selects PlayerCars[2] and entry
        // 2 of each stat array.
        switch(PlayerPrefs.GetString("SelectedCar", "01")) {
            case "01":
                CurrentCar = PlayerCars[0];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[0]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[0]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[0]);
                break;
            case "02":
                CurrentCar = PlayerCars[1];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[1]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[1]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[1]);
                break;
            case "03":
                CurrentCar = PlayerCars[2];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[2]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[2]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[2]);
                break;
            case "04":
                CurrentCar = PlayerCars[3];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[3]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[3]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[3]);
                break;
            case "05":
                CurrentCar = PlayerCars[4];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[4]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[4]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[4]);
                break;
            case "06":
                CurrentCar = PlayerCars[5];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[5]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[5]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[5]);
                break;
            case "07":
                CurrentCar = PlayerCars[6];
                CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[6]);
                CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[6]);
                CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[6]);
                break;
        }

        /*======= [TOP SPEED STOPWATCH] =======*/
        elapsedTime = 0;

        /*======= [OVERTAKES] =======*/
        InvokeRepeating("OverTakes", 0.0f, 0.7f);

        /*[HEALTH COUNTER]*/
        healthPer = 100;

        // When the remove-ads check returns 1, the UIButton component on the ads button is
        // switched off.
        if (Shared.Instance.isRemoveAdsDone() == 1) {
            adsBt.enabled = false;
        }
    }

    /// <summary>
    /// Called every 0.7 s from Start. The player's x is first placed in one of four lane bands,
    /// mirrored around x = 0; an x in a gap between bands gives lane 0, and then nothing is
    /// counted.
    /// </summary>
    public void OverTakes()
    {
        if(CurrentCar.transform.position.x > -3.7723f && CurrentCar.transform.position.x < -2.2696f)
        {
            playerLane = 1;
        }
        else if(CurrentCar.transform.position.x > -2.0485f && CurrentCar.transform.position.x < -0.165f)
        {
            playerLane = 2;
        }
        else if (CurrentCar.transform.position.x > 0.165f && CurrentCar.transform.position.x < 2.0485f)
        {
            playerLane = 3;
        }
        else if (CurrentCar.transform.position.x > 2.2696f && CurrentCar.transform.position.x < 3.7723f)
        {
            playerLane = 4;
        }
        else
            playerLane = 0;

        // A pass counts when the AI is in the next lane to the right of the player, 1.0 to 1.8
        // units to the player's right, and 0 to 5 units behind in z. A player in lane 4 has no
        // lane to the right and never counts.
        for (int i = 0; i < AICars.Length; i++)
        {
            if (playerLane == 1)
            {
                if (AICars[i].lane == 2)
                {
                    // Example: player at x -3.0 (lane 1) and AI at x -1.6 give a difference of
                    // -1.4, inside (-1.8, -1.0); if the AI's z is 3 less than the player's, it
                    // counts.
                    if (CurrentCar.transform.position.x - AICars[i].transform.position.x > -1.8)
                    {
                        if (CurrentCar.transform.position.x - AICars[i].transform.position.x < -1.0)
                        {
                            if (AICars[i].transform.position.z - CurrentCar.transform.position.z < 0)
                            {
                                if (AICars[i].transform.position.z - CurrentCar.transform.position.z > -5f)
                                {
                                    overTakeCount += 1;
                                    // Each hit starts one more repeating showLabel2; showLabel2
                                    // cancels every repeat of itself by name once it has played
                                    // the label back.
                                    InvokeRepeating("showLabel2", 0f, 2.5f);
                                    isActive = true;
                                    overtakeLabel.text = overTakeCount.ToString();
                                }
                            }
                        }
                    }
                }
            }
            // Same window as for lane 1, moved over by one lane: lane 2 looks at AI in lane 3, and
            // the next block checks lane 3 against lane 4.
            if (playerLane == 2)
            {
                if (AICars[i].lane == 3)
                {
                    if (CurrentCar.transform.position.x - AICars[i].transform.position.x > -1.8)
                    {
                        if (CurrentCar.transform.position.x - AICars[i].transform.position.x < -1.0)
                        {
                            if (AICars[i].transform.position.z - CurrentCar.transform.position.z < 0)
                            {
                                if (AICars[i].transform.position.z - CurrentCar.transform.position.z > -5f)
                                {
                                    overTakeCount += 1;
                                    InvokeRepeating("showLabel2", 0f, 2.5f);
                                    isActive = true;
                                    overtakeLabel.text = overTakeCount.ToString();
                                }
                            }
                        }
                    }
                }
            }
            if (playerLane == 3)
            {
                if (AICars[i].lane == 4)
                {
                    if (CurrentCar.transform.position.x - AICars[i].transform.position.x > -1.8)
                    {
                        if (CurrentCar.transform.position.x - AICars[i].transform.position.x < -1.0)
                        {
                            if (AICars[i].transform.position.z - CurrentCar.transform.position.z < 0)
                            {
                                if (AICars[i].transform.position.z - CurrentCar.transform.position.z > -5f)
                                {
                                    overTakeCount += 1;
                                    InvokeRepeating("showLabel2", 0f, 2.5f);
                                    isActive = true;
                                    overtakeLabel.text = overTakeCount.ToString();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works in two steps: the first call plays the tween forward and clears isActive; the repeat
    /// 2.5 s later plays it back, sets isActive again and cancels the repeats, so the label shows
    /// for about 2.5 s.
    /// </summary>
    private void showLabel2()
    {
        labelTween2.Play(isActive);
        if (isActive)
        {
            isActive = false;
        }
        else
        {
            isActive = true;
            CancelInvoke("showLabel2");
        }
    }

    /// <summary>
    /// Started by LateUpdate when top speed is reached, and replays the tween forward every 2.5 s
    /// while isFast holds. Once isFast is false, it cancels itself and this last call plays the
    /// tween back to hide the label.
    /// </summary>
    private void showLabel()
    {
        if (isFast == false)
        // if top speed is decrease to less than top speed's value: call method
            CancelInvoke("showLabel");
        labelTween.Play(isFast);
    }

    void LateUpdate()
    {
        // Acts only on the change into and out of top speed. Example: reaching MaxSpeed at t =
        // 10.0 and dropping at t = 13.4 adds 3.4 to elapsedTime.
        if (CurrentCar.velo >= CurrentCar.MaxSpeed && isFast == false)
        {
            isFast = true;
            timeStart = Time.time;
            InvokeRepeating("showLabel", 0f, 2.5f);
        }

        else if(CurrentCar.velo < CurrentCar.MaxSpeed && isFast == true)
        {
            isFast = false;
            timeEnd = Time.time;
            elapsedTime += timeEnd - timeStart;
            Debug.Log("Invoked");
        }

        if (isFast == true)
        {
            timeEnd = Time.time;
            // While the stretch lasts, the current one is shown with format "00.0", so 3.4 s reads
            // "03.4s".
            topSpeedLabel.text = (timeEnd - timeStart).ToString("00.0") + "s";
        }

        // The summary is built after the stopwatch, so a streak that ends as the car is destroyed is paid.
        UpdateGUI();
    }

    public void UpdateGUI()
    {
        // Converts the car's covered distance to a recognizable distance value.
        if (!CurrentCar.isDestroyed) {
            // distanceCovered is cut to an int before dividing, so 1234.7 shows as distance 12.34
            // and score 1234. Both stop changing once the car is destroyed, so the summary uses
            // their last values.
            distance.text = ((int)CurrentCar.distanceCovered / 100f).ToString();
            score.text = ((int)(CurrentCar.distanceCovered)).ToString();
        }
        speed.text = ((int)(CurrentCar.velo * 209f)).ToString();

        // Only moves downward, one step per call, and is overwritten to 0 when the car is
        // destroyed.
        if (healthPer > CurrentCar.health) {
            healthPer--;
            health.text = healthPer.ToString();
        }

        // If the current car is destroyed, toggle the game over screen.
        if (CurrentCar.isDestroyed && !isGameEnd) {
            isGameEnd = true;

            healthPer = 0;
            health.text = healthPer.ToString();
            GameOverScreen.alpha = 1;
            gameOverObj.SetActive(true);
            
            StartCoroutine(ShowVideoInGameOver());

            pause.enabled = false;
            cameraButton.enabled = false;

            GameOverDistance.text = distance.text + " km";
            // The shown distance times 10 with no decimals; 12.34 gives "123".
            GameOverDistanceMoney.text = (float.Parse(distance.text) * 10).ToString("f0");
            
            totalSpeed.text = elapsedTime.ToString("00.0") + " s";

            overtake.text = overTakeCount.ToString();
            overtakeMoney.text = (overTakeCount * 20).ToString();

            float tempNumTotalSpeed;
            // Going through the "00.0" string rounds the time to one decimal before it is
            // multiplied; 3.46 s becomes "03.5", and 3.5 × 10 gives 35.
            if (float.TryParse(elapsedTime.ToString("00.0"), out tempNumTotalSpeed)) {
            	totalSpeedMoney.text = (tempNumTotalSpeed * 10).ToString();
            }

            //Calculate
            float tempNum;
            // The TryParse calls only check that all three labels hold numbers, because tempNum is
            // overwritten on the next line. Example: 123 + 60 + 35 = 218 is added to currency, and
            // SaveScore then stores it.
            if (float.TryParse(GameOverDistanceMoney.text, out tempNum) && float.TryParse(overtakeMoney.text, out tempNum) && float.TryParse(totalSpeedMoney.text, out tempNum)) {
                tempNum = float.Parse(GameOverDistanceMoney.text) + float.Parse(overtakeMoney.text) + float.Parse(totalSpeedMoney.text);
                totalMoney.text = tempNum.ToString();

                Shared.Instance.currency += tempNum;

				Debug.Log ("brfore save currency: " + Shared.Instance.currency);

                Shared.Instance.SaveScore();

				Debug.Log ("after save currency: " + Shared.Instance.currency);
            }            
        }
    }

    public void OnChangeCameraClick()
    {
        // Wraps around the array; with three cameras, index 2 goes to 0.
        int nextValue = CurrentActiveCamera + 1 >= Cameras.Length ? 0 : CurrentActiveCamera + 1;

        for (int i = 0; i < Cameras.Length; i++)
        {
            // Turns on only the next camera and turns off all the others.
            Cameras[i].SetActive(i == nextValue);
        }
        
        CurrentActiveCamera = nextValue;
    }

    public void OnPauseClick()
    {
        adManager.ShowAd();
        pauseObj.SetActive(true);

        Debug.Log("Pause game");
        // Resuming is done by OnPauseScreenRaceClick, which hides the panel and sets timeScale
        // back to 1.
        Time.timeScale = 0;
        PauseScreen.alpha = 1;

        // [MUTE SOUND AND MUSIC BUTTON INIT]
        if(soundstate == ToggleButtonStates.Closed)
            TweenScale.Begin(sound.gameObject, 0.0f, Vector3.zero);
        else
            TweenScale.Begin(sound.gameObject, 0.0f, Vector3.one);

        // Scale zero hides an icon and scale one shows it; a duration of 0 makes the change
        // instant.
        if(musicstate == ToggleButtonStates.Closed)
            TweenScale.Begin(music.gameObject, 0.0f, Vector3.zero);
        else
            TweenScale.Begin(music.gameObject, 0.0f, Vector3.one);
    }

    public void OnPauseScreenRaceClick()
    {
        // A changed control scheme takes effect only by reloading the scene. The pref is already
        // saved, so Awake in the reloaded scene reads the new choice.
        if (isControlSelected == true)
        {
            Application.LoadLevel(Application.loadedLevelName);
            isControlSelected = false;
            // timeScale is global and still 0 from the pause, so it has to be set back to 1 before
            // the reload as well.
            Time.timeScale = 1;
            SetSelectedControl();
        }
        else {
            PauseScreen.alpha = 0;
            Time.timeScale = 1;
        }
    }

    public void OnGameOverScreenRaceClick()
    {
        GameOverScreen.alpha = 0;
        /*[WORK AROUND - Restart App while AudioListener is off]*/
        AudioListener.volume = 1;
        // Loads the scene with build index 1; the quit paths load index 0.
        Application.LoadLevel(1);
    }

    public void OnHornPress()
    {
        hornAudio.pitch = 1;
        hornAudio.Play();
        TransformCarControllerAI closestAI = null;
        // The starting distance of 1,000,000 is larger than any real gap, so the first AI car
        // ahead in the lane always replaces it.
        float storedDist = 1000000.0f;
        // Checks to see which lane player is in.
        int lane;
        // Uses the same lane bands as OverTakes.
        if (CurrentCar.transform.position.x > -3.7723f && CurrentCar.transform.position.x < -2.2696f)
            lane = 1;
        else if (CurrentCar.transform.position.x > -2.0485f && CurrentCar.transform.position.x < -0.165f)
            lane = 2;
        else if (CurrentCar.transform.position.x > 0.165f && CurrentCar.transform.position.x < 2.0485f)
            lane = 3;
        else if (CurrentCar.transform.position.x > 2.2696f && CurrentCar.transform.position.x < 3.7723f)
            lane = 4;
        else 
            lane = 0;

        for (int i = 0; i < AICars.Length; i++)
        {
            // Gets Closest AI in front of player.
            if (AICars[i].lane == lane && AICars[i].transform.position.z > CurrentCar.transform.position.z)
            {
                // The closest car is the one ahead with the smallest z difference in the player's lane.
                // Only a car within 20 units is asked to change lane.
                if (AICars[i].transform.position.z - CurrentCar.transform.position.z < storedDist)
                {
                    storedDist = AICars[i].transform.position.z - CurrentCar.transform.position.z;
                    closestAI = AICars[i];
                }
            }
        }
        // -- AI MOVES TO ANOTHER LANE -- //
        if (closestAI != null)
        {
            // Example: with AI cars 12 and 30 units ahead in the lane, the 12-unit car is chosen
            // and told to change lane; if the nearest were 25 units away, nothing would happen.
            if (storedDist < 20f)
                closestAI.DecideLaneChanging();
        }
    }

    public void OnPauseScreenQuitClick()
    {
        // Shows the quit confirmation in place of the pause panel and turns off the pause and
        // camera buttons until PopupNoClick turns them back on.
        popup.alpha = 1;
        PauseScreen.alpha = 0;
        pauseObj.SetActive(true);
        pause.enabled = false;
        cameraButton.enabled = false;

        // Saves the current sound and music choices before a possible quit.
        PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
        PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");
    }

    public void OnGameOverScreenQuitClick()
    {
        // [WORK AROUND - Restart App while AudioListener is off]
        AudioListener.volume = 1;
        Application.LoadLevel(0);
    }

    public void PopupYesClick()
    {
        AudioListener.volume = 1;
        // Time.timeScale is global and is still 0 from the pause; the menu and the next race would stay frozen.
        Time.timeScale = 1;
        Application.LoadLevel(0);
    }

    public void PopupNoClick()
    {
        popup.alpha = 0;
        PauseScreen.alpha = 1;
        pause.enabled = true;
        cameraButton.enabled = true;
    }

    public void SetPreferences()
    {
        // [PLAYER PREFS HAVE ON AND OPEN AS DEFAULT. CLOSED AS 0 AND OPEN AS 1.]
        soundstate = (PlayerPrefs.GetString("Sound", "ON").Equals("ON")) ? ToggleButtonStates.Open : ToggleButtonStates.Closed;
        musicstate = (PlayerPrefs.GetString("Music", "ON").Equals("ON")) ? ToggleButtonStates.Open : ToggleButtonStates.Closed;
        tiltcontrolstate = (PlayerPrefs.GetString("Controller", "isTilt").Equals("isTilt")) ? ToggleButtonStates.Open : ToggleButtonStates.Closed;

        if(soundstate == ToggleButtonStates.Closed)
            TweenScale.Begin(sound.gameObject, 0.0f, Vector3.zero);
        else
            TweenScale.Begin(sound.gameObject, 0.0f, Vector3.one);

        if(musicstate == ToggleButtonStates.Closed)
            TweenScale.Begin(music.gameObject, 0.0f, Vector3.zero);
        else
            TweenScale.Begin(music.gameObject, 0.0f, Vector3.one);

        // Tilt shows the control01 icon and hides control02; analog does the reverse.
        if(tiltcontrolstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(control01.gameObject, 0.0f, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0.0f, Vector3.zero);
        }
        else
        {
            TweenScale.Begin(control01.gameObject, 0.0f, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0.0f, Vector3.one);
        }
    }

    public void OnPauseSoundClick()
    {
        // Each press flips the state and saves it at once. Sound goes through the global
        // AudioListener.volume, which the music source ignores.
        if(soundstate == ToggleButtonStates.Open)    /* SOUND OPEN ______ CLOSES SOUND*/
        {
            TweenScale.Begin(sound.gameObject, 0.0f, Vector3.zero);
            soundstate = ToggleButtonStates.Closed;
            PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
            AudioListener.volume = 0;
        }
        else                                         /* SOUND CLOSED _____ OPENS SOUND*/
        {
            TweenScale.Begin(sound.gameObject, 0.0f, Vector3.one);
            soundstate = ToggleButtonStates.Open;
            PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
            AudioListener.volume = 1;
        }
    }

    public void OnPauseMusicClick()
    {
        // Music is muted only through the music source's volume, so in-game sounds go on playing.
        if(musicstate == ToggleButtonStates.Open)    /* MUSIC OPEN ______ CLOSES MUSIC*/
        {
            TweenScale.Begin(music.gameObject, 0.0f, Vector3.zero);
            musicstate = ToggleButtonStates.Closed;
            PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");
            audioS.volume = 0;
        }
        else                                        /* MUSIC CLOSED _____ OPENS MUSIC*/
        {
            TweenScale.Begin(music.gameObject, 0.0f, Vector3.one);
            musicstate = ToggleButtonStates.Open;
            PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");
            audioS.volume = 1;
        }
    }

    /// <summary>
    /// Both control buttons do the same thing: swap the icons, flip tiltcontrolstate and
    /// selectedCtrl, save the pref and mark a change. The new scheme is applied only when the race
    /// is resumed and the scene reloads.
    /// </summary>
    public void OnPauseControl01Click() 
    {
        Debug.Log("OPC1C");
        if(tiltcontrolstate == ToggleButtonStates.Closed)    /* TILT CLOSED ___ OPENS TILT */
        {
            TweenScale.Begin(control01.gameObject, 0.0f, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0.0f, Vector3.zero);
            tiltcontrolstate = ToggleButtonStates.Open;
        }
        else                                        /* TILT OPEN ____ CLOSES TILT*/
        {
            TweenScale.Begin(control01.gameObject, 0.0f, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0.0f, Vector3.one);
            tiltcontrolstate = ToggleButtonStates.Closed;
        }
        // Any value other than the two known names is left as it is and saved unchanged.
        switch (selectedCtrl)
        {
            case "isTilt":
                selectedCtrl = "isAnalog";
                break;
            case "isAnalog":
                selectedCtrl = "isTilt";
                break;
        }
        PlayerPrefs.SetString("Controller", selectedCtrl);
        isControlSelected = true;
    }

    /// <summary>
    /// Does exactly the same as OnPauseControl01Click, apart from the log line.
    /// </summary>
    public void OnPauseControl02Click()
    {
        if(tiltcontrolstate == ToggleButtonStates.Open)    /* TILT OPEN ______ CLOSES TILT*/
        {
            TweenScale.Begin(control01.gameObject, 0.0f, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0.0f, Vector3.one);
            tiltcontrolstate = ToggleButtonStates.Closed;
        }
        else                                         /* TILT CLOSED ___ OPENS TILT*/
        {
            TweenScale.Begin(control01.gameObject, 0.0f, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0.0f, Vector3.zero);
            tiltcontrolstate = ToggleButtonStates.Open;
        }
        switch (selectedCtrl)
        {
            case "isTilt":
                selectedCtrl = "isAnalog";
                break;
            case "isAnalog":
                selectedCtrl = "isTilt";
                break;
        }
        PlayerPrefs.SetString("Controller", selectedCtrl);
        isControlSelected = true;
    }

    private void SetSelectedControl()
    {
        // Ctrls[0] is the tilt control object and Ctrls[1] the analog one; an unknown name leaves
        // both as they were.
        switch (selectedCtrl)
        {
            case "isTilt":
                Ctrls[0].SetActive(true);
                Ctrls[1].SetActive(false);
                break;
            case "isAnalog":
                Ctrls[0].SetActive(false);
                Ctrls[1].SetActive(true);
                break;
        }
    }

    public void nothingDone()
    {
    }

    /// <summary>
    /// Waits half a second after the game-over screen appears, then asks the ad manager to show an
    /// ad.
    /// </summary>
    IEnumerator ShowVideoInGameOver() {
    	yield return new WaitForSeconds(0.5f);
    	adManager.ShowAd();
    }

    /// <summary>
    /// Only two states; in PlayerPrefs they are stored as "ON"/"OFF" strings (or
    /// "isTilt"/"isAnalog" for the controller), not as these numbers.
    /// </summary>
    private enum ToggleButtonStates
    {
        Closed = 0,
        Open = 1,
    }
}
