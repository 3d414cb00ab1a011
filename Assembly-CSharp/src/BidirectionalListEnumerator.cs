using System.Collections.Generic;

/// <summary>
/// Walks a list both ways from a position before its first item. With wrap, moving past either end
/// continues from the other; without, the move fails and the position stays.
/// </summary>
public class BidirectionalListEnumerator<T>
{
    private readonly List<T> m_list;
    private readonly bool m_wrap;
    private int m_index = -1;

    public BidirectionalListEnumerator(List<T> list, bool wrap)
    {
        m_list = list;
        m_wrap = wrap;
    }

    /// <summary>
    /// The item at the position, or default(T) before the first item.
    /// </summary>
    public T Current
    {
        get { return m_index >= 0 && m_index < m_list.Count ? m_list[m_index] : default(T); }
    }

    public bool MoveNext()
    {
        if (m_index + 1 < m_list.Count)
        {
            m_index++;
            return true;
        }
        if (m_wrap && m_list.Count > 0)
        {
            m_index = 0;
            return true;
        }
        return false;
    }

    public bool MovePrev()
    {
        if (m_index > 0)
        {
            m_index--;
            return true;
        }
        if (m_wrap && m_list.Count > 0)
        {
            m_index = m_list.Count - 1;
            return true;
        }
        return false;
    }

    public void Reset()
    {
        m_index = -1;
    }
}
