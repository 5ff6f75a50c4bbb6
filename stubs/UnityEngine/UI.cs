// A plain stand-in for Unity's UI, EventSystems and SceneManagement: only what the game's scripts call.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public Color color = new Color (1, 1, 1, 1);
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick (PointerEventData eventData);
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Takes effect at the start of the next frame, as in Unity.
		public static void LoadScene (string sceneName)
		{
			Engine.pendingScene = sceneName;
		}
	}
}
