using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Preview screen that shows either a normal bike built from three chosen parts or one whole
/// special bike. The choices persist in PlayerPrefs.
/// </summary>
public class BikeViewer : MonoBehaviour
{

	//-----------------
	//	Private Fields
	//-----------------

	List<BikeViewerBike> bodies = new List<BikeViewerBike>();
	List<BikeViewerBike> tires = new List<BikeViewerBike>();
	List<BikeViewerBike> wheels = new List<BikeViewerBike>();

	List<BikeViewerBike> specialBikes = new List<BikeViewerBike>();

	// special bike or normal bike

	bool isSpecialBike {
		// The flag is stored as the text of bool.ToString(), so it parses back as "True" or
		// "False".
		get { return bool.Parse( PlayerPrefs.GetString( "isSpecialBike", "False" ) ); }
		set { PlayerPrefs.SetString( "isSpecialBike", value.ToString() ); }
	}


	//  normal bike parts

	// the index of current selected body
	int bodyIndex {
		get { return PlayerPrefs.GetInt( "bodyIndex", 0 ); }
		set { PlayerPrefs.SetInt( "bodyIndex", value ); }
	}

	// the index of current selected tire
	int tireIndex {
		get { return PlayerPrefs.GetInt( "tireIndex", 0 ); }
		set { PlayerPrefs.SetInt( "tireIndex", value ); }
	}

	// the index of current selected wheel (a.k.a. tire parts)

	int wheelIndex {
		get { return PlayerPrefs.GetInt( "wheelIndex", 0 ); }
		set { PlayerPrefs.SetInt( "wheelIndex", value ); }
	}


	// special bikes

	int specialBikeIndex {
		get { return PlayerPrefs.GetInt( "specialBikeIndex", 0 ); }
		set { PlayerPrefs.SetInt( "specialBikeIndex", value ); }
	}


	// current selected body
	public BikeViewerBike currentBody {
		// Clamps a stored index that may be stale after the part list shrinks. Still throws when
		// the list is empty, because Count - 1 becomes -1.
		get { return bodies[ Mathf.Clamp( bodyIndex, 0, bodies.Count - 1 ) ]; }
	}

	// current selected tire
	public BikeViewerBike currentTire {
		get { return tires[ Mathf.Clamp( tireIndex, 0, tires.Count - 1 ) ]; }
	}

	// current selected wheel
	public BikeViewerBike currentWheel {
		get { return wheels[ Mathf.Clamp( wheelIndex, 0, wheels.Count - 1 ) ]; }
	}

	// current selected special bike
	public BikeViewerBike currentSpecialBike {
		// Clamped like the other parts.
		get { return specialBikes[ Mathf.Clamp( specialBikeIndex, 0, specialBikes.Count - 1 ) ]; }
	}



	//-------------------
	// Normal Bike Mode
	//-------------------

	// Select current body, tire and wheel to view.
	public void ShowNormalBike ()
	{
		// Hides everything first so that only the chosen parts stay visible.
		InactivateAllBikes();

		frame.SetActive( true );

		currentBody.gameObject.SetActive( true );
		currentTire.gameObject.SetActive( true );
		currentWheel.gameObject.SetActive( true );
	}

	//--------------------
	// Special Bike Mode
	//--------------------

	public void ShowSpecialBike ()
	{
		InactivateAllBikes();

		// activates special bike
		currentSpecialBike.gameObject.SetActive( true );
	}




	//----------------
	//	Inactivation
	//----------------

	// inactivates all bike parts
	void InactivateAllBikes ()
	{
		// The frame belongs only to the normal bike, so it is hidden here and shown again only by
		// ShowNormalBike.
		frame.SetActive( false );

		bodies.ForEach( InactivateBike );
		tires.ForEach( InactivateBike );
		wheels.ForEach( InactivateBike );
		specialBikes.ForEach( InactivateBike );
	}

	// inactivates specified bike
	static void InactivateBike( BikeViewerBike bike )
	{
		bike.gameObject.SetActive( false );
	}



	//---------------------
	//	MonoBehaviour Lifecycle messages
	//---------------------

	void Awake ()
	{
		// set bikes to its lists.
		foreach( BikeViewerBike bike in GetComponentsInChildren<BikeViewerBike>(true) ) {
			// bodies
			if ( bike.bikeType == BikeViewerBikeType.Body )
				bodies.Add( bike );

			// tires
			else if ( bike.bikeType == BikeViewerBikeType.Tire )
				tires.Add( bike );

			// tire parts (wheels)
			else if ( bike.bikeType == BikeViewerBikeType.Wheel )
				wheels.Add( bike );

			// special bikes
			else if ( bike.bikeType == BikeViewerBikeType.SpecialBike )
				specialBikes.Add( bike );
		}

		// Runs after the lists are filled, because the current* getters index into them.
		if ( isSpecialBike == false )
			ShowNormalBike();
		else
			ShowSpecialBike();
	}


	public Material bikeMaterial;

	public GameObject frame;

	public BikeViewerCamera bikeViewerCamera;


	void OnGUI ()
	{

		// Slider limits the camera distance to the range 2.5 to 7.5.
		bikeViewerCamera.distance = GUI.HorizontalSlider( new Rect( 10, Screen.height-20, 200, 10 ), bikeViewerCamera.distance, 2.5f, 7.5f );
		


		if ( isSpecialBike == false ) {

			// Body

			GUI.Label( new Rect(
				( Screen.width - 100 ) / 2 - 110,
				Screen.height - 60,
				100, 20 ), currentBody.name );

			// change body
			if ( GUI.Button(
				new Rect(
					( Screen.width - 100 ) / 2 - 110,
					Screen.height - 30,
					100, 20 ),
				"CHANGE" ) ) {
				bodyIndex ++;
				// Wraps to 0 after the last body. A zero count throws a divide-by-zero error.
				bodyIndex %= bodies.Count;

				ShowNormalBike();
			}


			// Tire

			GUI.Label( new Rect(
				( Screen.width - 100 ) / 2,
				Screen.height - 60,
				100, 20 ), currentTire.name );

			// change tire
			if ( GUI.Button(
				new Rect(
					( Screen.width - 100 ) / 2,
					Screen.height - 30,
					100, 20 ),
				"CHANGE" ) ) {

				tireIndex ++;
				tireIndex %= tires.Count;

				ShowNormalBike();
			}

			// Wheel

			GUI.Label( new Rect(
				( Screen.width - 100 ) / 2 + 110,
				Screen.height - 60,
				100, 20 ), currentWheel.name );

			// change wheel
			if ( GUI.Button(
				new Rect(
					( Screen.width - 100 ) / 2 + 110,
					Screen.height - 30,
					100, 20 ),
				"CHANGE" ) ) {

				wheelIndex ++;
				wheelIndex %= wheels.Count;

				ShowNormalBike();
			}


			if ( GUI.Button(
				new Rect(
					Screen.width - 210,
					10,
					200, 20 ),
				"SPECIAL BIKE >>" ) ) {
				
				isSpecialBike = true;

				ShowSpecialBike();
			}



		} else {


			// toggle of special bikes

			if ( GUI.Button(
				new Rect(
					10,
					10,
					200, 20 ),
				"<< NORMAL BIKE" ) )
			{

				isSpecialBike = false;

				ShowNormalBike();
			}
			




			GUI.Label( new Rect(
				( Screen.width - 100 ) / 2,
				Screen.height - 60,
				100, 20 ), currentSpecialBike.name );

			// the button to change bike
			if ( GUI.Button(
				new Rect( ( Screen.width - 100 ) / 2,
				                 Screen.height - 30,
				                 100, 20 ),
				"CHANGE" ) ) {

				specialBikeIndex ++;
				specialBikeIndex %= specialBikes.Count;

				// The value is already in range after the modulo; the clamp only bounds it again.
				specialBikeIndex = Mathf.Clamp( specialBikeIndex, 0, specialBikes.Count - 1 );

				ShowSpecialBike();
			}

		}
	
	}


}
