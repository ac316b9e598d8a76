/// <summary>
/// Names a route's destination by city id.
/// </summary>
public class Route
{
	public int dest_city_id;
}
