/*
 * Every frame sets the Y rotation to zero and keeps X and Z.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
	void Update()
	{
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0, transform.eulerAngles.z);
	}
}
