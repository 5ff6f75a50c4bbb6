public class CameraShop : CameraLoc
{
	public int wid {
		get { return loc; }
		set { loc = value; }
	}
}
