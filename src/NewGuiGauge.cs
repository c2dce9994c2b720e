using UnityEngine;


/// <summary>
/// Horizontal gauge that shrinks towards one side as amount falls from 1 to 0.
/// </summary>
public class NewGuiGauge : MonoBehaviour
{
	public GaugeDirection direction;
	public float amount;
	public float speed;
	
	/*
	 * ゲーム回転に基づく角度
	 * そのため何度か回転が起こるとあらぬ値となりInspectorで見えない事態も。
	 * 
	 */
	public float angle;
	public float scale = 1.0f;
	public GUIAlignment alignment = GUIAlignment.LeftBottom;
	public GUIOrientation orientation;

	public Vector2 initialLocation = Vector2.zero;
	public Vector2 initialScale = Vector2.zero;

	private GUIQuadObj quad;

	void PreInitQuadMgr()
	{
		quad = (GUIQuadObj)gameObject.GetComponent(typeof(GUIQuadObj));
	}

	void PostInitQuadMgr()
	{
		initialLocation = quad.Location;
		initialScale = quad.Scale;
		// Starts empty. The initial values are captured first, so Refresh scales from the full
		// size.
		quad.Scale = new Vector2(0.0f, initialScale.y);
	}

	// Update is called once per frame
	void Update()
	{
		Refresh();
	}

	public void Refresh()
	{
		// amount is kept within 0 to 1, so a negative speed drains the gauge and a positive one
		// fills it.
		amount += this.speed * Time.deltaTime;
		if (1.0f < amount) {
			amount = 1.0f;
		} else if (amount < 0.0f) {
			amount = 0.0f;
		}
		Vector2 newLocation = initialLocation;
		// Shifts by half of the lost width so that one edge stays fixed. With width 100, scale 1
		// and amount 0.5, x moves by 25, towards -x when the direction is LeftToRight.
		newLocation.x += this.quad.Width * initialScale.x * (1.0f - amount) * 0.5f * ((direction == GaugeDirection.LeftToRight) ? -1.0f : 1.0f);
		this.quad.Location = newLocation;
		Vector2 newScale = initialScale;
		newScale.x = initialScale.x * amount;
		this.quad.Scale = newScale;
	}
}
