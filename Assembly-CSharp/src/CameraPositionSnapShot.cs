/*
 * Saves camera poses into a list and later moves the camera back to one of them.
 * StoreCameraPosition appends _cam's current world position and rotation, and SetCameraPosition
 * copies an entry back by index. Both methods use _cam, so it must be assigned before either is
 * called.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class CameraPosRot
{
    public Vector3 pos;
    
    public Quaternion rot;

    public Transform FollowTransform;

    public string PositionName = string.Empty;

    /// <summary>
    /// Entries built here have no FollowTransform, so they restore their own pos and rot unless one
    /// is assigned later.
    /// </summary>
    public CameraPosRot(Vector3 position, Quaternion rotation)
    {
        pos = position;
        rot = rotation;
    }
}

public class CameraPositionSnapShot : MonoBehaviour
{
    [SerializeField]
    private Transform _cam;

    [SerializeField]
    private List<CameraPosRot> _cameraPositions = new List<CameraPosRot>();

    [ExposedMethodAttribute("SetCameraPosition")]
    public string setCameraPosition = "Set camera position";

    [ExposedMethodAttribute("StoreCameraPosition")]
    public string storeCameraPosition = "Store camera position";

    public void StoreCameraPosition()
    {
        // Vector3 and Quaternion are structs, so the snapshot keeps these values when the camera
        // moves afterwards.
        CameraPosRot newPos = new CameraPosRot(_cam.position, _cam.rotation);
        _cameraPositions.Add(newPos);
    }

    /// <summary>
    /// A set FollowTransform takes priority over the stored pose. Its world position and world
    /// rotation are used. The index must be valid.
    /// </summary>
    public void SetCameraPosition(int positionIndex)
    {
        // Unity's bool conversion also treats a destroyed Transform as unset, so the stored pose
        // is used in that case.
        if (_cameraPositions[positionIndex].FollowTransform)
        {
            _cam.position = _cameraPositions[positionIndex].FollowTransform.position;
            _cam.rotation = _cameraPositions[positionIndex].FollowTransform.rotation;
        }
        else
        {
            _cam.position = _cameraPositions[positionIndex].pos;
            _cam.rotation = _cameraPositions[positionIndex].rot;
        }
    }
}
