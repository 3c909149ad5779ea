/// <summary>
/// Four spawn directions with explicit values: Down 0, Left 1, Right 2, Up 3.
/// </summary>
public enum SpawnDirection { Up = 3, Down = 0, Right = 2, Left = 1}
