using UnityEngine;
using System;

public class TransformCarController : MonoBehaviour
{
    public float MaxSpeed;
    public float MaxSteer;
    public float brakeValue;
    public float velo;
    public float distanceCovered;
    public int health = 100;
    public bool isDestroyed;

    // Seconds that velo takes to climb from rest to MaxSpeed.
    private const float accelerationTime = 3f;

    void Update()
    {
        if (isDestroyed)
            return;

        if (Input.GetAxis("Vertical") < 0)
            velo = Math.Max(velo - brakeValue * Time.deltaTime, 0f);
        else
            velo = Math.Min(velo + MaxSpeed / accelerationTime * Time.deltaTime, MaxSpeed);

        // The car moves forward by velo for each 1/60 s of scaled time, so a pause stops it.
        float forward = velo * Time.deltaTime * 60f;
        distanceCovered += forward;
        transform.position += new Vector3(Input.GetAxis("Horizontal") * MaxSteer * Time.deltaTime, 0f, forward);
    }

    // The engine sends this when the car runs into an AI car.
    void OnCollisionEnter()
    {
        health -= 25;
        if (health <= 0)
        {
            isDestroyed = true;
            velo = 0;
        }
    }
}
