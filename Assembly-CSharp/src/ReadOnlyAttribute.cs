using UnityEngine;

namespace Edit
{
    /// <summary>
    /// Shows a field in the Inspector without letting it be edited.
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
