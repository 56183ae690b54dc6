// Stand-in for Easy Font's text mesh: Text is the string the label shows; nothing is drawn.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour {
	public string Text;
}
