using UnityEngine;

/// <summary>
/// One person playing: owns the input component their input is read through.
/// </summary>
public class GameUser
{
    private UserInputInterface _input;

    /// <summary>
    /// Created on first use on an object of its own, kept across level loads, and created again
    /// once that object has been destroyed.
    /// </summary>
    public UserInputInterface Input
    {
        get
        {
            if (_input == null)
            {
                var go = new GameObject("UserInput");
                Object.DontDestroyOnLoad(go);
                _input = go.AddComponent<UserInputInterface>();
            }
            return _input;
        }
    }
}
