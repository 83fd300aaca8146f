using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component does nothing at runtime.
/// </summary>
public class IAPManager : MonoBehaviour
{
	// *******************************************************************
	// Function:  Start
	// Description: Called before the first frame update
	// *******************************************************************
	private void Start()
	{
		
	}

	// *******************************************************************
	// Function:  Update
	// Description: Called once per frame
	// *******************************************************************
	private void Update()
	{
		
	}
}
