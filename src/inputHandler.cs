/*
 * Turns a mouse click into a 2D raycast from the main camera through the pointer and passes the
 * object of the first collider hit to the board, which decides what the click means; it also
 * offers a method that quits the application.
 */
using UnityEngine;
using UnityEngine.InputSystem;
public class inputHandler : MonoBehaviour
{
    

    private Camera _mainCamera;
    public manageBoard Logic;
    private void Awake()
    {
        _mainCamera = Camera.main;
    }

    public void OnClick(InputAction.CallbackContext context)
    {
        
        // Only the started phase is acted on, so one press gives one board action instead of one
        // per callback phase.
        if (!context.started) return;
        var ray = _mainCamera.ScreenPointToRay(Mouse.current.position.ReadValue());
        var hit = Physics2D.GetRayIntersection(ray);
        // Clicks that hit no collider are ignored.
        if (!hit.collider) { return; }
        Logic.handleClicks(hit.collider.gameObject);

    }

    public void QuitApplication()
    {
        Application.Quit();
    }
}
