/*
 * Property attribute that pairs display names with int values, stored as given.
 */
using UnityEngine;
 
public class IntListAttribute : PropertyAttribute
{
	public string[] Names;
	public int[] Values;
 
	public IntListAttribute(string[] names, int[] values)
	{
		Names = names;
		Values = values;
	}
 
}
