/*
 * Button handlers for starting a multiplayer game: against a random opponent, against a friend
 * picked from the friends panel, or by sending a Facebook invite, which first logs in if needed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerNewGame : MonoBehaviour
{

    public void ButtonRandomHandler()
    {
        // The random opponent's label is the localized "guest" text, a space and four random
        // digits; each digit is appended separately, so leading zeros are kept, e.g. 0427.
        string randomNickname = SA_Singleton<LocalizationController>.Instance.GetLocalizedString("guest") + " ";
        for (int i = 0; i < 4; i++)
        {
            randomNickname += UnityEngine.Random.Range(0, 10);
        }
        SingletonePrefab<MultiplayerUIController>.Instance.ShowPotPanel(randomNickname, MultiplayerMatchSource.random);
    }

    public void ButtonFriendsHandler()
    {
        SingletonePrefab<MultiplayerUIController>.Instance.ShowFriendsPanel();
        SingletonePrefab<MultiplayerUIController>.Instance.PlayClickSound();
    }

    public void ButtonInviteHandler()
    {
        if (ST_Facebook.Instance.IsLoggedIn)
        {
            SA_Singleton<SPFacebook>.Instance.AppRequest(SA_Singleton<LocalizationController>.Instance.GetLocalizedString("stickman_fb_invite"));
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            ST_AnalyticManager.SendEvent(EventName.MultiplayerInvite, eventParams);
        }
        else
        {
            // When not logged in, this press only starts the login and sends no request.
            ST_Facebook.Instance.LogIn();
        }
    }
}
