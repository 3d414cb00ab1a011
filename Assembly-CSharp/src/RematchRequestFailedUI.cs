/*
 * Shows a rematch failure message, and destroys its whole root object when OK is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RematchRequestFailedUI : MonoBehaviour
{
    [SerializeField] Text messageText = null;

    public void Initialize(string message)
    {
        messageText.text = message;
    }

    public void OnOkPressed()
    {
        Destroy(transform.root.gameObject);
    }
}
