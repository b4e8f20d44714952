/*
 * Persistent component that forwards Play Games sign-in success to GameServices while enabled and
 * unsubscribes when disabled, so the static event keeps no stale handler.
 */
using UnityEngine;

public class GameServicesEventListener : MonoBehaviour
{
    void OnEnable()
    {
        DontDestroyOnLoad(gameObject);
        SubscribeEvents();
    }

    void OnDisable()
    {
        UnsubscribeEvents();
    }

    void SubscribeEvents()
    {
        Prime31.GPGManager.authenticationSucceededEvent += OnPlayerAuthenticated;
    }

    void UnsubscribeEvents()
    {
        Prime31.GPGManager.authenticationSucceededEvent -= OnPlayerAuthenticated;
    }

    /// <summary>
    /// The player id argument is ignored because GameServices reads the player info itself.
    /// </summary>
    void OnPlayerAuthenticated(string playerId)
    {
        GameServices.OnPlayerAuthenticated();
    }
}
