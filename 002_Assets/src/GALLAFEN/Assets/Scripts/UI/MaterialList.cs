/*
 * Load reads the mat_empty_lst text asset from Resources, parses it as JSON, and stores the
 * resulting dictionary on App.sm.material_ctx.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialList
{
	void Start () 
	{
	}
	
	void Update () 
	{
	}

	public void Load()
	{
		TextAsset textAsset = Resources.Load("mat_empty_lst") as TextAsset;
		string json_str = textAsset.text;
		
		App.sm.material_ctx = MiniJSON.Json.Deserialize(json_str) as Dictionary<string, object>;
	}
}
