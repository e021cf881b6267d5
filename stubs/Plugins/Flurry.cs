// Stand-in for the Flurry analytics plugin: logs each event it is asked to send, with its data.
using System.Collections.Generic;
using UnityEngine;

public class Flurry : MonoBehaviour
{
	public static Flurry instance;

	Dictionary<string, string> data = new Dictionary<string, string>();

	void Awake()
	{
		instance = this;
	}

	public void ClearData()
	{
		data.Clear();
	}

	public void AddData(string key, string value)
	{
		data[key] = value;
	}

	public void SendData(string eventName)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in data)
			pairs.Add(pair.Key + " = " + pair.Value);
		Debug.Log("Analytics event '" + eventName + "' { " + string.Join(", ", pairs) + " }");
	}
}
