// Stand-ins for Android Native's Google Play sign-in (GooglePlayConnection, GooglePlayManager and
// their result types). Sign-in is not rebuilt: the services are there, but a connection answers
// cancelled and no player is ever signed in.
using System;
using SA.Common.Pattern;

public enum GP_PlayServicesStatus
{
    PLAY_SERVICES_OK
}

public enum GP_ConnectionResultCode
{
    CONNECTION_RESULT_SUCCESS,
    CONNECTION_RESULT_CANCELED
}

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;
}

public class GooglePlayerTemplate
{
    public string playerId;
    public string name;
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public void Connect()
    {
        NextFrame(() =>
        {
            if (ActionConnectionResultReceived != null)
            {
                ActionConnectionResultReceived(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.CONNECTION_RESULT_CANCELED });
            }
        });
    }

    public void Disconnect()
    {
    }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public GooglePlayerTemplate player
    {
        get { return null; }
    }

    public GP_PlayServicesStatus GetPlayServicesStatus()
    {
        return GP_PlayServicesStatus.PLAY_SERVICES_OK;
    }
}
