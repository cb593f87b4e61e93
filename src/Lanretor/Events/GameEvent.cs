/*
 * Declares an empty event class with no members or behavior.
 */
using UnityEngine;

namespace Lanretor.Events
{
	public class GameEvent
	{
	}
}
