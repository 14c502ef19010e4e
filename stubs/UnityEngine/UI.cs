// A plain stand-in for the Unity engine's UI: the text and image components that the game fills.
namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Image : Component {
		public Sprite sprite;
	}
}
