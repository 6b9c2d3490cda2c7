/*
 * Holds objectiveStatus, a plain record of an objective's name, counter text and status flag;
 * GameClasses has no members.
 */
using UnityEngine;

public class GameClasses{

	public GameClasses(){
		
	}
}

public class objectiveStatus{

	public objectiveStatus(string objName, string objCounter, bool objStatus){
		this.objName= objName;
		this.objCounter =  objCounter;
		this.objStatus =  objStatus;

	}
	public string objName {get; set;}
		public string objCounter {get; set;}

	public bool objStatus {get; set;}

}
