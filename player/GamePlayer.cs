// The console player's commands: show, tap NAME, wait SECONDS, pause, resume, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class GamePlayer
{
	public const float Frame = 1f / 30;
	readonly TextWriter output;

	public GamePlayer(TextWriter output)
	{
		this.output = output;
		EngineHost.SceneLoaded += name => output.WriteLine("scene " + name);
		Scenes.Register();
	}

	public void Start()
	{
		EngineHost.LoadScene("01_Title");
	}

	/// <summary>Runs one command line; false once the player has quit.</summary>
	public bool Execute(string line)
	{
		var words = line.Trim().Split(new[] { ' ' }, 2);
		var argument = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0]) {
		case "": break;
		case "show": Show(); break;
		case "tap": Tap(argument); break;
		case "wait":
			float seconds;
			if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
				output.WriteLine("wait takes seconds");
				break;
			}
			EngineHost.Run(seconds, Frame);
			break;
		case "pause": EngineHost.SendApplicationPause(true); break;
		case "resume": EngineHost.SendApplicationPause(false); break;
		case "quit": EngineHost.SendApplicationQuit(); return false;
		default: output.WriteLine("unknown command: " + words[0]); break;
		}
		return true;
	}

	void Show()
	{
		foreach (var textMesh in Kit.Live<tk2dTextMesh>()) {
			var text = textMesh.FormattedText;
			if (!string.IsNullOrEmpty(text)) output.WriteLine(Kit.PathOf(textMesh.gameObject) + ": " + text.Replace("\n", " / "));
		}
		foreach (var item in Touchable()) output.WriteLine("tap " + Kit.PathOf(item.gameObject));
	}

	static readonly FieldInfo clickHandlers = typeof(tk2dUIItem).GetField("OnClickUIItem", BindingFlags.Instance | BindingFlags.NonPublic);

	/// <summary>
	/// The items a touch reaches: only the front layer, as the scenes' colliders let it. The shown
	/// alerts over everything; in the quest, the pause or game-over view; else the one item the
	/// tutorial highlights and waits for (its mask's click handler is on it); else every item.
	/// </summary>
	static IEnumerable<tk2dUIItem> Touchable()
	{
		var items = Kit.Live<tk2dUIItem>().Where(item => item.CanTouch).ToList();
		var layers = Kit.Live<BaseAlertViewController>().Cast<Component>().ToList();
		if (layers.Count == 0) {
			layers.AddRange(Kit.Live<QuestGUIPauseViewController>());
			layers.AddRange(Kit.Live<QuestGameOverViewController>().Where(view => view.backgroundSprite.gameObject.activeSelf));
		}
		if (layers.Count > 0) return items.Intersect(layers.SelectMany(layer => layer.GetComponentsInChildren<tk2dUIItem>()));
		var highlighted = items.Where(item => {
			var handlers = (Delegate)clickHandlers.GetValue(item);
			return handlers != null && handlers.GetInvocationList().Any(handler => handler.Target is TutorialManager);
		}).ToList();
		return highlighted.Count > 0 ? highlighted : items;
	}

	void Tap(string name)
	{
		var items = Touchable().Where(item => ("/" + Kit.PathOf(item.gameObject)).EndsWith("/" + name)).ToList();
		if (items.Count != 1) {
			output.WriteLine(items.Count == 0 ? "nothing to tap: " + name : "more than one to tap: " + name);
			return;
		}
		items[0].Touch();
		EngineHost.Step(Frame);
	}
}
