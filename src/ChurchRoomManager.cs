using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the floor puzzle as a 13 by 12 grid where each cell lists the pieces on it. A beam is a
/// chain of ChurchLight pieces, one per cell, linked parent to child from a root placed at a
/// window.
/// </summary>
public class ChurchRoomManager : MonoBehaviour
{
    private List<ChurchPiece>[,] grid;
    public Color firstWindowColor;
    public Color secondWindowColor;
    public Color thirdWindowColor;
    public GameObject lightPrefab;
    private List<GameObject> createdObjects = new();
    public Vector3 visualizeStartPos;
    public float visualizeSpacing;
    public float visualizeScale;
    public int reflectorDirection = 1;
    private bool backAndForth;

    /// <summary>
    /// Start method.
    /// </summary>
    private void Start()
    {
        createdObjects = new();
        GenerateGrid();
        Visualize();
    }

    /// <summary>
    /// Generates/updates the main grid.
    /// </summary>
    [ContextMenu("Generate")]
    private void GenerateGrid()
    {
        // Replaces the whole grid, so any pushed or rotated pieces return to their start
        // positions. x runs 0 to 12 and y runs 0 to 11.
        grid = new List<ChurchPiece>[13, 12];

        for (int x = 0; x < grid.GetLength(0); x++)
        {
            for (int y = 0; y < grid.GetLength(1); y++)
            {
                grid[x, y] = new List<ChurchPiece>();
            }
        }

        // Pieces must be placed before the beams propagate, because Propagate reads them while it
        // walks. A piece added later bends nothing until its cell is updated.
        grid[8, 5].Add(new ChurchReflector(reflectorDirection));
        grid[3, 2].Add(new ChurchDirector(new Vector2Int(1, 0)));

        // The three windows sit on the top row, y = 11, and shine towards y = 0.
        grid[12, 11].Add(new ChurchLight(firstWindowColor, new Vector2Int(0, -1)));
        Propagate(12, 11);

        grid[8, 11].Add(new ChurchLight(secondWindowColor, new Vector2Int(0, -1)));
        Propagate(8, 11);

        grid[4, 11].Add(new ChurchLight(thirdWindowColor, new Vector2Int(0, -1)));
        Propagate(4, 11);

        //Update the visualisatuion
        Visualize();
    }

    /// <summary>
    /// Update method.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            if (!backAndForth)
            {
                // These coordinates assume the reflector starts at (8, 5), moves up to (8, 6), and
                // comes back on the next press.
                PushObject(8, 5, Vector2Int.up);
                backAndForth = true;
            }
            else
            {
                PushObject(8, 6, Vector2Int.down);
                backAndForth = false;
            }
            
            Visualize();
        }
    }

    /// <summary>
    /// Pushes an object over the main grid.
    /// </summary>
    /// <param name="_x">The x position on the grid.</param>
    /// <param name="_y">The y position on the grid.</param>
    /// <param name="_direction">The direction.</param>
    /// <returns></returns>
    public bool PushObject(int _x, int _y, Vector2Int _direction)
    {
        //Not exceed the grid bounderies.
        if (_x + _direction.x >= 0 && _x + _direction.x < grid.GetLength(0) &&
            _y + _direction.y >= 0 && _y + _direction.y < grid.GetLength(1))
        {
            //Only continue when the next spot is empty.
            if (FindDirector(_x + _direction.x, _y + _direction.y) == null && FindReflector(_x + _direction.x, _y + _direction.y) == null)
            {
                // Moves whatever director and reflector stand here one cell along the direction.
                // Only a director or reflector in the target blocks the move, not light. The call
                // returns true even when this cell held neither.
                var director = FindDirector(_x, _y);
                var reflector = FindReflector(_x, _y);

                if (director != null)
                {
                    grid[_x, _y].Remove(director);
                    grid[_x + _direction.x, _y + _direction.y].Add(director);
                }

                if (reflector != null)
                {
                    grid[_x, _y].Remove(reflector);
                    grid[_x + _direction.x, _y + _direction.y].Add(reflector);
                }

                //Update the previous grid spot and the new one.
                UpdateCell(_x, _y);
                // Both cells are refreshed so that a beam which crossed the old spot, or now hits
                // the new one, is rebuilt.
                UpdateCell(_x + _direction.x, _y + _direction.y);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Propagates the light on the main grid.
    /// </summary>
    /// <param name="_x">The x position on the grid.</param>
    /// <param name="_y">The y position on the grid.</param>
    /// <param name="_light">The X position on the grid.</param>
    public void Propagate(int _x, int _y, ChurchLight _light = null)
    {
        // Without a light, the first light in the cell is taken as the beam root. The root gets
        // its position and manager here, because only the later steps set them below.
        if (_light == null)
        {
            _light = FindLight(_x, _y);

            //There is no light on this grid square, so return
            if (_light == null)
                return;

            _light.position = new Vector2Int(_x, _y);

            _light.roomManager = this;
        }

        //Light will move out of bounderies, so return
        if (_x + _light.direction.x < 0 || _x + _light.direction.x >= grid.GetLength(0) ||
            _y + _light.direction.y < 0 || _y + _light.direction.y >= grid.GetLength(1))
            return;

        // Past the edge check, each call adds one light in the next cell and recurses from it. A
        // beam of length n therefore makes n nested calls.
        var tempDirector = FindDirector(_x + _light.direction.x, _y + _light.direction.y);
        var tempReflector = FindReflector(_x + _light.direction.x, _y + _light.direction.y);

        // The new light inherits colour and direction, and the cell it lands in may then turn it.
        var newLight = new ChurchLight(_light.color, _light.direction);

        newLight.roomManager = this;

        newLight.parent = _light;

        newLight.position = new Vector2Int(_x + _light.direction.x, _y + _light.direction.y);

        if (tempDirector != null)
        {
            newLight.direction = tempDirector.newDirection;
        }

        // When a cell holds both, the reflector turns the director's output, since it is applied
        // second.
        if (tempReflector != null)
        {
            newLight.direction = RotateVector2(newLight.direction, tempReflector.direction);
        }

        _light.child = newLight;

        grid[_x + _light.direction.x, _y + _light.direction.y].Add(newLight);

        //Propagate new light
        Propagate(_x + _light.direction.x, _y + _light.direction.y, newLight);
    }

    /// <summary>
    /// Updates a grid cell.
    /// </summary>
    /// <param name="_x">The x position on the grid.</param>
    /// <param name="_y">The y position on the grid.</param>
    public void UpdateCell(int _x, int _y)
    {
        // Every beam with a light in this cell is rebuilt. Its descendants are
        // killed from the root and the path is walked again. The root must have a child, which
        // holds for the windows because their first step stays inside the grid.
        List<ChurchLight> cellLights = FindAllChurchLights(_x, _y);
        List<ChurchLight> roots = new();

        for (int i = 0; i < cellLights.Count; i++)
        {
            ChurchLight root = cellLights[i].GetRoot();
            if (!roots.Contains(root))
                roots.Add(root);
        }

        //Update multible lights
        for (int i = 0; i < roots.Count; i++)
        {
            ChurchLight light = roots[i];

            light.child.Kill();

            Propagate(light.position.x, light.position.y, light);
        }

        Visualize();
    }

    /// <summary>
    /// Visualizes all the grid pieces.
    /// </summary>
    private void Visualize()
    {
        //Destroy all lights
        if (createdObjects != null)
            for (int i = 0; i < createdObjects.Count; i++)
            {
                Destroy(createdObjects[i]);
            }


        // Unity's Destroy takes effect at the end of the frame; clearing the list only drops the
        // references.
        createdObjects.Clear();

        //Create new lights
        for (int y = 0; y < grid.GetLength(1); y++)
        {
            for (int x = 0; x < grid.GetLength(0); x++)
            {
                if (FindLight(x, y) != null || FindReflector(x, y) != null || FindDirector(x, y) != null)
                {
                    GameObject currentPiece = Instantiate(lightPrefab);

                    currentPiece.transform.localScale = currentPiece.transform.localScale * visualizeScale;

                    // Grid y maps to world z. Example: cell (3, 2) with spacing 2 and scale 0.5
                    // lands at (3, 0, 2) plus visualizeStartPos.
                    currentPiece.transform.position = new Vector3(x, 0, y) * visualizeSpacing * visualizeScale + visualizeStartPos;

                    Color returnedColor = Color.black;

                    var returnedLight = FindLight(x, y);

                    if (returnedLight != null)
                    {
                        // The marker faces the first light's direction, while its colour sums
                        // every light in the cell. Red (1,0,0) plus blue (0,0,1) shows as magenta.
                        currentPiece.transform.eulerAngles = new Vector3(0, DirectionToDegrees(returnedLight.direction), 0);

                        var returnedLightList = FindAllChurchLights(x, y);

                        for (int i = 0; i < returnedLightList.Count; i++)
                        {
                            returnedColor += returnedLightList[i].color;
                        }

                        currentPiece.GetComponent<MeshRenderer>().material.color = returnedColor;
                    }

                    // Directors and reflectors always show black, overriding any beam colour in
                    // their cell.
                    if (FindReflector(x, y) != null)
                    {
                        currentPiece.GetComponent<MeshRenderer>().material.color = Color.black;
                    }

                    if (FindDirector(x, y) != null)
                    {
                        currentPiece.GetComponent<MeshRenderer>().material.color = Color.black;
                    }

                    createdObjects.Add(currentPiece);
                }
            }
        }
    }

    /// <summary>
    /// removes a piece from the main grid.
    /// </summary>
    /// <param name="position">The position on the grid</param>
    /// <param name="pieceToRemove">The piece to remove.</param>
    public void RemoveFromList(Vector2Int position, ChurchPiece pieceToRemove)
    {
        grid[position.x, position.y].Remove(pieceToRemove);
    }

    /// <summary>
    /// Returns a director on the grid location.
    /// </summary>
    /// <param name="_x">The x position on the grid.</param>
    /// <param name="_y">The y position on the grid.</param>
    /// <returns>The found director</returns>
    public ChurchDirector FindDirector(int _x, int _y)
    {
        for (int i = 0; i < grid[_x, _y].Count; i++)
        {
            // This is an exact type match, so subclasses of these piece types are never found.
            // Only the first match per cell is returned.
            if (grid[_x, _y][i].GetType() == typeof(ChurchDirector))
            {
                return (ChurchDirector)grid[_x, _y][i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a reflector on the grid location.
    /// </summary>
    /// <param name="_x">The x position on the grid.</param>
    /// <param name="_y">The y position on the grid.</param>
    /// <returns>The found reflector</returns>
    public ChurchReflector FindReflector(int _x, int _y)
    {
        for (int i = 0; i < grid[_x, _y].Count; i++)
        {
            if (grid[_x, _y][i].GetType() == typeof(ChurchReflector))
            {
                return (ChurchReflector)grid[_x, _y][i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a light on the grid location.
    /// </summary>
    /// <param name="_x">The x position on the grid.</param>
    /// <param name="_y">The y position on the grid.</param>
    /// <returns>The found light</returns>
    public ChurchLight FindLight(int _x, int _y)
    {
        for (int i = 0; i < grid[_x, _y].Count; i++)
        {
            if (grid[_x, _y][i].GetType() == typeof(ChurchLight))
            {
                return (ChurchLight)grid[_x, _y][i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns all lights on the grid location.
    /// </summary>
    /// <param name="_x">The x position on the grid.</param>
    /// <param name="_y">The y position on the grid.</param>
    /// <returns>A list of all found lights</returns>
    public List<ChurchLight> FindAllChurchLights(int _x, int _y)
    {
        List<ChurchLight> _returnList = new();

        for (int i = 0; i < grid[_x, _y].Count; i++)
        {
            if (grid[_x, _y][i].GetType() == typeof(ChurchLight))
            {
                ChurchLight light = (ChurchLight)grid[_x, _y][i];
                _returnList.Add(light);
            }
        }

        return _returnList;
    }

    /// <summary>
    /// Rotates a director on the grid.
    /// </summary>
    /// <param name="_x">The x position.</param>
    /// <param name="_y">The y position.</param>
    /// <returns></returns>
    public bool RotateDirector(int _x, int _y)
    {
        var rotateDirector = FindDirector(_x, _y);

        if (rotateDirector != null)
        {
            // Turns the director's exit a quarter turn counter-clockwise on each call.
            rotateDirector.newDirection = RotateVector2(rotateDirector.newDirection, 1);

            UpdateCell(_x, _y);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Rotates a special reflector on the grid.
    /// </summary>
    /// <param name="_x">The x position.</param>
    /// <param name="_y">The y position.</param>
    /// <returns></returns>
    public int RotateReflector(int _x, int _y)
    {
        var rotateDirector = FindReflector(_x, _y);

        if (rotateDirector != null)
        {
            // The reflector direction flips between 1 and -1. The return value is that new
            // direction, or 0 when there is no reflector, which callers treat as nothing here.
            rotateDirector.direction *= -1;

            UpdateCell(_x, _y);

            return rotateDirector.direction;
        }

        return 0;
    }

    /// <summary>
    /// Rotates a Vector2.
    /// </summary>
    /// <param name="_input">The Vector2.</param>
    /// <param name="_direction">The rotation direction. Valid input = (-1,1)</param>
    /// <returns></returns>
    public Vector2Int RotateVector2(Vector2Int _input, int _direction)
    {
        // With 1, unit vectors turn counter-clockwise: (1,0) to (0,1) to (-1,0) to (0,-1). Any
        // other value turns them clockwise. Non-unit vectors come back unchanged.
        if (_direction == 1)
        {
            if (_input.x == 1 && _input.y == 0)
            {
                _input.x = 0;
                _input.y = 1;
            }
            else if (_input.x == -1 && _input.y == 0)
            {
                _input.x = 0;
                _input.y = -1;
            }
            else if (_input.x == 0 && _input.y == 1)
            {
                _input.x = -1;
                _input.y = 0;
            }
            else if (_input.x == 0 && _input.y == -1)
            {
                _input.x = 1;
                _input.y = 0;
            }
        }
        else
        {
            if (_input.x == 1 && _input.y == 0)
            {
                _input.x = 0;
                _input.y = -1;
            }
            else if (_input.x == -1 && _input.y == 0)
            {
                _input.x = 0;
                _input.y = 1;
            }
            else if (_input.x == 0 && _input.y == 1)
            {
                _input.x = 1;
                _input.y = 0;
            }
            else if (_input.x == 0 && _input.y == -1)
            {
                _input.x = -1;
                _input.y = 0;
            }
        }

        return _input;
    }

    /// <summary>
    /// Converts a grid direction to a rotation in degrees.
    /// </summary>
    /// <param name="_input"></param>
    /// <returns></returns>
    public float DirectionToDegrees(Vector2Int _input)
    {
        // Down (0,-1) maps to 0 degrees, right to 90, up to 180 and left to 270. Any other vector
        // also gives 0.
        if (_input.x == 1 && _input.y == 0)
        {
            Debug.Log("90");
            return 90;
        }
        else if (_input.x == -1 && _input.y == 0)
        {
            Debug.Log("270");
            return 270;
        }
        else if (_input.x == 0 && _input.y == 1)
        {
            Debug.Log("180");
            return 180;
        }
        else if (_input.x == 0 && _input.y == -1)
        {
            Debug.Log("0");
            return 0;
        }

        return 0;
    }
}
