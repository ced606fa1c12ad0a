/*
 * An empty behaviour: it declares no fields, methods or messages.
 */
using UnityEngine;

public class ButtonsNotifier : MonoBehaviour
{
}
