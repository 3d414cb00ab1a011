using System.Collections;

/// <summary>
/// A coroutine run on the JobManager, so it needs no MonoBehaviour of its own and outlives the
/// object that started it.
/// </summary>
public class Job
{
    private readonly IEnumerator _routine;

    private Job(IEnumerator routine)
    {
        _routine = routine;
        JobManager.instance.StartCoroutine(_routine);
    }

    /// <summary>
    /// Starts the routine at once.
    /// </summary>
    public static Job make(IEnumerator routine)
    {
        return new Job(routine);
    }
}
