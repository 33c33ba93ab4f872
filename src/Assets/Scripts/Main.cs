/*
 * Defines an empty MonoBehaviour; Unity can attach it to GameObjects, but it runs no code.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
}
