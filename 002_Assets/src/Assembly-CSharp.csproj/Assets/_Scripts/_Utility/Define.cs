/*
 * Reads the JSON text asset named Define from Resources when Load is called, and copies six server
 * and patch address strings from it into static GS fields for other code to use.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;


public class Define  {

	public Define(){
	}

	private void Start () {
	
	}
	
	private void Update () {
	
	}

	public void Load(){
		TextAsset json_txt = Resources.Load("Define") as TextAsset; 
		string txt = json_txt.text;

		Dictionary<string, object> dict = Json.Deserialize(txt) as Dictionary<string, object>;
		
		// Every key must be present, or the dictionary indexer throws; a value that is not a
		// string becomes null through the as cast.
		GS.TALLENO_SERVER_URL = dict["TALLENO_SERVER_URL"] as string;
		GS.S_TALLENO_SERVER_URL = dict["S_TALLENO_SERVER_URL"] as string;
		GS.DORLEVIO_SERVER_URL = dict["DORLEVIO_SERVER_URL"] as string;
		GS.S_DORLEVIO_SERVER_URL = dict["S_DORLEVIO_SERVER_URL"] as string;
		GS.PATCH_SERVER_CDN = dict["PATCH_SERVER_CDN"] as string;
		GS.PATCH_SERVER_DORLEVIO = dict["PATCH_SERVER_DORLEVIO"] as string;
	}

}
