/*
 * Keeps an ordered chain of IcStatement steps whose previous and next links mirror the list order
 * as statements are appended.
 */
using System;

using System.Collections.Generic;
using vector3 = UnityEngine.Vector3;

public class IcCommand
{
    public int m_iCmdId;

    public int statementCount { get { return statements.Count; } }
    public IcStatement firstStatement { get { return statements.Count < 1 ? null : statements.First.Value; } }
    public IcStatement lastStatement { get { return statements.Count < 1 ? null : statements.Last.Value; } }

    /// <summary>
    /// A null statement is ignored; otherwise the current last statement, if any, is linked to it
    /// both ways before it is appended.
    /// </summary>
    public void AddStatement(IcStatement statement)
    {
        if (statement != null)
        {
            IcStatement last = lastStatement;
            if (last != null)
            {
                last.next = statement;
                statement.previous = last;
            }
            statements.AddLast(statement);
        }
    }

    private LinkedList<IcStatement> statements = new LinkedList<IcStatement>();
}
