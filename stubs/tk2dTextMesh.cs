// Stand-in for 2D Toolkit's text mesh (2D Toolkit is not here): keeps the text and its look;
// nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Color color2 = Color.white;
	public Vector3 scale = Vector3.one;

	/// <summary>Would rebuild the mesh; there is none here.</summary>
	public void Commit()
	{
	}
}
