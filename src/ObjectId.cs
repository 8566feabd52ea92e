/*
 * Gives each instance a random GUID string as its default Id.
 */
using UnityEngine;
using System;

public class ObjectId : MonoBehaviour
{
	public string Id = Guid.NewGuid().ToString();
}
