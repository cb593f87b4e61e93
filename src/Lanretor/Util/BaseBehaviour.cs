/*
 * Gives behaviours a Print that logs with the runtime subclass name as a tag, e.g.
 * "[PlayFabMoreGamesManager] ...".
 */
using UnityEngine;

namespace Lanretor.Util
{
    public class BaseBehaviour : MonoBehaviour
    {
        public void Print(string message)
        {
            Debug.Log("[" + GetType().Name + "] " + message);
        }
    }
}
