// The race scene, laid out in code as the scene file would lay it out in Unity, and the engine's
// physics part: a player car that runs into an AI car is sent the collision message.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RaceScene
{
    public readonly InGameNotifier notifier;
    private readonly HashSet<(TransformCarController, TransformCarControllerAI)> touching = new HashSet<(TransformCarController, TransformCarControllerAI)>();

    /// <summary>
    /// Drops the level that was loaded, lays the race scene out with an AI car at each lane and z,
    /// and runs its first frame (Awake, then Start).
    /// </summary>
    public static RaceScene Load(params (int lane, float z)[] traffic)
    {
        Engine.UnloadLevel();
        var scene = new RaceScene(traffic);
        scene.Frames(1);
        return scene;
    }

    private RaceScene((int lane, float z)[] traffic)
    {
        Application.loadedLevelName = "Race";
        var root = new GameObject("InGameNotifier");
        root.AddComponent<AudioSource>();
        notifier = root.AddComponent<InGameNotifier>();
        notifier.hornAudio = root.AddComponent<AudioSource>();

        notifier.PlayerCars = Enumerable.Range(1, 7).Select(id =>
        {
            var car = new GameObject("PlayerCar0" + id).AddComponent<TransformCarController>();
            car.transform.position = new Vector3(1.5f, 0f, 0f);
            return car;
        }).ToArray();
        notifier.AICars = traffic.Select(t =>
        {
            var ai = new GameObject("AICar").AddComponent<TransformCarControllerAI>();
            ai.lane = t.lane;
            ai.transform.position = new Vector3(TransformCarControllerAI.laneMiddles[t.lane - 1], 0f, t.z);
            return ai;
        }).ToArray();
        notifier.Cameras = new[] { new GameObject("Camera0"), new GameObject("Camera1"), new GameObject("Camera2") };
        notifier.Cameras[0].SetActive(false);
        notifier.Cameras[2].SetActive(false);
        notifier.Ctrls = new[] { new GameObject("tilt"), new GameObject("analog") };
        notifier.pauseObj = new GameObject("pauseObj");
        notifier.pauseObj.SetActive(false);
        notifier.gameOverObj = new GameObject("gameOverObj");
        notifier.gameOverObj.SetActive(false);

        // Each label, panel, sprite, button, tween and the ad service sits on an object of its own.
        foreach (var field in typeof(InGameNotifier).GetFields())
        {
            if (field.GetValue(notifier) == null && typeof(Component).IsAssignableFrom(field.FieldType))
                field.SetValue(notifier, new GameObject(field.Name).AddComponent(field.FieldType));
            if (field.GetValue(notifier) is UIPanel panel)
                panel.alpha = 0f;
        }
    }

    public TransformCarController SelectedCar => notifier.PlayerCars[int.Parse(PlayerPrefs.GetString("SelectedCar", "01")) - 1];

    /// <summary>
    /// Runs frames of 1/60 s. After each, a player car within 1.0 of an AI car in x and 2.0 in z,
    /// having been clear of it the frame before, is sent the collision message once.
    /// </summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame(1 / 60f);
            foreach (var car in notifier.PlayerCars)
            {
                foreach (var ai in notifier.AICars)
                {
                    bool near = Math.Abs(car.transform.position.x - ai.transform.position.x) < 1f
                        && Math.Abs(car.transform.position.z - ai.transform.position.z) < 2f;
                    if (!near)
                        touching.Remove((car, ai));
                    else if (touching.Add((car, ai)))
                        car.gameObject.SendMessage("OnCollisionEnter");
                }
            }
        }
    }
}
