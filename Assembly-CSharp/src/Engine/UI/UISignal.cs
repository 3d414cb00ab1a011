/*
 * A MonoBehaviour with no fields or behaviour of its own.
 */
using Engine.Properties;
using UnityEngine;
namespace Engine.UI
{
    public class UISignal : MonoBehaviour
    {
        public UISignal()
        {
        }
    }
}
