/*
 * Holds a task together with an m_iPhyle value.
 */
using UnityEngine;

public class stPhyleTask
{
    public int m_iPhyle;

    public IcTask m_pTask;
}
