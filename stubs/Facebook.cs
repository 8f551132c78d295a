// Stand-in for the Facebook SDK (FB, FBResult, Facebook.HttpMethod), a sign-in and sharing
// service that cannot be had here: Init calls back, Login signs in without error, Feed and API
// print what would be posted, and API calls back.
using System;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
}

public class FBResult
{
    public FBResult(string text, string error) { Text = text; Error = error; }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    public static bool IsLoggedIn { get; private set; }

    public static void Init(Action onInitComplete, Action<bool> onHideUnity)
    {
        Debug.Log("[Facebook] init");
        onInitComplete();
    }

    public static void Login(string scope, Action<FBResult> callback)
    {
        Debug.Log("[Facebook] login (" + scope + ")");
        IsLoggedIn = true;
        callback(new FBResult("{\"is_logged_in\":true}", null));
    }

    public static void Feed(string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "")
    {
        Debug.Log("[Facebook] feed: " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link + " | " + picture);
    }

    public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback, WWWForm formData)
    {
        Debug.Log("[Facebook] " + method + " " + query + ": " + formData);
        callback(new FBResult("{\"posted\":\"" + query + "\"}", null));
    }
}
