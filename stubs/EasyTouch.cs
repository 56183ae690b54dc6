// Stand-in for Easy Touch's gesture: pickObject is the object under the finger.
using UnityEngine;

public class Gesture {
	public GameObject pickObject;
}
