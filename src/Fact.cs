/*
 * Holds Inspector-set title and description text for an opened and a closed state.
 */
using UnityEngine;

public class Fact : MonoBehaviour
{
	[Header ("Opened")]
	public string TitleOpened;
	public string DescriptionOpened;

	[Header("Closed")]
	[Space(5f)]
	public string TitleClosed;
	public string DescriptionClosed;
}
