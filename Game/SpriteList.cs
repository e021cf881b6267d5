/*
 * Holds UISprite references assigned in the inspector as one array.
 */
using UnityEngine;

public class SpriteList : MonoBehaviour
{
	public UISprite[] list;
}
