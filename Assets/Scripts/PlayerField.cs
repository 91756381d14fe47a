/*
 * Holds a player's gender, name and 20-slot arrays of part codes and part effect values.
 */
using UnityEngine;
public class PlayerField
{
	public int gender;
	public string name;
	public int[] parts = new int[20];
    public int[] partsEft = new int[20];
	
	public int Gender {
		get { return gender; }
		set { gender = value; }
	}

	public string PlayerName {
		get { return name; }
		set { name = value; }
	}
}
