/*
 * Reacts to Firebase instance-ID token refreshes. It reads the new token, subscribes this device
 * to the GENERAL and EJEMPLO topics, and stores the token in SecureStorage under "tokenFB".
 */
using System;
using Android.App;
using Android.Util;
using Firebase.Iid;
using Firebase.Messaging;
using Xamarin.Essentials;

namespace cylaza.Droid
{
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";
        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            FirebaseMessaging.Instance.SubscribeToTopic("GENERAL");
            FirebaseMessaging.Instance.SubscribeToTopic("EJEMPLO");
            SendRegistrationToServer(refreshedToken);
        }

        async void SendRegistrationToServer(string token)
        {
            // A null or empty token leaves any stored value untouched.
            if(!string.IsNullOrEmpty(token))
            {
                await SecureStorage.SetAsync("tokenFB", token);
            }
        }
    }
}
