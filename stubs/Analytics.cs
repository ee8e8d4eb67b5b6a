// Stand-in for the analytics plug-in, written for this project from what its scripts call. Not the
// plug-in's code: there is no analytics server here, so each event hit is written out, one line each.
using UnityEngine;

public class Analytics : MonoBehaviour
{
	public string appVersion;

	public static readonly HitSender gua = new HitSender();

	public class HitSender
	{
		/// <summary>Sent as given: the caller escapes it for the request.</summary>
		public string appVersion;

		/// <summary>Builds an event hit's parameters; a null label or a negative value is left out.</summary>
		public void sendEventHit(string category, string action, string label, int value)
		{
			string hit = "t=event&ec=" + WWW.EscapeURL(category) + "&ea=" + WWW.EscapeURL(action);
			if (label != null) hit += "&el=" + WWW.EscapeURL(label);
			if (value >= 0) hit += "&ev=" + value;
			Engine.Out.WriteLine("Analytics hit: " + hit + "&av=" + appVersion);
		}
	}
}
