/*
 * Keeps the most recent entries, newest first, up to a fixed capacity, dropping the oldest on
 * overflow.
 */
using System.Collections.Generic;

public class History<T>
{
    private List<T> m_entries = new List<T>();
    private int m_capacity = 1;

    public History(int capacity)
    {
        m_capacity = capacity;
        m_entries.Capacity = capacity;
    }

    public List<T> Entries
    {
        get
        {
            return m_entries;
        }
    }

    /// <summary>
    /// With capacity 2 and entries [b, a], storing c gives [c, b, a], and a is then removed.
    /// </summary>
    public void Store(T entry)
    {
        m_entries.Insert(0, entry);

        if (m_entries.Count > m_capacity)
        {
            m_entries.RemoveAt(m_entries.Count - 1);
        }
    }

    /// <summary>
    /// Counts back from the newest: with entries [c, b, a], Retrieve(2) returns b. Values of 0 or
    /// below, or above Count, return default(T).
    /// </summary>
    public T Retrieve(int iterations)
    {
        if (iterations <= 0 || iterations > m_entries.Count)
        {
            return default(T);
        }

        return m_entries[(iterations).Clamp(1, System.Math.Min(m_capacity, m_entries.Count)) - 1];
    }

    public int Count
    {
        get
        {
            return m_entries.Count;
        }
    }

    public bool Contains(T entity)
    {
        return m_entries.Contains(entity);
    }

    public void Clear()
    {
        m_entries.Clear();
    }
}
