/*
 * Checks that Firebase's dependencies are available and, only if they are, subscribes token and
 * message handlers that just write to the log.
 */
using Firebase;
using Firebase.Messaging;

public static class FireBaseMessageHelper
{
    public static void InitializeService()
    {
        // The continuation runs once the check task finishes; when the status is anything other
        // than Available, only an error is logged and no handler is attached.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            if (task.Result == DependencyStatus.Available)
            {
                FirebaseMessaging.TokenReceived += OnTokenReceived;
                FirebaseMessaging.MessageReceived += OnMessageReceived;
            }
            else
            {
                Debug.LogError("[FCM] Could not resolve all Firebase dependencies: ", task.Result);
            }
        });
    }

    private static void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("[FCM] Received Registration Token: ", token.Token);
    }

    private static void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("[FCM] OnMessageReceived");
    }
}
