/*
 * UI holder linking a PolaroidPicture to text, image and frame fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class PicView : MonoBehaviour {
	public Text text;
	public Image image;
	public Image frame;
	public PolaroidPicture picData;

	void Start () {
	}
}
