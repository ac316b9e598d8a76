// Stand-in for TextMesh Pro: the 3D text that the game's scripts set.
namespace TMPro
{
	public class TextMeshPro : UnityEngine.MonoBehaviour
	{
		public string text;
		public bool autoSizeTextContainer;
		public float fontSizeMax, fontSizeMin;
	}
}
