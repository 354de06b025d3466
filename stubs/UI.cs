// Stand-in for Unity's UI packages (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.SceneManagement)
// and TextMesh Pro (TMPro): plain components. UI clicks come from the host as UI events, not touches.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Button : Behaviour { }
	public class RawImage : Behaviour { }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem();
		public bool IsPointerOverGameObject() => false;
	}
}

namespace UnityEngine.SceneManagement { }

namespace TMPro
{
	public class TextMeshProUGUI : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}
}
