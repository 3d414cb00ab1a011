/// <summary>
/// Updated by GestureEngine each time it is updated.
/// </summary>
public interface IGestureListener
{
    void Update();
}
