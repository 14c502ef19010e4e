/*
 * Drives the memory game from console lines: the constructor builds a fresh scene of named panels,
 * texts and inactive prefabs, wires them into a MemoryController and runs one frame. Main passes
 * each line to Do, which calls a controller method, clicks a card or presses a key and then runs
 * 120 frames, and prints Show's summary of panels, cards, scores and collection. All engine state
 * is global in PlayerLoop, so building another Example starts the scene over.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the scene that MemoryController reads, then plays frames, clicks and keys.
/// </summary>
public class Example {

	/// <summary>
	/// A line equal to one of these names is run as the MemoryController public method of that
	/// name, with no arguments; Invoke wraps what that method throws, so Main prints the inner
	/// exception.
	/// </summary>
	static readonly string[] buttons = { "startGame", "restartGame", "endGame", "pauseGame", "switchSecondPlayerType", "showCollection", "quitGame" };

	public readonly MemoryController controller;
	public readonly GameObject mainMenu, collectionMenu, pauseMenu, inGamePanel, title, shadow, collectionContent;
	public readonly Text modeText, collectionNumber, pauseText, player1Score, player2Score;

	public Example () {
		// Starts from empty engine state, so behaviours of any earlier Example get no more frames.
		PlayerLoop.NewScene();
		GameObject canvas = Add(null, "Canvas");
		mainMenu = Add(canvas, "Main menu");
		collectionMenu = Add(canvas, "Collection", false);
		pauseMenu = Add(canvas, "Pause menu", false);
		inGamePanel = Add(canvas, "In game", false);

		title = Add(mainMenu, "Title");
		shadow = Add(title, "Title shadow");
		shadow.AddComponent<TextShadow>();
		Add(mainMenu, "Start button");
		modeText = AddText(mainMenu, "Mode button", "SINGLE PLAYER");

		Add(collectionMenu, "Back button");
		collectionContent = Add(Add(Add(collectionMenu, "Scroll view"), "Viewport"), "Content");
		Add(collectionMenu, "Title");
		collectionNumber = Add(collectionMenu, "Count").AddComponent<Text>();

		pauseText = AddText(inGamePanel, "Pause button", "Pause");
		player1Score = AddText(inGamePanel, "Player 1 score", "0");
		player2Score = AddText(inGamePanel, "Player 2 score", "0");
		// The holders are hidden, not the texts, so Show tests the text's activeInHierarchy to see
		// whether the score panels are on.
		player1Score.transform.parent.gameObject.SetActive(false);
		player2Score.transform.parent.gameObject.SetActive(false);

		// Prefabs lie under an inactive object, so only their copies run.
		GameObject prefabs = Add(null, "Prefabs", false);
		GameObject cardPrefab = Add(prefabs, "Card");
		cardPrefab.AddComponent<MemoryCard>();
		Add(cardPrefab, "Face").AddComponent<MeshRenderer>();
		GameObject screenshotControllerPrefab = Add(prefabs, "Screenshots");
		screenshotControllerPrefab.AddComponent<ScreenshotController>();

		controller = Add(null, "Memory").AddComponent<MemoryController>();
		controller.cardPrefab = cardPrefab;
		controller.memoryCanvas = canvas;
		controller.screenshotControllerPrefab = screenshotControllerPrefab;
		controller.cardsNumberX = 4;
		controller.cardsNumberY = 3;
		controller.cardSep = 2;
		// Awake and Start run only inside a frame, so every field above is set before this one.
		PlayerLoop.Frames(1);
	}

	static GameObject Add (GameObject parent, string name, bool active = true) {
		GameObject gameObject = new GameObject { name = name };
		gameObject.SetActive(active);
		gameObject.transform.SetParent(parent?.transform);
		return gameObject;
	}

	static Text AddText (GameObject parent, string name, string text) {
		// The Text lies on a child named Text, so its transform.parent is the named holder, which
		// the constructor hides and whose scale Show reads.
		Text component = Add(Add(parent, name), "Text").AddComponent<Text>();
		component.text = text;
		return component;
	}

	/// <summary>
	/// The cards in the order they were dealt.
	/// </summary>
	public MemoryCard[] cards => UnityEngine.Object.FindObjectsOfType<MemoryCard>();

	/// <summary>
	/// Clicks a button, a card ("click N") or presses a key ("key NAME"), then runs two seconds of frames.
	/// </summary>
	public void Do (string line) {
		string[] words = line.Split(' ');
		if (buttons.Contains(line)) {
			typeof(MemoryController).GetMethod(line).Invoke(controller, null);
		} else if (words[0] == "click") {
			// N indexes the active cards as found now; a bad number or index throws.
			PlayerLoop.Click(cards[int.Parse(words[1])].gameObject);
		} else if (words[0] == "key") {
			PlayerLoop.Press(Enum.Parse<KeyCode>(words[1]));
		}
		// 120 frames at the stub's 1/60 s make two seconds, run even for an empty or unknown line.
		PlayerLoop.Frames(120);
	}

	public string Show () {
		string open = string.Join(", ", new[] { mainMenu, collectionMenu, pauseMenu, inGamePanel }.Where(panel => panel.activeSelf).Select(panel => panel.name));
		string screen = "open: " + open + "\nmode: " + modeText.text + "\ncards:";
		MemoryCard[] dealt = cards;
		for (int i = 0; i < dealt.Length; i++) {
			MemoryCard card = dealt[i];
			// Face up means y rotation under 90 degrees: card 3 with cardId 5 prints 3=5 at 0
			// degrees and only 3 at 180; a star marks a found pair.
			screen += " " + i + (card.transform.eulerAngles.y < 90f ? "=" + card.cardId : "") + (card.pairFound ? "*" : "");
		}
		if (inGamePanel.activeSelf && player1Score.gameObject.activeInHierarchy) {
			// The panel scaled above 1 has the turn, so 1.5 against 0.5 prints player 1.
			bool player1Turn = player1Score.transform.parent.localScale.x > 1f;
			screen += "\nscore: player 1 " + player1Score.text + ", player 2 " + player2Score.text + ", turn: player " + (player1Turn ? 1 : 2);
		}
		return screen + "\npause button: " + pauseText.text + "\ncollection: " + collectionNumber.text + ", " + collectionContent.transform.childCount + " images";
	}

	public static void Main () {
		Example example = new Example();
		string line;
		// Ends at the end of input or once Application.Quit has set the quit flag.
		while (!PlayerLoop.quit && (line = Console.ReadLine()) != null) {
			try {
				example.Do(line);
			} catch (Exception e) {
				// As the engine does, an error is logged and the game goes on.
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			Console.WriteLine(example.Show());
		}
	}
}
