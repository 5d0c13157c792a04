/*
 * Drives the Facebook button components by sending them OnClick through Engine.Send, then reads
 * FB.IsLoggedIn, FB.LastSent, the listed objects' activeSelf and listener call counts. The
 * listener lists are static and outlive a test. For that reason the constructor logs out through
 * FacebookManager.SetActive(false, null) and sets callbackList to null by reflection before each
 * test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Cross;
using UnityEngine;
using Xunit;

public class FacebookTests {
    public FacebookTests() {
        Host.Reset();
        FacebookManager.SetActive(false, null);
        typeof(FacebookLoginButton).GetField("callbackList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>
    /// loginActiveOffList is filled inside Engine.Build, while the button is being built; called
    /// with no arguments, the list is empty.
    /// </summary>
    private static T Button<T>(params GameObject[] listed) where T : Component, new() {
        T button = null;
        Engine.Build(() => {
            button = new GameObject(typeof(T).Name).AddComponent<T>();
            Engine.Set(button, "loginActiveOffList", new List<GameObject>(listed));
        });
        return button;
    }

    [Fact]
    public void LoginButtonsShowTheirObjectsAndRunListenersOnce() {
        var loggedOut = new GameObject("LoggedOut");
        var loggedIn = new GameObject("LoggedIn");
        FacebookLoginButton login = Button<FacebookLoginButton>(loggedOut);
        FacebookLoginLogoutButton logout = Button<FacebookLoginLogoutButton>(loggedIn);
        // Once built, the objects match the logged-out state: the login button's object is active
        // and the logout button's is not.
        Assert.True(loggedOut.activeSelf);
        Assert.False(loggedIn.activeSelf);
        int calls = 0;
        Action<FBResult> listener = result => calls++;
        FacebookLoginButton.CallbackUniqueRegister(listener);
        // A second unique registration of the same delegate adds nothing, so one login calls it
        // once.
        FacebookLoginButton.CallbackUniqueRegister(listener);
        Engine.Send(login.gameObject, "OnClick");
        Assert.True(FB.IsLoggedIn);
        Assert.False(loggedOut.activeSelf);
        Assert.True(loggedIn.activeSelf);
        Assert.Equal(1, calls);
        Engine.Send(logout.gameObject, "OnClick");
        Assert.False(FB.IsLoggedIn);
        Assert.True(loggedOut.activeSelf);
        Assert.False(loggedIn.activeSelf);
        // Logging out swaps the objects back but does not call the login listener again.
        Assert.Equal(1, calls);
    }

    [Fact]
    public void ListenersNeedListedObjectsAndAThrowDoesNotStopTheRest() {
        int calls = 0;
        FacebookLoginButton.CallbackAddRegister(result => { calls++; throw new InvalidOperationException(); });
        FacebookLoginButton.CallbackAddRegister(result => calls += 10);
        // With an empty list the click still logs in, but neither listener runs.
        Engine.Send(Button<FacebookLoginButton>().gameObject, "OnClick");
        Assert.True(FB.IsLoggedIn);
        Assert.Equal(0, calls);
        FacebookManager.SetActive(false, null);
        Engine.Send(Button<FacebookLoginButton>(new GameObject("Listed")).gameObject, "OnClick");
        // 1 from the throwing listener plus 10 from the next one shows that the exception did not
        // stop the second listener.
        Assert.Equal(11, calls);
    }

    [Fact]
    public void FeedGoesOutInTheDevicesLanguage() {
        FacebookFeedButton feed = new GameObject("Feed").AddComponent<FacebookFeedButton>();
        feed.jpTitle = "jp title";
        feed.jpText = "jp text";
        feed.usTitle = "us title";
        feed.usText = "us text";
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try {
            // ja-JP picks the jp fields and en-US the us ones; FB.LastSent holds the last payload
            // as JSON.
            CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
            Engine.Send(feed.gameObject, "OnClick");
            Assert.Contains("\"linkName\":\"jp title\",\"linkDescription\":\"jp text\"", FB.LastSent);
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            Engine.Send(feed.gameObject, "OnClick");
            Assert.Contains("\"linkName\":\"us title\",\"linkDescription\":\"us text\"", FB.LastSent);
        }
        finally {
            // CurrentUICulture belongs to the thread, so it is restored before the tests that
            // follow.
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void AppRequestResultReachesEachListenerOnce() {
        FacebookAppRequestButton button = new GameObject("Request").AddComponent<FacebookAppRequestButton>();
        Engine.Set(button, "title", "Come");
        Engine.Set(button, "message", "Play with me");
        int calls = 0;
        string text = null;
        Action<FBResult> handler = result => { calls++; text = result.Text; };
        FacebookAppRequestButton.CallbackEvent = handler;
        // The same handler is assigned twice, yet it still runs once per result.
        FacebookAppRequestButton.CallbackEvent = handler;
        Engine.Send(button.gameObject, "OnClick");
        Assert.Equal(1, calls);
        Assert.Equal("{\"request\":{\"title\":\"Come\",\"message\":\"Play with me\"}}", text);
    }
}
