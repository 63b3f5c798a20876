/*
 * Base for social connectors: Connect stores the callback, then calls ProcessConnection, which
 * subclasses override. The base reports not connected and does nothing.
 */
using PlayFab;
using UnityEngine.Networking;
using UnityEngine;

public class ConnectToSocialNetwork
{
    protected System.Action<bool> _onSocialConnectResult;

    public void Connect(System.Action<bool> pOnSocialConnectResult)
    {
        _onSocialConnectResult = pOnSocialConnectResult; 
        ProcessConnection();
    }

    public virtual bool IsConnected()
    {
        return false;
    }

    protected virtual void ProcessConnection()
    {
        
    }
}
