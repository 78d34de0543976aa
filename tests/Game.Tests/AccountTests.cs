// The rule the sign-in rests on: CAccountManager signs a guest in at once with no account object, and each social sign-in
// goes through its account object (Google's Java side, Facebook's CFacebookOAuth, Game Center, which the select
// window never shows) and reports one failure when nobody is signed in.
using System.Collections.Generic;
using PacketDataDef;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AccountTests
{
    [Fact]
    public void GuestSignsInAtOnce_EachSocialSignInReportsOneFailure()
    {
        // What the first scene holds for the sign-ins: the Facebook SDK's driver and the Google plug-in's Java side.
        GameObject Scene = new GameObject("AccountTests");
        Scene.AddComponent<GoogleSignInJava>();
        // (its Init hands itself to the Facebook manager only on the SDK's first init in the process)
        Global.FacebookMgr.SetFacebookObj(Scene.AddComponent<CFacebookOAuth>());
        try
        {
            CAccountManager Guest = new CAccountManager();
            Guest.Init(EACCOUNT_TYPE.ACCOUNT_GUEST);
            List<string> GuestAnswers = new List<string>();
            Guest.SignIn((bSignIn, Error) => GuestAnswers.Add(bSignIn + ":" + Error));
            Assert.Equal(new[] { "True:" }, GuestAnswers);
            Assert.Null(Guest.GetUserID());

            foreach (EACCOUNT_TYPE Type in new[] { EACCOUNT_TYPE.ACCOUNT_GOOGLE, EACCOUNT_TYPE.ACCOUNT_FACEBOOK, EACCOUNT_TYPE.ACCOUNT_GAMECENTER })
            {
                CAccountManager Account = new CAccountManager();
                Account.Init(Type);
                List<bool> Answers = new List<bool>();
                Account.SignIn((bSignIn, Error) => Answers.Add(bSignIn));
                EngineHost.RunFrames(5);
                Assert.Equal(new[] { false }, Answers);
            }
        }
        finally
        {
            Object.DestroyImmediate(Scene);
        }
    }
}
