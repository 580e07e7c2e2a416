/*
 * Watches for mouse movement and key presses and fires onIdle once the player has been idle for
 * timeUntilIdle seconds, counting only while both isActive and canActivate are true. Other objects
 * switch those flags through SetActive and SetCanActivate.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class DemoIdleHandler : MonoBehaviour
{
    [ReadOnly]
    public bool canActivate = true;

    [SerializeField]
    private bool enabledInEngine;

    [SerializeField]
    private bool isActive;

    [SerializeField]
    private float timeUntilIdle = 180; /** Time until idle detected. (3 minutes) **/

    [SerializeField]
    private UnityEvent onIdle;

    [ReadOnly]
    public float timer;

    private Vector3 lastMousePos;
    private Vector3 mouseDelta;

    public void SetActive(bool active)
    {
        isActive = active;
    }

    public void SetCanActivate(bool active)
    {
        canActivate = active;
    }

    private void Update()
    {

        // F10 fires onIdle at once, even while counting is off.
        if (Input.GetKeyDown(KeyCode.F10))
        {
            onIdle?.Invoke();
        }

        // Counting stops when either isActive or canActivate is false.
        if (!isActive || !canActivate)
        {
            timer = 0;
            return;
        }
        
        CheckForIdle();

        // Stored only while counting, so the first counted frame after a pause compares against an
        // older position.
        lastMousePos = Input.mousePosition;
    }

    private void CheckForIdle()
    {
        mouseDelta = Input.mousePosition - lastMousePos;

        if(mouseDelta.x != 0 || mouseDelta.y != 0 || Input.anyKeyDown)
        {
            timer = 0;
        }
        if(timer >= timeUntilIdle)
        {
            timer = 0;
            onIdle?.Invoke();
        }
        timer += Time.deltaTime;
    }
}
