using System.Collections;

/// <summary>
/// A coroutine run on the JobManager, so it needs no MonoBehaviour of its own and outlives the
/// object that started it.
/// </summary>
public class Job
{
    private Job(IEnumerator routine)
    {
        JobManager.instance.StartCoroutine(routine);
    }

    /// <summary>
    /// Starts the routine at once.
    /// </summary>
    public static Job make(IEnumerator routine)
    {
        return new Job(routine);
    }
}
