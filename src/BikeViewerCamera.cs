/*
 * Orbits the camera around the origin at distance: left-drag adds angular velocity, which turns
 * the view and decays each frame, with pitch held between 5 and 85 degrees.
 */
using UnityEngine;

public class BikeViewerCamera : MonoBehaviour
{
	public float distance = 5f;

	Vector3 cameraAngle = new Vector3( 45.0f, -45.0f, 0.0f );
	Vector3 cameraAngularVelocity = Vector3.zero;



	void Update ()
	{
		if ( Input.GetMouseButton( 0 ) ) {
			cameraAngularVelocity.y += Input.GetAxis( "Mouse X" ) * 60.0f * ( (float)Screen.width / (float)Screen.height );
			cameraAngularVelocity.x += Input.GetAxis( "Mouse Y" ) * -60.0f;
		}

		cameraAngle += cameraAngularVelocity * Time.deltaTime;
		cameraAngle.x = Mathf.Clamp( cameraAngle.x, 5f, 85f );
		
		// Removes 10 times deltaTime of the speed each frame, e.g. about a sixth at 60 fps.
		cameraAngularVelocity -= cameraAngularVelocity * Mathf.Clamp01( 10f * Time.deltaTime );
		
		transform.position = Quaternion.Euler( cameraAngle ) * -Vector3.forward * distance;
		transform.LookAt( Vector3.zero );
	}

	// end of BikeViewerCamera class

}
