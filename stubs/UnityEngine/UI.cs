// Stand-in for the Unity engine's uGUI (RectTransform, Canvas, UnityEngine.UI): value holders that draw nothing.
namespace UnityEngine
{
	/// <summary>
	/// Holds UI values only; RectTransform.rect derives from sizeDelta and pivot.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}

	public class Canvas : Behaviour
	{
		public bool overrideSorting { get; set; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}

	public class Button : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}
}
