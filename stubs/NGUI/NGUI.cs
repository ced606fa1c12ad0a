// A small replacement for the NGUI interface kit, which no registry serves: only the members that
// InGameNotifier calls, written from those calls.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UIButton : MonoBehaviour
{
}

public class UI2DSprite : MonoBehaviour
{
}

public class TweenPosition : MonoBehaviour
{
}

public class UIPlayTween : MonoBehaviour
{
    // Which way the label's tween last played: "forward" shows it, "reverse" hides it.
    public string lastPlayed = "none";

    public void Play(bool forward)
    {
        lastPlayed = forward ? "forward" : "reverse";
    }
}

public class TweenScale : MonoBehaviour
{
    // Every call here has a duration of 0, which sets the scale at once.
    public static void Begin(GameObject go, float duration, Vector3 scale)
    {
        go.transform.localScale = scale;
    }
}
