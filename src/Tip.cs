/*
 * The static constructor loads every tip once by translating Tip1, Tip2 and so on. RandomTip then
 * returns a random tip that never repeats the one picked just before it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tip {
	private static readonly Tip[] List;
	private static int lastIndex = -1;

	static Tip() {
		int i = 1;
		List<Tip> buff = new List<Tip>();
		while(true){
			string key = "Tip" + i;
			string description = Utils.Translate(key,null);
			// Loading stops at the first key whose translation is null. If only Tip1, Tip2 and
			// Tip4 exist, just two tips load.
			if(description == null){
				break;
			}
			buff.Add(new Tip(description));
			i++;
		}
		List = buff.ToArray();
		Debug.Log("Tips Count:" + (i-1));
	}

	private string _description;

	private Tip(string description) {
		_description = description;
	}

	public string description {
		get {
			return _description;
		}
	}

	public static Tip RandomTip() {
		if (List.Length == 0) {
			return null;
		}
		int index;
		if (List.Length == 1) {
			index = 0;
		}
		else {
			// Duplicated value should not be continued
			do {
				index = Random.Range(0, List.Length);
			} while (index == lastIndex);
		}
		lastIndex = index;
		return List[index];
	}
}
