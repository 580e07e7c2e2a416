/*
 * Plain data pieces for a grid puzzle, with ChurchPiece as an empty base. Lights link into chains
 * through parent and child.
 */
using UnityEngine;

public class ChurchPiece
{
    
}

public class ChurchLight : ChurchPiece
{
    public Color color;
    public Vector2Int direction;
    public ChurchLight child;
    public ChurchLight parent;

    public Vector2Int position;
    public ChurchRoomManager roomManager;

    public ChurchLight (Color color, Vector2Int direction)
    {
        this.color = color;
        this.direction = direction;
    }

    /// <summary>
    /// Removes the whole chain below this light. The child is killed first, so the last light
    /// leaves the room manager before this one does.
    /// </summary>
    public void Kill()
    {
        if (child != null)
        {
            child.Kill();
        }

        roomManager.RemoveFromList(position, this);
    }

    /// <summary>
    /// Follows parent links up to the first light of the chain.
    /// </summary>
    public ChurchLight GetRoot()
    {
        if (parent != null)
            return parent.GetRoot();
        return this;
    }
}

public class ChurchReflector : ChurchPiece
{
    public int direction;

    public ChurchReflector(int direction)
    {
        this.direction = direction;
    }
}

public class ChurchDirector : ChurchPiece
{
    public Vector2Int newDirection;

    public ChurchDirector(Vector2Int newDirection)
    {
        this.newDirection = newDirection;
    }
}
