/*
 * Keeps a single persistent popup across scene loads that starts hidden, is shown on request, and
 * on dismissal runs then clears the callbacks registered through Show before hiding.
 */
using UnityEngine;

public class PopupGetCash : MonoBehaviour
{
    public delegate void OnDismissEvent();
    public event OnDismissEvent onDismissEvent;
    public static PopupGetCash instance;

    void Awake()
    {
        instance = this;
        // Starts hidden until Show is called.
        Dismiss();

        DontDestroyOnLoad(gameObject);
    }

    public void Show(OnDismissEvent dismissEvent)
    {
        onDismissEvent += dismissEvent;
        Show();
    }

    public void Show()
    {
        gameObject.SetActiveRecursively(true);
    }

    void Dismiss()
    {
        if (onDismissEvent != null)
        {
            onDismissEvent();
            // Clearing makes each registered callback fire once per dismissal.
            onDismissEvent = null;
        }

        gameObject.SetActiveRecursively(false);
    }
}
