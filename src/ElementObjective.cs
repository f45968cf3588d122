using System.Collections.Generic;

/// <summary>
/// Un objetivo de una ficha de selección: los tocables que le corresponden.
/// </summary>
public class ElementObjective : Element
{
    public List<string> ListTouchablesIds { get; set; } = new List<string>();
}
