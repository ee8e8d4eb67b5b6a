// Test helpers: boot the game as example/ does, in a fresh temporary save folder, and drive it with the host's
// commands; a local stand-in for the remote settings server answers the game's download.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every web request of a test goes through this local proxy (the http_proxy setting): it answers with
/// Body, or 502 while Body is null, so no test reaches the network.
/// </summary>
public static class RemoteServer
{
	public static string Body;

	[ModuleInitializer]
	internal static void Start()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		new Thread(() =>
		{
			while (true)
			{
				using (TcpClient client = listener.AcceptTcpClient())
				using (NetworkStream stream = client.GetStream())
				{
					string request = "";
					byte[] buffer = new byte[4096];
					while (!request.Contains("\r\n\r\n")) request += Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
					string body = Body;
					byte[] content = Encoding.UTF8.GetBytes(body ?? "");
					string head = (body == null ? "HTTP/1.1 502 Bad Gateway" : "HTTP/1.1 200 OK") + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
					stream.Write(Encoding.ASCII.GetBytes(head));
					stream.Write(content);
				}
			}
		}) { IsBackground = true }.Start();
	}
}

/// <summary>A test of the game; the remote settings server goes back to answering 502 after each.</summary>
public abstract class GameTest : IDisposable
{
	protected static Gameplay G => Gameplay.Instance;

	public void Dispose() => RemoteServer.Body = null;
}

/// <summary>One launch of the game, as a player starts it; Restart quits and launches again on the same saved data.</summary>
public sealed class Play
{
	public readonly StringWriter Output = new StringWriter();
	public readonly string DataDir;

	/// <summary>seed writes saved data before the launch, as an earlier play would have left it.</summary>
	public Play(Action seed = null, string dataDir = null, bool toTitle = true)
	{
		DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-test").FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		ResetStatics();
		Engine.Reset();
		Engine.Out = Output;
		if (seed != null)
		{
			seed();
			PlayerPrefs.Save();
			Engine.Reset();
		}
		Session.Boot();
		if (!toTitle) return;
		Until(() => Gameplay.Instance != null && Gameplay.Instance.mLabelVersion.text != "");
		Frames(36); // the menu buttons slide in

	}

	public static Gameplay G => Gameplay.Instance;

	/// <summary>Saved data as the game leaves it on quitting, and a new launch on it.</summary>
	public Play Restart(bool toTitle = true)
	{
		Engine.Quit();
		return new Play(null, DataDir, toTitle);
	}

	public Play Run(params string[] commands)
	{
		foreach (string command in commands) Session.Run(command);
		return this;
	}

	public void Frames(int count) => Engine.RunFrames(count);

	public void Until(Func<bool> done, int maxFrames = 3600)
	{
		for (int i = 0; !done(); i++)
		{
			Assert.True(i < maxFrames, "timed out waiting; output:\n" + Output);
			Engine.RunFrame();
		}
	}

	/// <summary>What `show` prints now.</summary>
	public string Shown()
	{
		int mark = Mark;
		Run("show");
		return Since(mark);
	}

	/// <summary>The output written since the mark.</summary>
	public string Since(int mark) => Output.ToString().Substring(mark);

	public int Mark => Output.ToString().Length;

	public static IEnumerable<GameObject> Children(GameObject parent)
	{
		for (int i = 0; i < parent.transform.childCount; i++) yield return parent.transform.GetChild(i).gameObject;
	}

	public static T Find<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectOfType(typeof(T));

	/// <summary>From the title, with the tutorial seen: a tap, and the camera's tween starts the run.</summary>
	public Play StartRun()
	{
		Run("press 240 360", "release");
		Until(() => G.mElevIsInPlay);
		return this;
	}

	/// <summary>A run that crashes at the bottom, and the wait until the game over panel has slid in.</summary>
	public Play ToGameOver()
	{
		StartRun();
		Until(() => !G.mElevIsInPlay);
		Run("wait 2.2");
		return this;
	}

	/// <summary>
	/// Lets the elevator go, then holds the brake (Space) from the frame where it will come to rest at the
	/// target depth, and releases it once it stops. A target just past the bottom lands on it, softly; the
	/// depth is read in whole frames, so the stop may be half a metre off.
	/// </summary>
	public void BrakeToStopAt(float depth)
	{
		bool down = G.mElevSpeedCurrent <= 0;
		Until(() => down ? G.mElevDepthCurrent + StopDistance(-G.mElevSpeedCurrent, true) >= depth
			: G.mElevSpeedCurrent > 0 && G.mElevDepthCurrent - StopDistance(G.mElevSpeedCurrent, false) <= depth);
		Run("key space down");
		Until(() => G.mElevSpeedCurrent == 0);
		Run("key space up");
	}

	/// <summary>Lands on the bottom, which drops the bomb, and waits for the blast.</summary>
	public void Blast()
	{
		BrakeToStopAt(G.mTunnelDepth + 0.5f);
		Until(() => !G.mArtExplosive.activeSelf);
	}

	/// <summary>How far the brakes take to stop from a speed, with the game's brake power, one frame at a time.</summary>
	static float StopDistance(float speed, bool goingDown)
	{
		float distance = 0;
		while (speed > 0)
		{
			float power = goingDown ? 20f : speed > 20f ? 30f + 40f * (speed - 20f) / 120f : 30f;
			speed -= power / 60f;
			distance += Math.Max(0, speed) / 60f;
		}
		return distance;
	}

	static Dictionary<FieldInfo, object> sFirstValues;

	/// <summary>
	/// Every static field of the game's scripts back to its first value, as in a freshly started player.
	/// </summary>
	static void ResetStatics()
	{
		if (sFirstValues == null)
		{
			sFirstValues = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(Gameplay).Assembly.GetTypes())
				if (!t.IsGenericTypeDefinition)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) sFirstValues[f] = f.GetValue(null);
		}
		foreach (KeyValuePair<FieldInfo, object> first in sFirstValues) first.Key.SetValue(null, first.Value);
	}

	public static void SeenTutorial()
	{
		PlayerPrefs.SetString("PlayerPrefsVersion", "1.0");
		PlayerPrefs.SetInt("HasSeenTutorial", 1);
	}
}
