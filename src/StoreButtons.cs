/*
 * Button handlers that record an analytics click event and then ask the hosting web page, through
 * Application.ExternalEval, to open a store listing in a new browser window.
 */
using UnityEngine;

public class StoreButtons : MonoBehaviour
{
    public void OpenAppStore()
    {
        AnalyticsManager.TrackEvent(AnalyticsManager.EventID.Click_availableOnIOS);
        // The JavaScript string runs in the page that hosts the player, so it only has an effect
        // where such a page exists.
        Application.ExternalEval("window.open('https://itunes.apple.com/us/app/mineshaft-dynamite-blast/idYOUR_IOS_APP_ID?mt=8','Mineshaft')");

    }

    public void OpenGooglePlayStore()
    {
        AnalyticsManager.TrackEvent(AnalyticsManager.EventID.Click_availableOnAndroid);
        Application.ExternalEval("window.open('https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID&hl=en','Mineshaft')");

    }
}
