using System.Collections.Generic;

/// <summary>
/// Holds categories keyed by an int; the dictionary starts out null.
/// </summary>
public class Library
{
    public Dictionary<int, Category> categories;
}
