// A plain stand-in for the ad service: no ad is shown here. It counts each ask and logs it.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public int adsAsked;

    public void ShowAd()
    {
        adsAsked++;
        Debug.Log("Ad asked for (no ad service here)");
    }
}
