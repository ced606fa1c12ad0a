using UnityEngine;

public class TransformCarControllerAI : MonoBehaviour
{
    // Lanes 1 to 4, numbered as the lane bands in InGameNotifier.OverTakes.
    public int lane;

    // The middle of each lane's band in x, lane 1 first.
    public static readonly float[] laneMiddles = { -3.021f, -1.107f, 1.107f, 3.021f };

    /// <summary>
    /// Moves out of the way to the neighbouring lane on its side of the road: 1 and 2 swap, as do
    /// 3 and 4.
    /// </summary>
    public void DecideLaneChanging()
    {
        lane = lane % 2 == 1 ? lane + 1 : lane - 1;
        transform.position = new Vector3(laneMiddles[lane - 1], transform.position.y, transform.position.z);
    }
}
