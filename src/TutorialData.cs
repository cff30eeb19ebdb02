/*
 * Builds a tutorial from a hashtable, taking its name and copying each task hashtable from the
 * "tasks" list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialData
{
	public string name;
	public List<Hashtable> tasks;
	
	public TutorialData(Hashtable data)
	{
		name = (string)data["name"];
		
		tasks = new List<Hashtable>();
		ArrayList taskData = (ArrayList)data["tasks"];
		foreach(Hashtable task in taskData) {
			tasks.Add(task);
		}
	}
}
