/*
 * Listens to Gesture touch and mouse events while enabled and raycasts each touch-down through the
 * UI camera. A hit on the template button, when input is allowed, locks input, plays the touch
 * effect and opens the settings popup half a second later.
 */
using UnityEngine;
using LannoLin.Controllers;

public class WindowScriptTemplate : MonoBehaviour
{
    void OnEnable()
    {
        // Touch and mouse input share one handler, so both behave the same.
        Gesture.onTouchDownE += OnTouchDownEvent;
        Gesture.onMouse1DownE += OnTouchDownEvent;

        Gesture.onTouchUpE += OnTouchUpEvent;
        Gesture.onMouse1UpE += OnTouchUpEvent;
    }

    void OnDisable()
    {
        // Removing the same handlers stops a disabled window from reacting to touches.
        Gesture.onTouchDownE -= OnTouchDownEvent;
        Gesture.onMouse1DownE -= OnTouchDownEvent;

        Gesture.onTouchUpE -= OnTouchUpEvent;
        Gesture.onMouse1UpE -= OnTouchUpEvent;
    }

    /// <summary>
    /// For UI Touch handlers
    /// </summary>
    /// <param name="pos"></param>
    private void OnTouchDownEvent(Vector2 pos)
    {
        Ray ray = GameUIController.instance.UICamera.ScreenPointToRay(pos);
        // This is a 2D raycast from the camera ray origin with a maximum distance of 10, so
        // colliders farther away are not hit.
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10);

        if (hit.collider != null)
        {
            switch (hit.collider.name)
            {
                case "btn-Template":
                    if (InputController.canInput)
                    {
                        InputController.instance.DisableInputForDelay(0.5f);
                        InputController.instance.AddButtonTouchEffect(hit.transform);
                        // The popup opens after the same 0.5 s for which input is disabled, so the
                        // touch effect plays before it.
                        Invoke("OnTemplateButtonPressed", 0.5f);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// For UI Touch handlers
    /// </summary>
    /// <param name="pos"></param>
    private void OnTouchUpEvent(Vector2 pos)
    {

    }

    /// <summary>
    /// For any single button pressed
    /// </summary>
    private void OnTemplateButtonPressed()
    {
        GameUIController.instance.SpawnPrefabFromResources("Prefabs/Popups/Settings", false);
    }
}
