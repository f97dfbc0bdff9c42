// The start: does Unity's part. It starts the game-server stand-in on 127.0.0.1, points the game at it
// through GAME_API_URL, builds the scenes from Scenes.cs and runs the typed commands of the README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs typed commands against the game: Run snapshots the scene name, board text, visible controls
/// and open dialog, executes the command, then snapshots again and reports the difference, so each
/// command's output shows what it changed.
/// </summary>
public class GameHost
{
	public GameServer.Server Server { get; private set; }
	/// <summary>
	/// Everything the game prints through EngineHost.Print lands here along with the host's own
	/// lines; Run hands it back and clears it, so no text carries over between commands.
	/// </summary>
	readonly StringBuilder output = new StringBuilder();

	/// <summary>Starts the server stand-in and the boot scene; dataDir overrides GAME_DATA_DIR.</summary>
	public GameHost(string dataDir = null)
	{
		if (dataDir != null)
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Server = new GameServer.Server();
		// Start's return value becomes the address the game reads from GAME_API_URL; it has to be
		// in place before the boot scene loads below.
		Environment.SetEnvironmentVariable("GAME_API_URL", Server.Start());
		// The hooks are installed before Reset and the first scene load, so the boot scene is
		// already built through Scenes.
		EngineHost.Print = s => output.AppendLine(s);
		EngineHost.SceneBuilder = Scenes.Build;
		EngineHost.SceneExists = Scenes.Exists;
		EngineHost.PrefabExists = Scenes.PrefabExists;
		EngineHost.PrefabBuilder = Scenes.Prefab;
		EngineHost.Reset();
		Application.LoadLevel(Scenes.Boot);
		// One second for the boot scene to run; this calls EngineHost.Wait directly, so unlike the
		// wait command the server's clock does not move.
		EngineHost.Wait(1f);
	}

	public void Stop() { Server.Stop(); }

	/// <summary>Runs one command line and gives back what it printed and what it changed.</summary>
	public string Run(string line)
	{
		// Runs of spaces collapse: "tap  Play   now" gives tap, Play, now, and Execute joins the
		// rest back as "Play now".
		var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// A blank line prints nothing and skips both snapshots.
		if (words.Length == 0) return "";
		var before = Snapshot();
		// A failing command (a bad number, an unknown key name, a tile with fewer than two
		// coordinates) prints one error line, and the diff still runs, so anything it changed
		// before failing is reported.
		try { Execute(words); }
		catch (Exception e) { output.AppendLine("error: " + e.Message); }
		// show already prints the whole state, so its diff is skipped.
		if (words[0] != "show") Changes(before, Snapshot());
		var text = output.ToString();
		output.Clear();
		return text;
	}

	void Execute(string[] words)
	{
		string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
		switch (words[0])
		{
			case "scene": Application.LoadLevel(arg); EngineHost.Wait(0.5f); break;
			// Invariant culture makes "1.5" parse the same under any machine locale; unlike the
			// other commands this goes through the host's Wait, which also moves the server clock.
			case "wait": Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "frames": EngineHost.Frames(int.Parse(arg)); break;
			case "tap": Tap(arg); EngineHost.Wait(0.5f); break;
			case "swipe": Swipe(arg); EngineHost.Wait(0.5f); break;
			// tile reads its two coordinates as separate words, x first, and ignores any words
			// after them.
			case "tile": TapTile(int.Parse(words[1]), int.Parse(words[2])); EngineHost.Wait(0.5f); break;
			// Key names match ignoring case, so "escape" gives KeyCode.Escape.
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); EngineHost.Wait(0.5f); break;
			case "dialog":
				if (AndroidDialog.Current == null) { output.AppendLine("no dialog is open"); break; }
				// Only "yes" and "no" are answers; anything else, an empty argument included,
				// closes the dialog.
				AndroidDialog.Answer(arg == "yes" ? AndroidDialogResult.YES : arg == "no" ? AndroidDialogResult.NO : AndroidDialogResult.CLOSED);
				EngineHost.Wait(0.5f);
				break;
			case "show": Show(); break;
			// Program's read loop stops on this flag, and Changes prints "quit" after this
			// command.
			case "quit": EngineHost.QuitRequested = true; break;
			default: output.AppendLine("unknown command: " + words[0]); break;
		}
	}

	/// <summary>Game time passes, and the server's clock with it a second at a time (hearts refill, cooldowns end).</summary>
	void Wait(float seconds)
	{
		// Steps of at most a second, server clock first: 2.5 gives steps of 1, 1 and 0.5, so
		// refills and cooldowns come due on the server during the wait. Zero or less makes no
		// step.
		for (float left = seconds; left > 0; left -= 1f)
		{
			Server.Now = Server.Now.AddSeconds(Math.Min(1f, left));
			EngineHost.Wait(Math.Min(1f, left));
		}
	}

	/// <summary>The object of that name, or path Parent/Child, last made first.</summary>
	public static GameObject Find(string name)
	{
		// The last part is the object's name; the parts before it must match its nearest
		// ancestors, walking up, so "Panel/Close" matches a Close whose parent is Panel however
		// deep that Panel sits.
		var parts = name.Split('/');
		GameObject hidden = null;
		foreach (var go in EngineHost.Objects.Reverse())
		{
			// Inactive objects never match, not even as the hidden fallback.
			if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
			var t = go.transform;
			bool match = true;
			for (int i = parts.Length - 2; i >= 0 && match; i--)
			{
				t = t.parent;
				match = t != null && t.name == parts[i];
			}
			// A hidden control (its GameObject stays active) counts only when no visible one matches.
			var control = go.GetComponents<dfControl>().FirstOrDefault();
			if (match && (control == null || control.IsVisible)) return go;
			// Keeps the first hidden match met, which is the latest made, and goes on looking for
			// a visible one.
			if (match && hidden == null) hidden = go;
		}
		return hidden;
	}

	void Tap(string name)
	{
		// Lookup order: object name or path, then visible button or label text, then the
		// immediate-mode GUI buttons.
		var go = Find(name) ?? Labelled(name);
		if (go == null && EngineHost.GuiButtons.Contains(name)) { EngineHost.PressGuiButton(name); return; }
		if (go == null) { output.AppendLine("nothing named " + name); return; }
		var control = go.GetComponent<dfControl>();
		// Controls get a click; anything else gets the mouse-down, mouse-up and click messages in
		// that order, and DontRequireReceiver lets objects without those handlers ignore them.
		if (control != null) { control.DoClick(); return; }
		go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A visible button whose text is name, or the first button beside a label of that text (else the label's parent).</summary>
	static GameObject Labelled(string name)
	{
		GameObject under = null;
		foreach (var go in EngineHost.Objects.Reverse())
		{
			// Only the first dfControl of an active, visible object counts.
			var c = go.activeInHierarchy ? go.GetComponents<dfControl>().FirstOrDefault() : null;
			if (c == null || !c.IsVisible) continue;
			// The text must match exactly, case included.
			if (c is dfButton && ((dfButton)c).Text == name) return go;
			if (c is dfLabel && ((dfLabel)c).Text == name && go.transform.parent != null)
			{
				// GetComponentsInChildren on the label's parent searches the parent itself and
				// everything under it, so the button found need not be a direct sibling.
				var button = go.transform.parent.GetComponentsInChildren<dfButton>().FirstOrDefault();
				if (button != null) return button.gameObject;
				// Else the control the label sits on (a list cell, say), if no button matches.
				if (under == null) under = go.transform.parent.gameObject;
			}
		}
		return under;
	}

	void Swipe(string direction)
	{
		// Any word but the four directions gives KeyCode.None and the usage line below.
		var key = direction == "up" ? KeyCode.UpArrow : direction == "down" ? KeyCode.DownArrow
			: direction == "left" ? KeyCode.LeftArrow : direction == "right" ? KeyCode.RightArrow : KeyCode.None;
		if (key == KeyCode.None) { output.AppendLine("swipe up|down|left|right"); return; }
		// A 200 pixel drag from the screen's centre: press, move a frame later, release after
		// another frame; the wait in Execute then lets the game react. Screen y grows upward, so
		// up is +200.
		var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		var offset = key == KeyCode.UpArrow ? new Vector3(0, 200) : key == KeyCode.DownArrow ? new Vector3(0, -200)
			: key == KeyCode.LeftArrow ? new Vector3(-200, 0) : new Vector3(200, 0);
		EngineHost.SetMouse(true, centre);
		EngineHost.Frame();
		EngineHost.SetMouse(true, centre + offset);
		EngineHost.Frame();
		EngineHost.SetMouse(false, centre + offset);
	}

	void TapTile(int x, int y)
	{
		// Null when the cell is empty; the point is then computed from the grid below.
		var tile = BoardTiles().FirstOrDefault(t => t.x == x && t.y == y);
		var camera = Camera.main;
		if (camera == null) { output.AppendLine("no camera"); return; }
		Vector3 world;
		if (tile != null) world = tile.transform.position;
		else
		{
			// An empty cell: between the tiles' positions on the board's grid.
			var gamePlay = GamePlayObject();
			world = gamePlay == null ? Vector3.zero : CellPosition(gamePlay, x, y);
		}
		// World units per screen pixel for an orthographic camera, whose size is half the visible
		// height: size 5 on a 1000 pixel screen gives 0.01, so a tile 1.2 units right of the
		// camera on a 600 pixel wide screen lands at x 1.2 / 0.01 + 300 = 420.
		float unit = camera.orthographicSize * 2f / Screen.height;
		var c = camera.transform.position;
		var screen = new Vector3((world.x - c.x) / unit + Screen.width / 2f, (world.y - c.y) / unit + Screen.height / 2f, 0);
		// A tap is a press, one frame, then a release at the same point.
		EngineHost.SetMouse(true, screen);
		EngineHost.Frame();
		EngineHost.SetMouse(false, screen);
	}

	static Vector3 CellPosition(GamePlay gamePlay, int x, int y)
	{
		// getPosition is looked up whatever its visibility and whether it is static or not, and is
		// called on the board's actuator when it is an instance method.
		var m = typeof(Actuator).GetMethod("getPosition", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance, null, new[] { typeof(Position) }, null);
		if (m != null) return (Vector3)m.Invoke(m.IsStatic ? null : gamePlay.actuator, new object[] { new Position(x, y) });
		var any = BoardTiles().FirstOrDefault();
		// Without it, the cell is placed from any tile on the board by grid steps, with y flipped
		// so higher rows lie lower: from a tile at (1,1), cell (3,0) is two steps right and one
		// step up.
		return any == null ? Vector3.zero : any.transform.position + new Vector3((x - any.x) * GamePlay.gridSpace, (any.y - y) * GamePlay.gridSpace, 0);
	}

	static GamePlay GamePlayObject()
	{
		// GameObject.Find returns active objects only, so an inactive board counts as none.
		var go = GameObject.Find("GamePlay");
		return go == null ? null : go.GetComponent<GamePlay>();
	}

	static IEnumerable<Tile> BoardTiles()
	{
		var gamePlay = GamePlayObject();
		// Reads the board's private grid field by reflection; with no board or no grid the
		// sequence is empty.
		var grid = gamePlay == null ? null : typeof(GamePlay).GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gamePlay) as Grid;
		if (grid == null) yield break;
		foreach (var tile in grid.cells)
			if (tile != null) yield return tile;
	}

	/// <summary>The board: a row a line, each cell its value (. empty), with a letter for a special tile.</summary>
	public static string Board()
	{
		var gamePlay = GamePlayObject();
		var grid = gamePlay == null ? null : typeof(GamePlay).GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gamePlay) as Grid;
		if (grid == null) return null;
		var sb = new StringBuilder();
		// Cells are indexed [x, y], so dimension 0 is the width and each printed line is one y.
		int w = grid.cells.GetLength(0), h = grid.cells.GetLength(1);
		for (int y = 0; y < h; y++)
		{
			for (int x = 0; x < w; x++)
			{
				var t = grid.cells[x, y];
				// At most one letter, by precedence star, lock, unmovable, unmergable: a locked 8
				// prints "8L".
				string cell = t == null ? "." : t.value.ToString() + (t.IsStar ? "*" : t.IsLock ? "L" : !t.IsMovable ? "#" : !t.IsMergable ? "u" : "");
				// Six characters per cell keep the columns aligned while values stay under six
				// digits.
				sb.Append(cell.PadLeft(6));
			}
			sb.AppendLine();
		}
		// The score is cast to int, dropping any fraction; "moves left" appears only in saga mode,
		// and "(ended)" once the game reports itself terminated.
		sb.AppendLine("score " + (int)gamePlay.score + "  best " + gamePlay.scoreManager.BestScore + "  moves " + GamePlay.moveCount
			+ (GamePlay.mode == CommonConfig.SAGA_MODE ? "  moves left " + GamePlay.moveCountdown : "") + "  time " + GamePlay.countdown.ToString("0.0") + "  mode " + GamePlay.mode
			+ (gamePlay.isGameTerminated() ? "  (ended)" : ""));
		return sb.ToString();
	}

	static string PathOf(Transform t)
	{
		// Root first, joined by "/", the form Find accepts.
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>Each visible control with its text or sprite, by path (also uGUI texts and images with a sprite, and playing sounds).</summary>
	static Dictionary<string, string> Controls()
	{
		var d = new Dictionary<string, string>();
		foreach (var go in EngineHost.Objects)
		{
			if (!go.activeInHierarchy) continue;
			var c = go.GetComponents<dfControl>().FirstOrDefault();
			// uGUI graphics count only on objects without a dfControl, and only the first enabled
			// one.
			var ui = c == null ? go.GetComponents<UnityEngine.UI.Graphic>().FirstOrDefault(g => g.enabled) : null;
			// A hidden dfControl gives no text, so it drops out of the list; a uGUI Image counts
			// only when it has a sprite.
			string text = c != null ? (c.IsVisible ? Describe(c) : null) : ui is UnityEngine.UI.Text ? "\"" + ((UnityEngine.UI.Text)ui).text + "\""
				: ui is UnityEngine.UI.Image && ((UnityEngine.UI.Image)ui).sprite != null ? "image " + ((UnityEngine.UI.Image)ui).sprite.name : null;
			// A text mesh (a rank drawn outside the GUI) shows while it has text, its renderer is on and its control visible.
			var mesh = c == null ? go.GetComponents<TextMesh>().FirstOrDefault() : null;
			var owner = go.transform.parent == null ? null : go.transform.parent.gameObject.GetComponents<dfControl>().FirstOrDefault();
			// A text mesh fills in only when nothing above did, so never on an object that has a
			// dfControl.
			if (text == null && mesh != null && mesh.text != "" && go.GetComponents<Renderer>().All(r => r.enabled) && (owner == null || owner.IsVisible)) text = "\"" + mesh.text + "\"";
			var sound = go.GetComponents<AudioSource>().FirstOrDefault();
			if (text == null && sound != null && sound.isPlaying) text = "sound " + (sound.clip == null ? "" : sound.clip.name) + (sound.mute ? " (muted)" : "");
			if (text == null) continue;
			string key = PathOf(go.transform);
			// Equal paths are told apart by enumeration order: the second becomes "path#2", the
			// third "path#3", so a key can point at a different object when an earlier twin
			// appears or goes.
			for (int i = 2; d.ContainsKey(key); i++) key = PathOf(go.transform) + "#" + i;
			d[key] = text;
		}
		return d;
	}

	static string Describe(dfControl c)
	{
		var label = c as dfLabel;
		if (label != null) return "\"" + label.Text + "\"";
		var button = c as dfButton;
		// Any of not enabled, not interactive or in the Disabled state marks the button
		// "(disabled)".
		if (button != null) return "[" + button.Text + "]" + (button.IsEnabled && button.IsInteractive && button.State != dfButton.ButtonState.Disabled ? "" : " (disabled)");
		var web = c as dfWebSprite;
		if (web != null) return "web " + web.URL;
		var texture = c as dfTextureSprite;
		if (texture != null && texture.Texture != null) return "texture " + texture.Texture.name;
		var sprite = c as dfSprite;
		// "(dark)" when red, green and blue are all zero; alpha is ignored.
		if (sprite != null) return "sprite " + sprite.SpriteName + (sprite.Color.r + sprite.Color.g + sprite.Color.b == 0 ? " (dark)" : "");
		var bar = c as dfProgressBar;
		if (bar != null) return "bar " + bar.Value;
		var rich = c as dfRichTextLabel;
		if (rich != null) return "\"" + rich.Text + "\"";
		// Other control kinds show as their type's name.
		return c.GetType().Name;
	}

	class State { public string Scene, Board; public Dictionary<string, string> Controls; public string Dialog; }

	State Snapshot()
	{
		return new State {
			Scene = Application.loadedLevelName, Board = Board(), Controls = Controls(),
			Dialog = AndroidDialog.Current == null ? null : AndroidDialog.Current.title + ": " + AndroidDialog.Current.message
		};
	}

	void Changes(State before, State after)
	{
		// Changes are reported in a fixed order: scene, board, added and changed controls, removed
		// ones, dialog, quit.
		if (before.Scene != after.Scene) output.AppendLine("scene " + after.Scene);
		// The board text includes the status line, so a new score, move count or time reprints the
		// whole board.
		if (after.Board != null && before.Board != after.Board) output.Append(after.Board);
		foreach (var kv in after.Controls)
		{
			string old;
			// "+" marks a new path, "~" a changed value, and "-" below a path that is gone.
			if (!before.Controls.TryGetValue(kv.Key, out old)) output.AppendLine("+ " + kv.Key + " " + kv.Value);
			else if (old != kv.Value) output.AppendLine("~ " + kv.Key + " " + kv.Value);
		}
		foreach (var key in before.Controls.Keys)
			if (!after.Controls.ContainsKey(key)) output.AppendLine("- " + key);
		// Only a dialog that appears or changes is reported; one that closes prints nothing here.
		if (before.Dialog != after.Dialog && after.Dialog != null) output.AppendLine("dialog " + after.Dialog);
		// Printed after every command once quit has been asked for.
		if (EngineHost.QuitRequested) output.AppendLine("quit");
	}

	void Show()
	{
		output.AppendLine("scene " + Application.loadedLevelName);
		var board = Board();
		if (board != null) output.Append(board);
		foreach (var kv in Controls()) output.AppendLine("  " + kv.Key + " " + kv.Value);
		// Immediate-mode GUI buttons are not objects, so they are listed separately here; Tap
		// presses them by their text.
		foreach (var b in EngineHost.GuiButtons) output.AppendLine("  gui [" + b + "]");
		if (AndroidDialog.Current != null) output.AppendLine("dialog " + AndroidDialog.Current.title + ": " + AndroidDialog.Current.message);
		// What the server stand-in holds for the players signed in (gems spent, items used).
		foreach (var p in Server.Players.Where(p => !p.Npc))
			output.AppendLine("server: player " + p.Id + " " + string.Join(" ", p.Items.Where(kv => kv.Value != 0).Select(kv => kv.Key + " " + kv.Value)));
	}
}
