// Stand-in for the Facebook SDK (FB, FBResult, FacebookDelegate): sign-in always succeeds and feed
// posts are recorded and kept in FB.posts.
using System.Collections.Generic;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text;
    public string Error;
}

public class FBPost
{
    public string link;
    public string linkName;
    public string linkCaption;
    public string linkDescription;
}

public static class FB
{
    public const string LocalUserId = "100000000000001";
    public static List<FBPost> posts = new List<FBPost>();
    private static string _userId = "";

    public static bool IsLoggedIn
    {
        get { return _userId != ""; }
    }

    public static void PublishInstall(FacebookDelegate callback)
    {
        Engine.Record("facebook: install published true");
        Answer(callback, "true", null);
    }

    /// <summary>
    /// The scope is only recorded and grants nothing; the real SDK asks the user and can come back
    /// cancelled or with an error.
    /// </summary>
    public static void Login(string scope, FacebookDelegate callback)
    {
        _userId = LocalUserId;
        Engine.Record("facebook: logged in (" + scope + ")");
        Answer(callback, "{\"is_logged_in\":true,\"user_id\":\"" + _userId + "\"}", null);
    }

    public static void Logout()
    {
        _userId = "";
        Engine.Record("facebook: logged out");
    }

    public static void Feed(string link, string linkName, string linkCaption, string linkDescription, FacebookDelegate callback)
    {
        if (!IsLoggedIn)
        {
            Answer(callback, null, "not logged in");
            return;
        }
        posts.Add(new FBPost { link = link, linkName = linkName, linkCaption = linkCaption, linkDescription = linkDescription });
        Engine.Record("facebook: post " + linkName + " — " + linkDescription);
        Answer(callback, "{\"id\":\"" + _userId + "_" + posts.Count + "\"}", null);
    }

    private static void Answer(FacebookDelegate callback, string text, string error)
    {
        if (callback != null)
            callback(new FBResult { Text = text, Error = error });
    }
}
