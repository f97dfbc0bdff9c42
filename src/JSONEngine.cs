/*
 * Static helpers between JSON text and SimpleJSON nodes. ParseToJSONNode logs any parse exception
 * and returns null instead of throwing. The other helpers build a JSONClass from string pairs and
 * render it as text.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

//-------------------------------------------------------------------------------------------
//		JSONEngine
//-------------------------------------------------------------------------------------------
public class JSONEngine {
        
	public static JSONNode ParseToJSONNode(string json)
	{
		JSONNode output;
		try
		{
			output = JSON.Parse(json);
		}
		catch (System.Exception e)
		{
			LogManager.LogException (e);
			output = null;
		}
		return output;
	}

	public static JSONNode URLParamsToJSONNode (string t)
	{
		// Turns query text into JSON by replacing separators: "a=1&b=2" becomes { "a" : "1" , "b"
		// : "2" }. Every value stays a string, and no URL decoding is done.
		t = t.Replace ("&", "\" , \"");
		string json = "{ \"" + t.Replace ("=", "\" : \"") + "\" }";
		return ParseToJSONNode(json);
	}

	public static string StringArrayToJSONString (string[] data)
	{
		Dictionary<string, string> entries = new Dictionary<string, string> ();
		// Positions become keys, so ["x","y"] becomes the object {"0":"x","1":"y"}, not a JSON
		// array.
		for (int i = 0; i<data.Length; i++) {
			entries.Add(i.ToString(), data[i]);
		}
		return StringDictionaryToJSONString (entries);
	}

	public static string JSONArrayToJSONString (JSONArray data)
	{
		Dictionary<string, string> entries = new Dictionary<string, string> ();
		int i = 0;
		foreach (JSONNode n in data) {
			entries.Add(i.ToString(), n.Value);
			i++;
		}
		return StringDictionaryToJSONString (entries);
	}

	public static string StringDictionaryToJSONString (Dictionary<string, string> data)
	{
		JSONClass c = new JSONClass ();
		foreach (string key in data.Keys) {
			// Keys come from a dictionary, so none repeat, and each value is stored as a string
			// node.
			c[key] = data [key];
		}
		return c.ToString();
	}
 
}
