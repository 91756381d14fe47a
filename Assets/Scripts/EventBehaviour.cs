/*
 * A base for components whose methods ClientBehaviour binds by name as message handlers.
 */
using UnityEngine;

public abstract class EventBehaviour : MonoBehaviour
{
	protected EventBehaviour ()
	{

	}
}
