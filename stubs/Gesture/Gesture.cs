// Stand-in for the Input.Touches gesture library (Gesture): its touch and mouse events, fed by the start's input.
using UnityEngine;

/// <summary>
/// The static events src/ subscribes to. In Unity the library's detector raises them from the device's input;
/// here the start (which plays the player's input) calls TouchDown / TouchUp (a finger on a phone) or
/// Mouse1Down / Mouse1Up (the left mouse button), with the screen position in pixels.
/// </summary>
public class Gesture
{
    public delegate void TouchDownHandler(Vector2 pos);
    public delegate void TouchUpHandler(Vector2 pos);
    public delegate void Mouse1DownHandler(Vector2 pos);
    public delegate void Mouse1UpHandler(Vector2 pos);

    public static event TouchDownHandler onTouchDownE;
    public static event TouchUpHandler onTouchUpE;
    public static event Mouse1DownHandler onMouse1DownE;
    public static event Mouse1UpHandler onMouse1UpE;

    static Gesture() => Engine.OnReset += () => { onTouchDownE = null; onTouchUpE = null; onMouse1DownE = null; onMouse1UpE = null; };

    public static void TouchDown(Vector2 pos) => onTouchDownE?.Invoke(pos);
    public static void TouchUp(Vector2 pos) => onTouchUpE?.Invoke(pos);
    public static void Mouse1Down(Vector2 pos) => onMouse1DownE?.Invoke(pos);
    public static void Mouse1Up(Vector2 pos) => onMouse1UpE?.Invoke(pos);
}
