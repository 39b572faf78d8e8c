// The player: does the engine's part for the game. It registers a builder for each scene, loads
// level 0, runs frames, and feeds the touches and keys it reads, one command a line, from a file
// named on its command line or from stdin (no file, or "-"):
//   frames N | tap X Y | drag X1 Y1 X2 Y2 [frames] | pinch AX1 AY1 AX2 AY2 BX1 BY1 BX2 BY2 [frames]
//   | key NAME | pause | resume | native METHOD [DATA] (a phone's callback) | quit
// After each command it prints one line of what the screen shows.
// Arguments: [FILE [GPU [MEMORY [WIDTH HEIGHT]]]]: after the input file, the device's graphics device
// name and memory (MB) and the screen's size in pixels (defaults "Stand-in GPU", 2048, 1024 768), set
// before level 0 loads; with a device given it first prints what the game's device filters chose.
// PlayerPrefs are kept between runs in one folder, as on a device (DataFolder).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	const float FrameTime = 1f / 60f;
	// ~/.local/share/hair-salon-player (on Windows under %LOCALAPPDATA%)
	static readonly string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "hair-salon-player");

	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 && args[0] != "-" ? File.OpenText(args[0]) : Console.In;
		Host.Reset(DataFolder);
		if (args.Length > 1)
			Host.SetDevice(DeviceType.Handheld, null, args[1], args.Length > 2 ? int.Parse(args[2]) : SystemInfo.systemMemorySize);
		if (args.Length > 4)
			Host.SetScreen(int.Parse(args[3]), int.Parse(args[4]));
		Scenes.RegisterAll();
		Host.LoadFirstLevel();
		// The intro runs by itself: frames until it hands over to the next level (30 s at most).
		for (int i = 0; i < 30 * 60 && Application.loadedLevel == 0 && !Host.QuitRequested; i++)
			Host.RunFrame(FrameTime);
		if (args.Length > 1)
			Console.WriteLine(Device());
		Console.WriteLine(Summary());

		string line;
		while (!Host.QuitRequested && (line = input.ReadLine()) != null) {
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			if (!Run(words))
				break;
			Console.WriteLine(Summary());
		}
		return 0;
	}

	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	// Runs one command; false ends the loop.
	static bool Run(string[] words)
	{
		switch (words[0]) {
		case "frames":
			Host.RunFrames(int.Parse(words[1]), FrameTime);
			break;
		case "tap":
			Drag(1, Point(words, 1), Point(words, 1));
			break;
		case "drag":
			Drag(words.Length > 5 ? int.Parse(words[5]) : 10, Point(words, 1), Point(words, 3));
			break;
		case "pinch":
			Drag(words.Length > 9 ? int.Parse(words[9]) : 10, Point(words, 1), Point(words, 3), Point(words, 5), Point(words, 7));
			break;
		case "key":
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
			Host.SetKey(key, true);
			Host.RunFrame(FrameTime);
			Host.SetKey(key, false);
			Host.RunFrame(FrameTime);
			break;
		case "pause":
			Host.Pause(true);
			Host.RunFrame(FrameTime);
			break;
		case "resume":
			Host.Pause(false);
			Host.RunFrame(FrameTime);
			break;
		case "native":
			MelreDor.Native.SendCallback(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
			Host.RunFrame(FrameTime);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("unknown command: " + string.Join(" ", words));
			break;
		}
		return true;
	}

	static Vector2 Point(string[] words, int at) => new Vector2(Number(words[at]), Number(words[at + 1]));

	// Fingers down at their start points (from, to pairs), moved to their ends over the given
	// frames, lifted there.
	static void Drag(int frames, params Vector2[] path)
	{
		int fingers = path.Length / 2;
		Touch[] touches = new Touch[fingers];
		for (int i = 0; i <= frames + 1; i++) {
			for (int finger = 0; finger < fingers; finger++) {
				Vector2 position = Vector2.Lerp(path[2 * finger], path[2 * finger + 1], Mathf.Clamp01((float)i / frames));
				TouchPhase phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
				touches[finger] = new Touch { fingerId = finger, position = position, deltaPosition = i == 0 ? Vector2.zero : position - touches[finger].position, phase = phase };
			}
			Host.SetTouches(touches);
			Host.RunFrame(FrameTime);
		}
		Host.SetTouches();
		Host.RunFrame(FrameTime);
	}

	// What the screen shows: the level (and the sound's volume while faded by a web view), and in the
	// salon the station, the tool and the hair.
	public static string Summary()
	{
		string text = "level " + Application.loadedLevel;
		if (AudioListener.volume < 1f)
			text += string.Format(CultureInfo.InvariantCulture, " | sound {0:0.00}", Mathf.Clamp01(AudioListener.volume));
		Game game = RootBehaviour<Game>.Instance;
		if (game == null || game.stationManager == null)
			return text;
		Station station = game.stationManager.station;
		Tool tool = game.toolManager.selectedTool;
		text += " | station " + (station != null ? station.type.ToString() : "none") + " | tool " + (tool != null ? tool.type.ToString() : "none");
		if (game.photoGUI != null && game.photoGUI.presentingPhoto)
			text += " | photo shown";
		Character character = game.characterManager.characterInstance;
		if (character == null || character.characterHairs.hairs == null)
			return text;
		if (character.characterAccessories.accessories != null)
			text += " | accessories " + character.characterAccessories.accessoriesCount;
		if (character.characterClothes != null && character.characterClothes.GetCloth() != null)
			text += " | cloth " + character.characterClothes.GetCloth().clothType;
		Hair[] hairs = character.characterHairs.hairs.Where(hair => hair != null).ToArray();
		if (hairs.Length == 0)
			return text + " | hair 0 strands";
		// The first head strand's colour as drawn, halfway along it.
		CustomLineRenderer line = hairs.First(hair => hair.locationType == HairLocationType.HeadHair).customLineRenderer;
		return text + string.Format(CultureInfo.InvariantCulture, " | hair {0} strands, length {1:0.00}, shaved {2}, wet {3:0.00}, painted {4}, colour {5}",
			hairs.Length, hairs.Sum(hair => hair.length), hairs.Count(hair => hair.isShaved), hairs.Average(hair => hair.wetFactor),
			hairs.Count(hair => hair.isPainted), Hex(line.hairRenderer.colors[line.indexOffset + line.vertexCount / 2 * 2]));
	}

	// The device given and what the game's device filters chose for it.
	static string Device()
	{
		HS3LockFilterManager filters = HS3LockFilterManager.Instance;
		return string.Format("device {0}, {1} MB, screen {2}x{3} | hair material {4}, antialiasing {5}, sync loading {6}, Adreno problems {7}, Tegra problems {8}",
			SystemInfo.graphicsDeviceName, SystemInfo.systemMemorySize, Screen.width, Screen.height, filters.finalHairMaterial.name,
			filters.finalAntialiasing, filters.loadLevelSynchronously, filters.hasAdrenoProblems, filters.hasTegraProblems);
	}

	static string Hex(Color32 c)
	{
		return string.Format("#{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
	}
}
