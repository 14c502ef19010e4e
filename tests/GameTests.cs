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
		Application.persistentDataPath = dataPath;
		game = new Example();
	}

	public void Dispose () {
		Directory.Delete(dataPath, true);
	}

	MemoryCard Card (int id, int which = 0) {
		return game.cards.Where(card => card.cardId == id).ElementAt(which);
	}

	void Click (MemoryCard card) {
		game.Do("click " + Array.IndexOf(game.cards, card));
	}

	static bool FaceUp (MemoryCard card) {
		return card.transform.eulerAngles.y < 90f;
	}

	MemoryCard[] FaceUpCards => game.cards.Where(FaceUp).ToArray();

	[Fact]
	public void SinglePlayerDealsPairsFindsThemAndEnds () {
		game.Do("startGame");
		Assert.Equal(12, game.cards.Length);
		Assert.All(game.cards, card => Assert.Contains(card.transform.position.x, new[] { -15f, -5f, 5f, 15f }));
		Assert.All(game.cards, card => Assert.Contains(card.transform.position.y, new[] { -10f, 0f, 10f }));
		Assert.All(game.cards.GroupBy(card => card.cardId), pair => Assert.Equal(2, pair.Count()));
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
		Click(Card(3));
		Assert.Equal(new[] { Card(0), Card(0, 1) }, FaceUpCards);

		for (byte id = 1; id < 6; id++) {
			Click(Card(id));
			Click(Card(id, 1));
		}
		Assert.Equal("Quit", game.pauseText.text);
		PlayerLoop.Click(Card(0).gameObject);
		PlayerLoop.Frames(30);
		Assert.Contains(game.cards, card => card.transform.eulerAngles.z != 0f);
		game.Do("pauseGame");
		Assert.True(game.mainMenu.activeSelf);
		Assert.Empty(game.cards);
	}

	[Fact]
	public void F3SavesAScreenshotPerDevice () {
		(int, int) before = (UnityEngine.Screen.width, UnityEngine.Screen.height);
		game.Do("key F3");
		string[] files = Directory.GetFiles(Path.Combine(dataPath, "screenshots"));
		Assert.Equal(6, files.Length);
		foreach (string file in files) {
			byte[] png = File.ReadAllBytes(file);
			int width = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16));
			int height = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20));
			Assert.StartsWith(width + "x" + height + " ", Path.GetFileName(file));
		}
		Assert.Contains(files, file => Path.GetFileName(file).StartsWith("2732x2048 12,9 iPad "));
		Assert.Equal(before, (UnityEngine.Screen.width, UnityEngine.Screen.height));
	}
}
