/*
 * Row type for SQLite4Unity3d, keyed by name; ToString shows only the name.
 */
using UnityEngine;
using SQLite4Unity3d;

public class ActiveUser  {

	[PrimaryKey]
	public string name { get; set; }
	public int identifier { get; set; }
	public int cara { get; set; }

	public override string ToString ()
	{
		return string.Format ("[name={0}]", name);
	}

}
