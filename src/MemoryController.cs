/*
 * Runs the memory game: it builds a shuffled grid of paired cards, tracks the two face-up cards,
 * scores pairs, drives the computer opponent and keeps a persistent collection of matched images.
 * Cards call back through cardTurningStarted, cardTurned and cardTurningFinished as their flips
 * begin and end. checkPair then either zooms a found pair or flags a mismatch, and the next click,
 * via isTurningAllowed, turns the mismatch back or lays the pair down. Textures load
 * asynchronously at Start, and collected ones are shown in a gallery menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public enum PlayerType {
	HUMAN_LOCAL = 0,
	EASY = 2,
	NORMAL = 3,
	HARD = 4,
	NONE = 6
}

/// <summary>
/// Pairs an asynchronous texture load with its resource name and collected flag; createCards gives
/// the same instance to both cards of a pair, so marking it collected covers both.
/// </summary>
public class MemoryRequest {
	public ResourceRequest textureRequest;
	public string fileName;
	public bool isCollected;

	public MemoryRequest (ref ResourceRequest textureRequest, string fileName, bool isCollected) {
		this.textureRequest = textureRequest;
		this.fileName = fileName;
		this.isCollected = isCollected;
	}
}

public class MemoryController : MonoBehaviour {

	public GameObject cardPrefab;
	public GameObject memoryCanvas;
	public int spriteSize = 512;
	public byte cardsNumberX;
	public byte cardsNumberY;
	public byte cardSep;
	public GameObject screenshotControllerPrefab;

	private GameObject memoryMainMenu;
	private GameObject memoryPauseMenu;

	private GameObject memoryCollectionMenu;
	private Transform memoryCollectionContent;
	private Text memoryCollectionNumber;
	private GameObject inGamePanel;
	private GameObject pauseButton;
	private GameObject player1ScoreUI;
	private GameObject player2ScoreUI;

	private Dictionary<PlayerType, string> playerTypeLocalization = new Dictionary<PlayerType, string>();

	private List<MemoryCard> cards = new List<MemoryCard>();
	private Vector3 creationPos = new Vector3(0, -32f, 0);
	private MemoryCard firstTurnedCard;
	private MemoryCard secondTurnedCard;
	/// <summary>
	/// Counts flips started but not yet undone. cardTurned leaves it unchanged, so it stays at 2
	/// while a pair is face up and drops back to 0 as each card of a mismatch finishes turning
	/// back.
	/// </summary>
	private byte cardsCurrentTurning;
	private byte foundCardsNumber;
	private byte cardNumber;
	private List<MemoryCard> unmatchedCards;
	/// <summary>
	/// Set after a mismatch; the next click turns both cards back instead of flipping a new one.
	/// </summary>
	private bool readyToTurnBack;
	private PlayerType secondPlayerType = PlayerType.NONE;
	/// <summary>
	/// Set while a found pair is shown enlarged; cleared only by isTurningAllowed or endGame.
	/// </summary>
	private bool zoomMatchedCards;
	private string collectionFileName = "collection.txt";
	private HashSet<string> collectedCards = new HashSet<string>();
	private List<MemoryRequest> cardTextureRequests = new List<MemoryRequest>();
	private List<ResourceRequest> collectionRequests = new List<ResourceRequest>();
	private byte player1Score;
	private byte player2Score;
	private bool player2Turn = true;
	private List<Color> skyboxColorList = new List<Color>();
	private float skyboxRotationSpeed = 1f;

	void Awake () {
		if (memoryCanvas != null) {
			// Relies on the canvas child order: main menu, collection menu, pause menu, in-game
			// panel.
			memoryMainMenu = memoryCanvas.transform.GetChild (0).gameObject;
			memoryCollectionMenu = memoryCanvas.transform.GetChild (1).gameObject;
			memoryPauseMenu = memoryCanvas.transform.GetChild (2).gameObject;
			inGamePanel = memoryCanvas.transform.GetChild(3).gameObject;
			memoryCollectionContent = memoryCollectionMenu.transform.GetChild (1).GetChild (0).GetChild (0);
			memoryCollectionNumber = memoryCollectionMenu.transform.GetChild (3).GetComponent<Text>();
			pauseButton = inGamePanel.transform.GetChild (0).gameObject;
			player1ScoreUI = inGamePanel.transform.GetChild(1).gameObject;
			player2ScoreUI = inGamePanel.transform.GetChild(2).gameObject;
		} else {
			Debug.Log ("MemoryController: Awake: memoryCanvas not set!");
		}


		localize();

		skyboxColorList.Add (new Color(0.080f, 0.300f, 0.280f, 1.000f));
		skyboxColorList.Add (new Color(0.080f, 0.300f, 0.340f, 1.000f));
		skyboxColorList.Add (new Color(0.280f, 0.300f, 0.080f, 1.000f));
		skyboxColorList.Add (new Color(0.080f, 0.300f, 0.080f, 1.000f));
		skyboxColorList.Add (new Color(0.300f, 0.080f, 0.080f, 1.000f));
		skyboxColorList.Add (new Color(0.440f, 0.080f, 0.300f, 1.000f));

		Instantiate (screenshotControllerPrefab);
	}

	void Start () {
		StartCoroutine(changeSkyboxColor(10f));

		// The collection must be loaded first, because loadTexturesAsync checks each name against
		// it.
		loadCardCollection();
		loadTexturesAsync("card");
		loadTexturesAsync("cardPrivate");

		if (memoryCollectionNumber != null) {
			memoryCollectionNumber.text = collectedCards.Count.ToString() + " / " + cardTextureRequests.Count.ToString();
		}
		// Without a canvas there is no menu to start from, so the board is built at once.
		if (memoryCanvas == null) {
			createCards();
		}
	}

	/// <summary>
	/// Probes the names prefix1, prefix2 and so on, registering each request, and stops at the
	/// first request that is already complete with no asset. Collected names are also queued for
	/// the gallery.
	/// </summary>
	private void loadTexturesAsync(string fileNamePre) {
		uint i = 1;
		while (true) {
			string file = fileNamePre+i++;
			ResourceRequest cardI = Resources.LoadAsync (file);
			if (cardI.progress == 1f && cardI.asset == null) {
				break;
			}
			bool isCollected = collectedCards.Contains(file);
			cardTextureRequests.Add(new MemoryRequest(ref cardI, file, isCollected));
			if (isCollected) {
				collectionRequests.Add(cardI);
			}
		}
	}

	void createCards () {
		List<byte> ids = new List<byte> ();
		List<MemoryRequest> remainingTextureRequests = new List<MemoryRequest>(cardTextureRequests); 
		List<MemoryRequest> cardImages = new List<MemoryRequest>();

		// ids holds each pair id twice, and cardImages holds a randomly chosen, unrepeated texture
		// request twice per id, in the same order.
		cardNumber = (byte) (cardsNumberX * cardsNumberY);
		byte count = (byte) (cardNumber / 2);
		for (byte i = 0; i < count; i++) {
			ids.Add(i);
			ids.Add(i);
			if (remainingTextureRequests.Count > 0) {
				MemoryRequest mri = remainingTextureRequests[Random.Range(0, remainingTextureRequests.Count)];
				remainingTextureRequests.Remove(mri);
				cardImages.Add(mri);
				cardImages.Add(mri);
			}
		}

		// Centres the grid on the origin; with 4 columns, width 8 and separation 1, xStart is
		// -(3*9)/2 = -13.5, giving columns at -13.5, -4.5, 4.5 and 13.5.
		float xStart = -((cardsNumberX-1) * (MemoryCard.width + cardSep)) / 2f;
		float yStart = -((cardsNumberY-1) * (MemoryCard.height + cardSep)) / 2f;
		MemoryCard card = null;
		Vector3 destination = new Vector3 (xStart, yStart, 0f);
		for (byte j = 0; j < cardsNumberY; j++) {
			for (byte i = 0; i < cardsNumberX; i++) {
				// Each card spawns near creationPos with an integer offset of -40 to 39 in x and
				// -20 to 19 in z, then travels to its grid slot.
				Vector3 inCameraPos = creationPos + new Vector3 (Random.Range(0,80) - 40 ,0, Random.Range(0,40) - 20);
				card = Instantiate(cardPrefab, inCameraPos, Quaternion.identity).GetComponent<MemoryCard>();
				card.destination = destination;
				card.memoryController = this;

				// Removing the same random index from ids and cardImages keeps a card's texture
				// matched to its id while both lists are equally long.
				int idsIndex = Random.Range(0, ids.Count);
				byte id = ids[idsIndex];
				ids.RemoveAt(idsIndex);
				card.cardId = id;
				cards.Add(card);
				if (cardImages.Count > idsIndex) {
					card.memoryRequest = cardImages[idsIndex];
					cardImages.RemoveAt(idsIndex);
				} else {
					Debug.Log("createCards: textureRequest is missing (not enough images): cardImages.Count: " + cardImages.Count + ", idIndex: " + idsIndex);
				}

				// Starts at a yaw of 180 so the first flip ends near 0, which MemoryCard reports
				// as a turned card.
				card.transform.eulerAngles = new Vector3(0, 180f, 0f);
				destination += new Vector3((MemoryCard.width + cardSep), 0f, 0f);
			}
			destination = new Vector3(xStart, destination.y + MemoryCard.height + cardSep, destination.z);
		}

		unmatchedCards = new List<MemoryCard> (cards);
	}
	
	void Update () {
		// Escape quits from the main menu, closes the collection, ends the game from the pause
		// menu and pauses otherwise.
		if (Input.GetKeyDown(KeyCode.Escape) && memoryMainMenu != null) {
			if (memoryMainMenu.activeSelf) {
				Application.Quit();
			}else if (memoryCollectionMenu.activeSelf) {
				showCollection();
			}else if (memoryPauseMenu.activeSelf) {
				endGame();
			}else{
				pauseGame();
			}

		}
		if (collectionRequests.Count > 0) {
			// Walks backwards so RemoveAt does not skip entries; each finished load becomes a
			// sprite image in the collection content.
			for (int i = collectionRequests.Count - 1; i >= 0; i--) {
				ResourceRequest mr = collectionRequests[i];
				if (mr.isDone) {
					GameObject newImageGameObject = new GameObject();
					newImageGameObject.name = "CollectionImage";
					Image image = newImageGameObject.AddComponent<Image>();
					image.sprite = Sprite.Create(mr.asset as Texture2D, new Rect(0f, 0f, spriteSize, spriteSize), new Vector2(0.5f, 0.5f), 100);
					newImageGameObject.transform.SetParent (memoryCollectionContent);
					newImageGameObject.transform.localScale = new Vector3(1f, 1f, 1f);
					newImageGameObject.transform.localPosition = new Vector3(newImageGameObject.transform.position.x, newImageGameObject.transform.position.y, 0f);
					collectionRequests.RemoveAt(i);
				}
			}
		}
		makeTurnAI ();
		RenderSettings.skybox.SetFloat ("_Rotation", Time.time * skyboxRotationSpeed);
	}

	/// <summary>
	/// Flips at most one card per call, and only on the computer's turn when no mismatch is
	/// waiting, no pair is zoomed and the game is not paused.
	/// </summary>
	private void makeTurnAI () {
		if (cards.Count > 0 && isTurnOfAI () && !readyToTurnBack && !zoomMatchedCards) {
			if (memoryPauseMenu != null && memoryPauseMenu.activeSelf) {
				return;
			}
			if (secondTurnedCard == null && cardsCurrentTurning < 2 && unmatchedCards.Count > 0) {
				MemoryCard card = null;
				// EASY picks any unmatched card that is not flipping and is not the card already
				// face up.
				if (PlayerType.EASY.Equals(secondPlayerType)) {
					do {
						card = unmatchedCards[Random.Range(0, unmatchedCards.Count)];
					}while(card.isTurning || card.Equals(firstTurnedCard));
				}else{
					// At the start of a turn, HARD always and NORMAL half the time look for two
					// unmatched cards with the same id that have both been seen, and flip both.
					if (cardsCurrentTurning == 0 && firstTurnedCard == null) {
						if (PlayerType.HARD.Equals(secondPlayerType) || Random.Range(0, 2) == 0) {
							for(int i = 0; i < unmatchedCards.Count; i++) {
								MemoryCard cardA = unmatchedCards[i];
								if (cardA.wasVisible) {
									for(int j = i+1; j < unmatchedCards.Count; j++) {
										MemoryCard cardB = unmatchedCards[j];
										if (cardA.cardId == cardB.cardId && cardB.wasVisible) {
											cardTurningStarted();
											cardA.turnAround();
											cardTurningStarted();
											cardB.turnAround();
											return;
										}
									}
								}
							}
						}
					}

					// Otherwise the choice is limited to cards never shown, or to all unmatched
					// cards once every one has been seen.
					List<MemoryCard> remainingCardsToTurn;
					List<MemoryCard> notVisibleCards = new List<MemoryCard>();
					foreach(MemoryCard tmpCard in unmatchedCards) {
						if (!tmpCard.wasVisible) {
							notVisibleCards.Add(tmpCard);
						}
					}
					if (notVisibleCards.Count > 0) {
						remainingCardsToTurn = notVisibleCards;
					}else{
						remainingCardsToTurn = unmatchedCards;
					}

					do {
						card = remainingCardsToTurn[Random.Range(0, remainingCardsToTurn.Count)];
					}while(card.isTurning || card.Equals(firstTurnedCard));
				}
				if (card != null) {
					cardTurningStarted();
					card.turnAround();
				}
			}
		}
	}

	/// <summary>
	/// True only on player two's turn when player two is a computer level.
	/// </summary>
	private bool isTurnOfAI() {
		return player2Turn && (PlayerType.EASY.Equals(secondPlayerType) || PlayerType.NORMAL.Equals(secondPlayerType) || PlayerType.HARD.Equals(secondPlayerType));
	}

	/// <summary>
	/// Picks a random tint, then repeatedly blends to another random one over delayTime seconds; a
	/// non-positive delay becomes 1, so time/delayTime never divides by zero.
	/// </summary>
	IEnumerator changeSkyboxColor(float delayTime) {
		if (delayTime <= 0) {
			delayTime = 1;
		}
		Color currentcolor = skyboxColorList[Random.Range(0, skyboxColorList.Count)];
		RenderSettings.skybox.SetColor("_Tint", currentcolor);
		while (true) {
			Color nextcolor = skyboxColorList[Random.Range(0, skyboxColorList.Count)];
			float time = 0;
			while (time < delayTime) {
				RenderSettings.skybox.SetColor("_Tint", Color.Lerp(currentcolor, nextcolor, time/delayTime));
				yield return null;
				time += Time.deltaTime;
			}
			currentcolor = nextcolor;
		}
	}

	/// <summary>
	/// The first revealed card is remembered; the second triggers the pair check.
	/// </summary>
	public void cardTurned (MemoryCard card) {
		if (firstTurnedCard == null) {
			firstTurnedCard = card;
		}else{
			secondTurnedCard = card;
			checkPair();
		}
	}

	public void cardTurningStarted () {
		cardsCurrentTurning++;
	}

	/// <summary>
	/// Both slots clear only when the last turning card finishes, for example after both cards of a
	/// mismatch are back down.
	/// </summary>
	public void cardTurningFinished () {
		cardsCurrentTurning--;
		if (cardsCurrentTurning == 0) {
			firstTurnedCard = null;
			secondTurnedCard = null;
		}
	}

	private void checkPair () {
		// On a match the pair leaves unmatchedCards and the same player keeps the turn; on a
		// mismatch the turn passes and the cards wait for a click to turn back.
		if (firstTurnedCard.cardId == secondTurnedCard.cardId) {
			firstTurnedCard.pairFound = true;
			secondTurnedCard.pairFound = true;

			unmatchedCards.Remove(firstTurnedCard);
			unmatchedCards.Remove(secondTurnedCard);
			foundCardsNumber += 2;
			if (!PlayerType.NONE.Equals(secondPlayerType)) {
				playerScored();
			}
			// Images join the collection only from a human's match: on player one's turn, or on
			// any turn in two-player and single-player modes.
			if (!player2Turn || PlayerType.HUMAN_LOCAL.Equals(secondPlayerType) || PlayerType.NONE.Equals(secondPlayerType)) {
				if (firstTurnedCard.memoryRequest != null && !firstTurnedCard.memoryRequest.isCollected) {
					firstTurnedCard.memoryRequest.isCollected = true;
					appendToCardCollection (firstTurnedCard.memoryRequest);
				}
			}

			firstTurnedCard.zoomCard();
			secondTurnedCard.zoomCard();
			zoomMatchedCards = true;

			// After the last pair, the end-of-game spins start and the pause button becomes a quit
			// button.
			if (foundCardsNumber == cardNumber) {
				StartCoroutine(startGameFinishRotations());
				if (pauseButton != null) {
					pauseButton.GetComponentInChildren<Text>().text = "Quit";
				}
			}
		}else{
			readyToTurnBack = true;
			nextPlayer();
		}
	}

	/// <summary>
	/// Shuffles all cards, waits until the last zoomed pair has been laid down, then starts each
	/// card's spin 0.1 seconds apart.
	/// </summary>
	IEnumerator startGameFinishRotations() {
		List<MemoryCard> shuffledCards = new List<MemoryCard>();
		List<MemoryCard> tempCards = new List<MemoryCard>(cards);
		while (tempCards.Count > 0) {
			int randomIndex = Random.Range(0, tempCards.Count);
			shuffledCards.Add(tempCards[randomIndex]);
			tempCards.RemoveAt(randomIndex);
		}

		while (zoomMatchedCards) {
			yield return new WaitForSeconds (.1f);
		}

		yield return new WaitForSeconds (.1f);

		foreach (MemoryCard randomCard in shuffledCards) {
			yield return new WaitForSeconds (.1f);
			randomCard.startGameFinishedRotation();
		}
	}

	/// <summary>
	/// Names already collected are ignored. A new name is appended as one line to the collection
	/// file in persistentDataPath, which is created if needed, and its texture is queued for the
	/// gallery.
	/// </summary>
	private void appendToCardCollection (MemoryRequest memoryRequest) {
		string fileName = memoryRequest.fileName;
		if (!collectedCards.Contains (fileName)) {
			collectedCards.Add(fileName);
			collectionRequests.Add(memoryRequest.textureRequest);
			if (memoryCollectionNumber != null) {
				memoryCollectionNumber.text = collectedCards.Count.ToString() + " / " + cardTextureRequests.Count.ToString();
			}

			FileInfo collectionFile = new FileInfo (Application.persistentDataPath + "/" + collectionFileName);
			StreamWriter sw;
			if (collectionFile.Exists) {
				sw = collectionFile.AppendText();
			}else{
				sw = collectionFile.CreateText();
			}
			sw.WriteLine(fileName);
			sw.Close();
		}
	}
	
	/// <summary>
	/// Reads one resource name per line into collectedCards; if the file is missing, the set is
	/// left unchanged.
	/// </summary>
	private void loadCardCollection () {
		FileInfo collectionFile = new FileInfo (Application.persistentDataPath + "/" + collectionFileName);
		if (!collectionFile.Exists) {
			Debug.Log("loadCardCollection: No collection found at " + Application.persistentDataPath + "/" + collectionFileName);
			return;
		} else {
			StreamReader reader = collectionFile.OpenText();
			collectedCards.Clear();
			while (!reader.EndOfStream) {
				string cardFile = reader.ReadLine();
				collectedCards.Add(cardFile);
			}
			reader.Close();
		}
	}

	private void playerScored() {
		if (player2Turn) {
			updatePlayerScoreUI(player2ScoreUI, ++player2Score);
		}else{
			updatePlayerScoreUI(player1ScoreUI, ++player1Score);
		}
	}

	private void updatePlayerScoreUI(GameObject scoreUI, byte score) {
		Text text = scoreUI.GetComponentInChildren<Text>();
		text.text = string.Empty + score;
	}

	/// <summary>
	/// Single-player mode still toggles the flag but shows no turn highlight.
	/// </summary>
	private void nextPlayer() {
		player2Turn = !player2Turn;
		if (PlayerType.NONE.Equals(secondPlayerType)) {
			return;
		}
		updatePlayerScoreUITurn(player1ScoreUI, !player2Turn);
		updatePlayerScoreUITurn(player2ScoreUI, player2Turn);
	}

	/// <summary>
	/// The active player's score is drawn at 1.5 scale and full opacity, the other at 0.5 scale and
	/// half opacity.
	/// </summary>
	private void updatePlayerScoreUITurn(GameObject scoreUI, bool myTurn) {
		Transform transform = scoreUI.GetComponent<Transform>();
		float scale = myTurn ? 1.5f : 0.5f;
		transform.localScale = new Vector3(scale, scale, 1f);
		Text text = scoreUI.GetComponentInChildren<Text>();
		Color color = text.color;
		color.a = myTurn ? 1f : 0.5f;
		text.color = color;
	}
	
	/// <summary>
	/// Has side effects. After a mismatch, a click only turns the two cards back and is refused.
	/// After a match, the click first lays the zoomed pair down and resets the turn state, then is
	/// judged normally. It is refused while paused, on the computer's turn, or once two cards are
	/// up or flipping.
	/// </summary>
	public bool isTurningAllowed(MemoryCard card) {
		if (memoryPauseMenu != null && memoryPauseMenu.activeSelf) {
			return false;
		}
		if (readyToTurnBack) {
			readyToTurnBack = false;
			firstTurnedCard.turnAround();
			secondTurnedCard.turnAround();
			return false;
		}
		if (zoomMatchedCards) {
			firstTurnedCard.layBack();
			secondTurnedCard.layBack();
			zoomMatchedCards = false;
			firstTurnedCard = null;
			secondTurnedCard = null;
			// Resetting to 0 balances the two flips of the matched pair, which never turn back.
			cardsCurrentTurning = 0;
		}
		if (isTurnOfAI()) {
			return false;
		}
		return !card.isTurning && !card.Equals(firstTurnedCard) && secondTurnedCard == null && cardsCurrentTurning < 2;
	}

	public void startGame () {
		if (memoryMainMenu != null) {
			memoryMainMenu.SetActive(false);
		}
		if (inGamePanel != null) {
			inGamePanel.SetActive(true);
		}
		createCards();
		// endGame and the field's initial value leave player2Turn true, so this call gives player
		// one the first turn.
		nextPlayer();
	}

	public void restartGame () {
		endGame();
		startGame();
	}

	/// <summary>
	/// Sends every card away to be destroyed on arrival, resets all turn and score state, and
	/// returns to the main menu.
	/// </summary>
	public void endGame () {
		foreach (MemoryCard memoryCard in cards) {
			memoryCard.kill();
		}
		cards.Clear();
		unmatchedCards.Clear();
		firstTurnedCard = null;
		secondTurnedCard = null;
		cardsCurrentTurning = 0;
		foundCardsNumber = 0;
		readyToTurnBack = false;
		zoomMatchedCards = false;
		player1Score = 0;
		player2Score = 0;
		updatePlayerScoreUI(player1ScoreUI, 0);
		updatePlayerScoreUI(player2ScoreUI, 0);
		player2Turn = true;
		if (memoryPauseMenu != null) {
			memoryPauseMenu.SetActive(false);
		}
		if (inGamePanel != null) {
			pauseButton.SetActive(true);
			inGamePanel.SetActive(false);
		}
		if (memoryMainMenu != null) {
			memoryMainMenu.SetActive(true);
		}
	}

	public void pauseGame () {
		// Once all pairs are found and the pause menu is closed, the button acts as quit: its
		// label returns to Pause and the game ends.
		if (foundCardsNumber == cardNumber && !memoryPauseMenu.activeSelf) {
			pauseButton.GetComponentInChildren<Text>().text = "Pause";
			endGame ();
			return;
		}

		memoryPauseMenu.SetActive(!memoryPauseMenu.activeSelf);
		pauseButton.SetActive(!memoryPauseMenu.activeSelf);
	}

	public void localize () {
		playerTypeLocalization.Clear();
		playerTypeLocalization.Add(PlayerType.NONE, "SINGLE PLAYER");
		playerTypeLocalization.Add(PlayerType.EASY, "VS CPU EASY");
		playerTypeLocalization.Add(PlayerType.NORMAL, "VS CPU NORMAL");
		playerTypeLocalization.Add(PlayerType.HARD, "VS CPU HARD");
		playerTypeLocalization.Add(PlayerType.HUMAN_LOCAL, "TWO PLAYERS");
	}

	/// <summary>
	/// Cycles NONE, EASY, NORMAL, HARD, HUMAN_LOCAL and back to NONE, then updates the mode label;
	/// score panels show only in two-player modes.
	/// </summary>
	public void switchSecondPlayerType () {
		switch (secondPlayerType) {
		case PlayerType.NONE:
			secondPlayerType = PlayerType.EASY;
			break;
		case PlayerType.EASY:
			secondPlayerType = PlayerType.NORMAL;
			break;
		case PlayerType.NORMAL:
			secondPlayerType = PlayerType.HARD;
			break;
		case PlayerType.HARD:
			secondPlayerType = PlayerType.HUMAN_LOCAL;
			break;
		default:
			secondPlayerType = PlayerType.NONE;
			break;
		}
		if (memoryMainMenu != null) {
			Text text = memoryMainMenu.transform.GetChild (2).GetComponentInChildren<Text>();
			text.text = playerTypeLocalization[secondPlayerType];
		}

		player1ScoreUI.SetActive (!PlayerType.NONE.Equals (secondPlayerType));
		player2ScoreUI.SetActive (player1ScoreUI.activeSelf);
	}

	public void showCollection () {
		// Swaps the main and collection menus; the main menu takes the collection menu's state
		// from before the toggle.
		memoryMainMenu.SetActive(memoryCollectionMenu.activeSelf);
		memoryCollectionMenu.SetActive(!memoryCollectionMenu.activeSelf);
	}

	public void quitGame () {
		Application.Quit();
	}
	
}
