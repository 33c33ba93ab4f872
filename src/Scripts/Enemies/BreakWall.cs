/*
 * Holds only inspector settings: a normal colour, a warning colour and a hit count.
 */
using UnityEngine;

public class BreakWall : MonoBehaviour
{
	public Color wallColor;
	public Color warningWallColor;
	public int hitCount = 2;
}
