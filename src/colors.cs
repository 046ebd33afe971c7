/// <summary>
/// Seven named color values, numbered 0 through 6 in declaration order.
/// </summary>
public enum colors { purple, foshe, sea, yellow, lemon, cyan, red }
