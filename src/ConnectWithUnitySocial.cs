/*
 * Connects through Unity's Social API. A player who is not authenticated is asked to authenticate
 * and the result is forwarded; otherwise success is reported at once.
 */
using UnityEngine;

public class ConnectWithUnitySocial : ConnectToSocialNetwork
{

    public override bool IsConnected()
    {
        // Reads the state kept by SocialManager, not the Social API itself.
        return SocialManager.Instance.IsAuthenticatedWithSocial;
    }

    protected override void ProcessConnection()
    {
        if (!SocialManager.Instance.IsAuthenticatedWithSocial)
        {
            UnityEngine.Social.localUser.Authenticate(OnSocialConnected);
        }
        else
        {
            _onSocialConnectResult(true);
        }
        base.ProcessConnection();
    }

    private void OnSocialConnected(bool pResult)
    {
        if (_onSocialConnectResult != null)
        {
            _onSocialConnectResult(pResult);
        }
    }
}
