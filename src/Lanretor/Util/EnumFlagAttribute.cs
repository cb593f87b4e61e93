using UnityEngine;

namespace Lanretor.Util
{
    /// <summary>
    /// Marks a [Flags] enum field so the inspector lets several values be picked at once.
    /// </summary>
    public class EnumFlagAttribute : PropertyAttribute
    {
    }
}
