/*
 * Declares a Unity component with no fields or methods, so attaching it to a GameObject adds no
 * behaviour.
 */
using UnityEngine;

public class LevelSelectionMenu : MonoBehaviour
{
	
}
