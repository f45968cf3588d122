/*
 * SQLite4Unity3d row for the stored user; signIn in AgeSelectorScript fills email, hashed password
 * and language version.
 */
using UnityEngine;
using SQLite4Unity3d;

public class CurrentUser {

	[PrimaryKey]
	public string name { get; set; }
    public string version { get; set; }
    public string email { get; set; }
    public string pass { get; set; }

	public override string ToString ()
	{
		return string.Format ("[name={0}]", name);
	}

}
