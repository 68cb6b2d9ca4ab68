/*
 * Limits how often sends are allowed, using a queue of recent send times. CheckSpamming records
 * the send and returns true when it is allowed, and returns false otherwise.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SpamCheck
{
    public int m_check_time = 5;
    public int m_count_limit = 5;

    public Queue<DateTime> m_SendTime = new Queue<DateTime>();

    public SpamCheck() { }

    public SpamCheck(int _time, int _count)
    {
        m_check_time = _time;
        m_count_limit = _count;
    }

    // 조건 : 메세지의 리밋이 넘지 않고, 작성시간의 마지막이 지정된 시간보다 작을때.
    public bool CheckSpamming()
    {
        DateTime logTime = DateTime.Now;
        // Up to m_count_limit + 1 sends pass freely. After that, a send passes only if the oldest
        // kept time is at least m_check_time seconds old. With the defaults 5 and 5, a seventh
        // send less than 5 seconds after the first is refused and not recorded.
        if (m_SendTime.Count <= m_count_limit)
        {
            m_SendTime.Enqueue(logTime);
            return true;
        }
        else
        {
            if ((logTime - m_SendTime.Peek()).TotalSeconds >= m_check_time)
            {
                m_SendTime.Dequeue();
                m_SendTime.Enqueue(logTime);
                return true;
            }
        }

        return false;
    }
}
