// The host. Unity loads InGameNotifier from the race scene and runs it; Unity can't run here, so
// this console program does that part: it lays the scene out, runs frames of 1/60 s, and turns
// typed commands into the player's input and button clicks.
using System;
using System.Linq;
using UnityEngine;

// The selected car is written as the menu scene would write it.
if (args.Length > 0)
    PlayerPrefs.SetString("SelectedCar", args[0]);
// Each argument after the first is "lane:z", so "3:70" puts an AI car in lane 3 at z 70; a part
// without a colon, or one that int.Parse or float.Parse rejects, throws before the scene exists,
// and float.Parse reads z in the current culture.
var traffic = args.Skip(1).Select(pair => pair.Split(':')).Select(p => (int.Parse(p[0]), float.Parse(p[1]))).ToArray();
// With no traffic arguments, eight cars are laid out at z 40 to 250, 30 apart.
if (traffic.Length == 0)
    traffic = new[] { (4, 40f), (3, 70f), (2, 100f), (3, 130f), (1, 160f), (3, 190f), (4, 220f), (3, 250f) };

// Only these names are sent to the notifier as messages; any other single word that is not a
// number is reported as unknown.
string[] buttons =
{
    "OnPauseClick", "OnPauseScreenRaceClick", "OnChangeCameraClick", "OnHornPress", "OnPauseSoundClick",
    "OnPauseMusicClick", "OnPauseControl01Click", "OnPauseControl02Click", "OnPauseScreenQuitClick", "PopupYesClick",
    "PopupNoClick", "OnGameOverScreenRaceClick", "OnGameOverScreenQuitClick", "onAdsPurchaseClick", "onAdsPurchaseYes", "onAdsPurchaseNo",
};

// Load already runs one frame, so the first Show prints the state after Awake and Start.
var scene = RaceScene.Load(traffic);
Show(scene);
// The loop ends at end of input; each recognised command is followed by the level check and a
// fresh Show.
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var notifier = scene.notifier;
    // A lone number is tried first, so "60" runs 60 frames; steer and brake values stay set on
    // their axes until another command changes them.
    if (words is [var number] && int.TryParse(number, out var frames))
        scene.Frames(frames);
    else if (words is ["steer", var amount] && float.TryParse(amount, out var steer))
        Input.SetAxis("Horizontal", steer);
    else if (words is ["brake", "on" or "off"])
        Input.SetAxis("Vertical", words[1] == "on" ? -1f : 0f);
    else if (words is [var name] && buttons.Contains(name))
    {
        // A disabled NGUI button doesn't answer a click.
        var button = name switch { "OnPauseClick" => notifier.pause, "OnChangeCameraClick" => notifier.cameraButton, "onAdsPurchaseClick" => notifier.adsBt, _ => null };
        // Only three names map to a button; for the rest button is null and the message is always
        // sent.
        if (button == null || button.enabled)
            notifier.gameObject.SendMessage(name);
        else
            Console.WriteLine($"{name}: its button is disabled");
    }
    else
    {
        Console.WriteLine($"I don't know the command '{line}'");
        // An unknown command skips the level check and the Show.
        continue;
    }

    // The pattern matches only a boxed int 0, so a level asked for by name never ends the program
    // here.
    if (Application.requestedLevel is 0)
    {
        Console.WriteLine("Level 0, the menu, was asked for: it is not part of this project.");
        return;
    }
    // Any other request, by index or by name, reloads the race with the same traffic; Load calls
    // Engine.UnloadLevel, which clears requestedLevel, so the next command does not reload again.
    if (Application.requestedLevel != null)
        scene = RaceScene.Load(traffic);
    Show(scene);
}

static void Show(RaceScene scene)
{
    var notifier = scene.notifier;
    Console.WriteLine("--");
    // Fields of other types give null in the switch and are not printed; the order is whatever
    // reflection returns.
    foreach (var field in typeof(InGameNotifier).GetFields())
    {
        var value = field.GetValue(notifier) switch
        {
            UILabel label => label.text,
            UIPanel panel => "alpha " + panel.alpha,
            UI2DSprite icon => icon.transform.localScale.x > 0 ? "shown" : "hidden",
            UIButton button => button.enabled ? "enabled" : "disabled",
            UIPlayTween tween => "played " + tween.lastPlayed,
            _ => null,
        };
        if (value != null)
            Console.WriteLine($"{field.Name}: {value}");
    }
    // SelectedCar parses the "SelectedCar" preference, "01" when unset, to an index into
    // PlayerCars.
    var car = scene.SelectedCar;
    // FindIndex gives -1 when no camera is active.
    Console.WriteLine($"camera: {Array.FindIndex(notifier.Cameras, camera => camera.activeSelf)}");
    Console.WriteLine($"control: {string.Join(" ", notifier.Ctrls.Where(c => c.activeSelf).Select(c => c.name))}");
    Console.WriteLine($"music volume: {notifier.audio[0].volume}");
    Console.WriteLine($"AudioListener.volume: {AudioListener.volume}");
    Console.WriteLine($"Time.timeScale: {Time.timeScale}");
    Console.WriteLine($"ads asked for: {notifier.adManager.adsAsked}");
    Console.WriteLine($"currency: {Shared.Instance.currency}");
    Console.WriteLine($"car: x {car.transform.position.x:0.00}, z {car.transform.position.z:0.0}, velo {car.velo:0.000}, health {car.health}");
    foreach (var ai in notifier.AICars)
        Console.WriteLine($"AI car: lane {ai.lane}, z {ai.transform.position.z}");
}
