using Engine.Properties;
using UnityEngine;
namespace Engine
{
    /// <summary>
    /// Component in the Engine namespace with no behaviour yet.
    /// </summary>
    public class UIView : MonoBehaviour
    {
        public UIView()
        {
        }

        // Use this for initialization
        void Start()
        {
        }
	
        // Update is called once per frame
        void Update()
        {
        }
    }
}
