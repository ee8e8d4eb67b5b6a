// The start: feeds the stand-in engine the input commands that stand for a player, and shows the screen.
using System;
using System.Globalization;
using UnityEngine;

public static class Session
{
	static float sMouseX, sMouseY;

	/// <summary>Registers the three levels and loads the first, as the player does at launch.</summary>
	public static void Boot()
	{
		Scenes.Register();
		Engine.Launch();
	}

	/// <summary>
	/// One command: wait SECONDS, key space down|up, press X Y, move X Y, release, show. Every command but
	/// wait runs one frame; blank lines and lines starting with # are skipped.
	/// </summary>
	public static void Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		Engine.Out.WriteLine("> " + string.Join(" ", words));
		switch (words[0])
		{
			case "wait":
				Engine.RunFrames((int)Math.Round(Number(words[1]) * 60));
				return;
			case "key":
				Engine.SetKey(KeyCode.Space, words[2] == "down");
				break;
			case "press":
			case "move":
				sMouseX = Number(words[1]);
				sMouseY = Number(words[2]);
				Engine.SetMouse(sMouseX, sMouseY, words[0] == "press" ? true : (bool?)null);
				break;
			case "release":
				Engine.SetMouse(sMouseX, sMouseY, false);
				break;
			case "show":
				Show();
				break;
			default:
				Engine.Out.WriteLine("Unknown command: " + words[0]);
				return;
		}
		Engine.RunFrame();
	}

	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	/// <summary>One line per UI object that is active, inside the UI camera's view and not fully transparent.</summary>
	static void Show()
	{
		if (Scenes.UIRoot == null)
		{
			Engine.Out.WriteLine("  (no UI in this level)");
			return;
		}
		Show(Scenes.UIRoot.transform);
	}

	static void Show(Transform t)
	{
		if (!t.gameObject.activeInHierarchy) return;
		UIWidget widget = t.GetComponent<UIWidget>();
		bool drawn = widget != null ? widget.alpha > 0 && !(widget is UILabel empty && empty.text == "")
			: t.GetComponent<SpriteRenderer>() != null || t.GetComponent<BoxCollider>() != null;
		Vector3 p = Scenes.UICamera.WorldToScreenPoint(t.position);
		if (drawn && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
		{
			string line = "  " + t.gameObject.name + " (" + Math.Round(p.x) + "," + Math.Round(p.y) + ")";
			if (widget is UILabel label) line += " \"" + label.text.Replace("\n", " / ") + "\"";
			if (widget is UITexture texture && texture.mainTexture != null) line += " [" + texture.mainTexture.name + "]";
			Engine.Out.WriteLine(line);
		}
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i));
	}
}
