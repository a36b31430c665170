/*
 * When a collider tagged Player enters its trigger, calls every action added through
 * AddOnTriggerEnterAction, in the order added; nothing here removes them.
 */
using System;
using UnityEngine;


/// <summary>
/// Road cone trigger
/// </summary>
public class RoadCone : MonoBehaviour
{
	private Action _onTriggerEnter;

	/*SUBSCRIBERS*/
	#region Public methods
	public void AddOnTriggerEnterAction(Action onTriggerEnter)
	{
		_onTriggerEnter += onTriggerEnter;
	}
	#endregion

	#region Unity methods
	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag.Equals("Player") && _onTriggerEnter != null)
		{
			_onTriggerEnter();
		}
	}
	#endregion
}
