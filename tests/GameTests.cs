/*
 * Plays the game end to end through Example, each test from a new scene and with its own temporary
 * folder as persistentDataPath, so the collection file and screenshots start empty. Most actions
 * go through Do, which adds 120 frames, while a few call PlayerLoop directly to act between frames
 * or run a set number of them. Cards are picked by cardId and by which of the two, so no test
 * depends on where cards are dealt.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is global, as Unity's is: one test at a time, each from a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable {

	readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
	Example game;

	public GameTests () {
		// Set before the scene is built so that even its first frame uses this folder.
		Application.persistentDataPath = dataPath;
		game = new Example();
	}

	public void Dispose () {
		Directory.Delete(dataPath, true);
	}

	MemoryCard Card (int id, int which = 0) {
		// which is 0 or 1 for the two cards of a pair, in FindObjectsOfType order; ElementAt
		// throws if that card is not there.
		return game.cards.Where(card => card.cardId == id).ElementAt(which);
	}

	void Click (MemoryCard card) {
		game.Do("click " + Array.IndexOf(game.cards, card));
	}

	static bool FaceUp (MemoryCard card) {
		return card.transform.eulerAngles.y < 90f;
	}

	/// <summary>
	/// Presses the mode button until it reads mode, at most once round, then starts.
	/// </summary>
	void StartAgainst (string mode) {
		for (int i = 0; i < 5 && game.modeText.text != mode; i++) {
			game.Do("switchSecondPlayerType");
		}
		Assert.Equal(mode, game.modeText.text);
		game.Do("startGame");
	}

	MemoryCard[] FaceUpCards => game.cards.Where(FaceUp).ToArray();

	[Fact]
	public void SinglePlayerDealsPairsFindsThemAndEnds () {
		game.Do("startGame");
		Assert.Equal(12, game.cards.Length);
		// The 4 by 3 grid is expected centred on the origin with centres 10 apart.
		Assert.All(game.cards, card => Assert.Contains(card.transform.position.x, new[] { -15f, -5f, 5f, 15f }));
		Assert.All(game.cards, card => Assert.Contains(card.transform.position.y, new[] { -10f, 0f, 10f }));
		Assert.All(game.cards.GroupBy(card => card.cardId), pair => Assert.Equal(2, pair.Count()));
		// Six distinct id and request pairs plus six file names mean each pair shares one request
		// and the pairs all differ in image.
		Assert.Equal(6, game.cards.Select(card => (card.cardId, card.memoryRequest)).Distinct().Count());
		Assert.Equal(6, game.cards.Select(card => card.memoryRequest.fileName).Distinct().Count());

		Click(Card(0));
		Click(Card(0, 1));
		Assert.True(Card(0).pairFound && FaceUp(Card(0)) && FaceUp(Card(0, 1)));
		Assert.Equal(4f, Card(0).transform.localScale.x);
		Click(Card(1));
		Assert.Equal(1f, Card(0).transform.localScale.x);
		Click(Card(2));
		Assert.Equal(4, FaceUpCards.Length);
		// After a mismatch the next click only turns the two back down; Card(3) stays down,
		// leaving just the found pair.
		Click(Card(3));
		Assert.Equal(new[] { Card(0), Card(0, 1) }, FaceUpCards);

		for (byte id = 1; id < 6; id++) {
			Click(Card(id));
			Click(Card(id, 1));
		}
		Assert.Equal("Quit", game.pauseText.text);
		// A click after the win, with only 30 frames, is expected to leave some card rotated about
		// z.
		PlayerLoop.Click(Card(0).gameObject);
		PlayerLoop.Frames(30);
		Assert.Contains(game.cards, card => card.transform.eulerAngles.z != 0f);
		game.Do("pauseGame");
		Assert.True(game.mainMenu.activeSelf);
		Assert.Empty(game.cards);

		// With no canvas, Start deals at once; 9 pairs and 8 images leave one pair without an image.
		PlayerLoop.NewScene();
		MemoryController bare = new GameObject().AddComponent<MemoryController>();
		(bare.cardPrefab, bare.screenshotControllerPrefab) = (game.controller.cardPrefab, game.controller.screenshotControllerPrefab);
		(bare.cardsNumberX, bare.cardsNumberY) = (6, 3);
		game.Do("key Escape");
		Assert.All(game.cards, card => Assert.Equal(card.cardId == 8, card.memoryRequest == null));
		for (byte id = 0; id < 9; id++) {
			Click(Card(id));
			Click(Card(id, 1));
		}
		Assert.All(game.cards, card => Assert.True(card.pairFound));
		Assert.Equal(8, File.ReadAllLines(Path.Combine(dataPath, "collection.txt")).Length);
	}

	[Fact]
	public void ComputerTakesASeenPairThenPrefersUnseenCards () {
		StartAgainst("VS CPU HARD");
		MemoryCard[] seen = { Card(0), Card(1), Card(2), Card(3) };
		// Both cards of id 5 are marked seen, and the HARD computer is expected to take that pair
		// on its turn.
		Card(2).wasVisible = Card(3).wasVisible = Card(5).wasVisible = Card(5, 1).wasVisible = true;
		Click(Card(0));
		Click(Card(1));
		Assert.Equal(2, FaceUpCards.Length);
		Click(Card(0));
		Assert.Equal(new[] { Card(5), Card(5, 1) }, FaceUpCards);
		Assert.True(Card(5).pairFound);
		Assert.Equal("1", game.player2Score.text);
		// The computer's pair scores for player 2 but leaves the collection at 0 of 8.
		Assert.Equal("0 / 8", game.collectionNumber.text);

		Click(Card(0));
		Assert.Equal(4, FaceUpCards.Length);
		// The player's click is expected to do nothing on the computer's turn, and its next two
		// cards to avoid the four seen.
		Assert.Empty(FaceUpCards.Intersect(seen));
	}

	[Fact]
	public void TwoPlayersScoreAndHandOverTheTurn () {
		StartAgainst("TWO PLAYERS");
		Transform player1 = game.player1Score.transform.parent, player2 = game.player2Score.transform.parent;
		Assert.Equal((1.5f, 1f, 0.5f, 0.5f), (player1.localScale.x, game.player1Score.color.a, player2.localScale.x, game.player2Score.color.a));
		Click(Card(0));
		Click(Card(0, 1));
		Assert.Equal(("1", 1.5f), (game.player1Score.text, player1.localScale.x));
		Click(Card(1));
		Click(Card(2));
		Assert.Equal((0.5f, 0.5f, 1.5f, 1f), (player1.localScale.x, game.player1Score.color.a, player2.localScale.x, game.player2Score.color.a));
		Click(Card(3));
		// The first click after the mismatch only turns it down, so Card(3) comes up on the
		// second.
		Click(Card(3));
		Click(Card(3, 1));
		Assert.Equal(("1", "1", 1.5f), (game.player1Score.text, game.player2Score.text, player2.localScale.x));
		Assert.Equal("2 / 8", game.collectionNumber.text);
	}

	[Fact]
	public void ModeButtonCyclesOpponentsAndScorePanels () {
		foreach (string mode in new[] { "VS CPU EASY", "VS CPU NORMAL", "VS CPU HARD", "TWO PLAYERS", "SINGLE PLAYER" }) {
			game.Do("switchSecondPlayerType");
			Assert.Equal(mode, game.modeText.text);
			Assert.Equal(mode != "SINGLE PLAYER", game.player1Score.transform.parent.gameObject.activeSelf);
			Assert.Equal(mode != "SINGLE PLAYER", game.player2Score.transform.parent.gameObject.activeSelf);
		}
	}

	[Fact]
	public void PauseRestartAndEnd () {
		StartAgainst("VS CPU EASY");
		game.Do("pauseGame");
		Assert.True(game.pauseMenu.activeSelf);
		// While paused the pause button's holder is hidden and a card click turns nothing up.
		Assert.False(game.pauseText.transform.parent.gameObject.activeSelf);
		Click(Card(0));
		Assert.Empty(FaceUpCards);
		game.Do("pauseGame");
		Assert.False(game.pauseMenu.activeSelf);
		Click(Card(0));
		Click(Card(0, 1));
		Assert.Equal("1", game.player1Score.text);

		game.Do("restartGame");
		Assert.Equal(12, game.cards.Length);
		Assert.Empty(FaceUpCards);
		Assert.Equal("0", game.player1Score.text);

		game.Do("key Escape");
		Assert.True(game.pauseMenu.activeSelf);
		game.Do("key Escape");
		Assert.True(game.mainMenu.activeSelf);
		Assert.False(game.inGamePanel.activeSelf || game.pauseMenu.activeSelf);
		Assert.Empty(game.cards);
	}

	[Fact]
	public void ComputerWaitsInPause () {
		StartAgainst("VS CPU EASY");
		Click(Card(0));
		Click(Card(1));
		// Sent with no frames, this click turns the mismatch down and hands over the turn just
		// before pausing; the computer's two cards appear only after resuming.
		PlayerLoop.Click(Card(2).gameObject);
		game.Do("pauseGame");
		Assert.Empty(FaceUpCards);
		game.Do("pauseGame");
		Assert.Equal(2, FaceUpCards.Length);
	}

	[Fact]
	public void RefusedClicks () {
		game.controller.startGame();
		PlayerLoop.Frames(1);
		// Only one frame after startGame, this click is expected to be ignored even with 120
		// frames after it.
		PlayerLoop.Click(Card(0).gameObject);
		PlayerLoop.Frames(120);
		Assert.Empty(FaceUpCards);

		// A click on a card already up or in a found pair changes nothing: of these seven clicks
		// only three turn a card up.
		PlayerLoop.Click(Card(0).gameObject);
		PlayerLoop.Frames(5);
		Click(Card(0));
		Click(Card(0));
		Assert.Equal(new[] { Card(0) }, FaceUpCards);
		Click(Card(0, 1));
		Click(Card(0, 1));
		Click(Card(0));
		Click(Card(1));
		Assert.Equal(new[] { Card(0), Card(0, 1), Card(1) }, FaceUpCards.OrderBy(card => card.cardId));
	}

	[Fact]
	public void CollectionKeepsWhatPeopleFindAcrossStarts () {
		game.Do("startGame");
		Click(Card(0));
		Click(Card(0, 1));
		string image = Card(0).memoryRequest.fileName;
		// Finding a pair writes its image to collection.txt at once and adds it to the collection
		// view.
		Assert.Equal(new[] { image }, File.ReadAllLines(Path.Combine(dataPath, "collection.txt")));
		Assert.Equal(("1 / 8", 1), (game.collectionNumber.text, game.collectionContent.transform.childCount));

		game = new Example();
		Assert.Equal("1 / 8", game.collectionNumber.text);
		game.Do("showCollection");
		Assert.True(game.collectionMenu.activeSelf && !game.mainMenu.activeSelf);
		Assert.Equal(1, game.collectionContent.transform.childCount);
		game.Do("key Escape");
		Assert.True(game.mainMenu.activeSelf && !game.collectionMenu.activeSelf);

		game.Do("startGame");
		for (byte id = 0; id < 6; id++) {
			Click(Card(id));
			Click(Card(id, 1));
		}
		string[] lines = File.ReadAllLines(Path.Combine(dataPath, "collection.txt"));
		Assert.Equal(lines.Distinct(), lines);
		Assert.Contains(image, lines);
		Assert.Equal(lines.Length + " / 8", game.collectionNumber.text);
	}

	[Fact]
	public void F3SavesAScreenshotPerDevice () {
		(int, int) before = (UnityEngine.Screen.width, UnityEngine.Screen.height);
		// F3 is expected to write six PNGs, each named after the width and height in its own
		// header, and to leave the screen size as it was.
		game.Do("key F3");
		string[] files = Directory.GetFiles(Path.Combine(dataPath, "screenshots"));
		Assert.Equal(6, files.Length);
		foreach (string file in files) {
			byte[] png = File.ReadAllBytes(file);
			// Offsets 16 and 20 hold the IHDR width and height, after the 8-byte signature and the
			// chunk's length and type.
			int width = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16));
			int height = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20));
			Assert.StartsWith(width + "x" + height + " ", Path.GetFileName(file));
		}
		Assert.Contains(files, file => Path.GetFileName(file).StartsWith("2732x2048 12,9 iPad "));
		Assert.Equal(before, (UnityEngine.Screen.width, UnityEngine.Screen.height));
	}

	[Fact]
	public void TextShadowStaysUnderItsParent () {
		game.title.transform.position = new Vector3(1f, 2f, 3f);
		game.Do("");
		Assert.Equal(new Vector3(1f, 1.9f, 3f), game.shadow.transform.position);
	}

	[Fact]
	public void SkyBlendsBetweenItsColoursAndTurns () {
		Color[] palette = { new Color(0.080f, 0.300f, 0.280f, 1f), new Color(0.080f, 0.300f, 0.340f, 1f), new Color(0.280f, 0.300f, 0.080f, 1f),
			new Color(0.080f, 0.300f, 0.080f, 1f), new Color(0.300f, 0.080f, 0.080f, 1f), new Color(0.440f, 0.080f, 0.300f, 1f) };
		Func<Color, Color, bool> near = (a, b) => Math.Abs(a.r - b.r) + Math.Abs(a.g - b.g) + Math.Abs(a.b - b.b) < 0.01f;
		Color from = RenderSettings.skybox.GetColor("_Tint");
		// 300 frames are 5 s at 1/60 s: the tint is expected halfway from one palette colour to
		// the next after 300 frames and on it after 600.
		PlayerLoop.Frames(300);
		Color half = RenderSettings.skybox.GetColor("_Tint");
		PlayerLoop.Frames(300);
		Color to = RenderSettings.skybox.GetColor("_Tint");
		Assert.Contains(from, palette);
		Assert.Contains(palette, colour => near(colour, to));
		Assert.True(near(Color.Lerp(from, to, 0.5f), half));
		PlayerLoop.Frames(600);
		Assert.Contains(palette, colour => near(colour, RenderSettings.skybox.GetColor("_Tint")));
		Assert.Equal(Time.time, RenderSettings.skybox.GetFloat("_Rotation"));
	}

	[Fact]
	public void QuitButtonAndEscapeOnTheMainMenuEndTheProgram () {
		game.Do("key Escape");
		Assert.True(PlayerLoop.quit);
		// The new Example clears the quit flag through NewScene, so the button is tested on its
		// own.
		game = new Example();
		game.Do("quitGame");
		Assert.True(PlayerLoop.quit);
	}
}
