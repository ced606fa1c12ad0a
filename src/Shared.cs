using UnityEngine;
using System;

public class Shared
{
    private static Shared instance;

    // One instance for the whole run; it lives across level loads.
    public static Shared Instance
    {
        get
        {
            if (instance == null)
                instance = new Shared();
            return instance;
        }
    }

    // Per-car stats for car ids "01" to "07". A velocity times 209 is the speed shown.
    private readonly float[] velocities = { 0.45f, 0.5f, 0.55f, 0.6f, 0.7f, 0.8f, 0.9f };
    private readonly float[] handlings = { 2.0f, 2.2f, 2.4f, 2.6f, 2.8f, 3.0f, 3.2f };
    private readonly float[] brakings = { 0.3f, 0.35f, 0.4f, 0.45f, 0.5f, 0.55f, 0.6f };

    public string[] carVelocity;
    public string[] carHandling;
    public string[] carBraking;

    public float currency;

    private Shared()
    {
        currency = PlayerPrefs.GetFloat("Currency", 0f);
    }

    public void LoadCarVelocity()
    {
        carVelocity = Array.ConvertAll(velocities, value => value.ToString());
    }

    public void LoadCarHandling()
    {
        carHandling = Array.ConvertAll(handlings, value => value.ToString());
    }

    public void LoadCarBraking()
    {
        carBraking = Array.ConvertAll(brakings, value => value.ToString());
    }

    public void SaveScore()
    {
        PlayerPrefs.SetFloat("Currency", currency);
        PlayerPrefs.Save();
    }

    // The remove-ads purchase is recorded as 1 under "RemoveAds". There is no billing here, so
    // nothing in the game records it.
    public int isRemoveAdsDone()
    {
        return PlayerPrefs.GetInt("RemoveAds", 0) == 1 ? 1 : 0;
    }
}
